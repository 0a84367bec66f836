/*
 * Base class for the components an entity holds; it has no members.
 */
namespace TorroNia.ECS
{
    public class UComponent
    {
    }
}
