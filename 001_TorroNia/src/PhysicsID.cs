using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// 用户绑定到物理组件上，这样检查射线的时候，可以
    /// 通过碰撞去获取名字
    /// </summary>
    public class PhysicsID : MonoBehaviour
    {
        /// <summary>
        /// Name read back from a hit collider. It hides the inherited Object.name.
        /// </summary>
        public string name;
    }
}
