/*
 * Lists the path actions a step can take: none, jump or move.
 */
using UnityEngine;

namespace TorroNia
{
    public enum EPathAction
    {
        None,
        Jump,
        Move,
    }
}
