/*
 * Holds the auto-test configuration types. Scene components tag test groups and clickable inputs
 * by id. The JSON-serializable classes describe each UI's clickable inputs by id and position.
 * They also hold groups of input ids, each with weighted id arrays naming what to test next.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
    [System.Serializable]
    public class AutoTestGroup : MonoBehaviour
    {
        public int id;

        public List<AutoTestInput> randomTestList = new List<AutoTestInput>();

        public List<string> orderToTest = new List<string>();
    }

    [System.Serializable]
    public class UITestGroupJson
    {
        public int UIId;//所有UI规定递增Id，UI间会有关联，所以需要UIID

        public string UIName;//方便编辑器显示，运行时用不到

        public List<AutoTestGroupJson> groupList = new List<AutoTestGroupJson>();

        public List<AutoTestInputJson> inputList = new List<AutoTestInputJson>();
    }

    [System.Serializable]
    public class AutoTestInputJson
    {
        public int id;//可点击对象Id，按钮，TMPTextBoard都在这

        public Vector3 position;//位置

        /// <summary>
        /// Excluded from serialization, so the reference is never saved to JSON and must be
        /// assigned at runtime.
        /// </summary>
        [System.NonSerialized]
        public MonoBehaviour control;//可点击脚本，框架二次专用
    }

    /// <summary>
    /// 测试组,用来存到json的配置
    /// </summary>
    [System.Serializable]
    public class AutoTestGroupJson
    {
        public int id;//编辑器生成

        //指1，2，3 那种
        public int[] ids;//可点击对象组合

        public Vector3 position;//组合或随机列表中心位置

        public List<OrderToTestJson> orderToTestList = new List<OrderToTestJson>();//测试该组时，需要测试哪个组

        /// <summary>
        /// Not serialized; it starts empty after loading and is filled at runtime, keyed by
        /// clickable object id.
        /// </summary>
        [System.NonSerialized]
        public Dictionary<int, MonoBehaviour> controlDic = new Dictionary<int, MonoBehaviour>();//可点击对象脚本集合 -  框架二次开发专用
    }

    [System.Serializable]
    public class OrderToTestJson
    {
        /// <summary>
        /// Pairs with ids; each entry in orderToTestList carries its own weight.
        /// </summary>
        public int weight;//权重
        public int[] ids;
    }

    public class AutoTestInput : MonoBehaviour
    {
        public int id;

        public string name = string.Empty;
    }
}
