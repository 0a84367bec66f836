/*
 * Unity component exposing its serialized BaseDataPOD to callers as a chosen subtype.
 */
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// 用于包含数据的挂载继承
    /// 基类数据版
    /// </summary>
    public class BaseDataMB : MonoBehaviour
    {
        [SerializeField]
        public BaseDataPOD data;

        public T GetData<T>() where T : BaseDataPOD
        {
            // Null when data is unset or is not a T.
            return data as T;
        }

        void Start()
        {
        }
    }
}
