/*
 * Red-dot categories numbered from 1, so the default value 0 matches no member.
 */
using UnityEngine;

namespace TorroNia
{
    public enum ESysRedType
    {
        None = 1,

        BagLv1 = 2,
        BagForgeLv2 = 3,
        BagForgeLv3 = 4,
        BagStarLv2 = 5,
        BagStarLv3 = 6,
    }
}
