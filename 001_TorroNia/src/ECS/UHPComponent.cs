/*
 * Component that holds a single integer hit-point value for an entity.
 */
using UnityEngine;

namespace TorroNia.ECS
{
    public class UHPComponent : UComponent
    {
        public int hp;
    }
}
