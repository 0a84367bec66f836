/*
 * USystem implements IMa; its Init and Release methods have empty bodies.
 */
namespace TorroNia.ECS
{

    public class USystem : IMa
    {
        public bool IsInit { get; }

        public void Release()
        {
        }

        public void Init()
        {
        }
    }
}
