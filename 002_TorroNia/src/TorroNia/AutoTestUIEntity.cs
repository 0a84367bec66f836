/*
 * Holds the controls gathered from one UI: one array for each kind, plus controlList, which merges
 * them for random or positional selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TorroNia
{
    /// 自动测试控件实体
    public class AutoTestUIEntity
    {
        public EventTrigger[] eventTriggerAry;
        public Button[] buttonAry;
        public Toggle[] toggleAry;
        public InputField[] inputFieldAry;
        public Text[] textAry;

        public List<MonoBehaviour> controlList = new List<MonoBehaviour>();
    }
}
