/*
 * Animation states, with -1 as invalid and maxCount following the five states.
 */
namespace TorroNia
{
    public enum EAnimEnum
    {
        invalid = -1,
        stand1 = 0,
        run1 = 1,
        walk1 = 2,
        rest1 = 3,
        rest2 = 4,
        maxCount = 5,
    }
}
