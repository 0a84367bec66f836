/*
 * Player slot: none, the first player or the second player.
 */
namespace TorroNia.PD
{
    public enum EPlayerType
    {
        None,
        First,
        Second,
    }
}
