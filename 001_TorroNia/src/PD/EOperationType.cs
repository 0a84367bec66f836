/*
 * Input source kind: keyboard, mouse or some other source.
 */
namespace TorroNia.PD
{
    public enum EOperationType
    {
        KeyBoard,

        Mouse,

        Other,
    }
}
