/*
 * Expiry state: None at -1, then expired at 0 and not expired at 1.
 */
namespace TorroNia
{
    public enum TimelimitEnum
    {
        None = -1,
        PastDue = 0,
        NoPastDue = 1,
    }
}
