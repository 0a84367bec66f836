/*
 * An attribute with no members that only marks serialized fields.
 */
using UnityEngine;

namespace TorroNia
{
    public class SortingLayerAttribute : PropertyAttribute
    {

    }
}
