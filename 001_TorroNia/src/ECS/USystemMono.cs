using UnityEngine;

namespace TorroNia.ECS
{
    /// <summary>
    /// An ECS system that is a component, kept in UEntity.monoList.
    /// </summary>
    public class USystemMono : MonoBehaviour
    {
    }
}
