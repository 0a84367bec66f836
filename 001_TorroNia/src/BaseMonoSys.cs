using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// 用于包含非静态MB类,用于继承
    /// </summary>
    public class BaseMonoSys
    {
    }
}
