/*
 * Game modes: a test variant and the normal mode.
 */
namespace TorroNia.PD
{
    public enum EGameMode
    {
        NormalTest,
        Normal,
    }
}
