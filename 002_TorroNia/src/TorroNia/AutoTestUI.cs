/*
 * Drives automated testing of Unity UI, both by random operations and by recorded templates.
 * FindUI chooses the active object of uiType whose Canvas has the highest sortingOrder and stores
 * it in currentUI. GetUIControl gathers that object's child controls into an AutoTestUIEntity.
 * TestCurrentUI then fires one randomly chosen control, while RunTemplateTest maps each recorded
 * input position in uiTestTemplate onto a control. FindUI has to run first, because both test
 * methods return without doing anything while currentUI is null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TorroNia
{
    /// 搞不定ScrollRect里的按钮点击，ScrollRect会把点击事件拦截掉
    public sealed class AutoTestUI : Singleton<AutoTestUI>
    {
        private AutoTestUI() { }

        public GameObject currentUI;
        /// <summary>
        /// Delay in seconds that TestCurrentUI adds to Time.time when it stores operationTimer.
        /// </summary>
        public float operationTime;
        private float operationTimer;

        public Dictionary<int, GameObject> uiRootDic = new Dictionary<int, GameObject>();

        /// <summary>
        /// Must be set before FindUI is called, since it is the type passed to FindObjectsOfType.
        /// </summary>
        public Type uiType;
        /// <summary>
        /// Recorded test data: inputList holds screen positions for RunTemplateTest, and groupList
        /// holds the groups.
        /// </summary>
        public UITestGroupJson uiTestTemplate;

        public void FindUI()
        {
            /// 持续寻找界面
            UnityEngine.Object[] objAry = GameObject.FindObjectsOfType(uiType);
            // Cleared first, so currentUI stays null unless some candidate passes the sortingOrder
            // test below.
            currentUI = null;
            int sortIndex = 0;
            foreach (var ui in objAry)
            {
                // A null entry stops the whole search and leaves currentUI null.
                if (ui == null)
                {
                    Debug.LogError("退出测试");
                    return;
                }
                if (ui is MonoBehaviour)
                {
                    MonoBehaviour ui2 = ui as MonoBehaviour;
                    bool isActive = ui2.gameObject.activeSelf;
                    Canvas canvas = ui2.GetComponent<Canvas>();
                    // Each active candidate is expected to carry a Canvas, because its
                    // sortingOrder is read directly. sortIndex starts at 0 and the comparison is
                    // strict, so a Canvas with order 0 or less is never chosen, and on a tie the
                    // first one found wins. For example, orders 0, 3, 3 select the first object
                    // with order 3.
                    if (isActive && sortIndex < canvas.sortingOrder)
                    {
                        sortIndex = canvas.sortingOrder;
                        currentUI = ui2.gameObject;
                    }
                }
                else if (ui is GameObject)
                {
                    GameObject ui2 = ui as GameObject;
                    bool isActive = ui2.activeSelf;
                    Canvas canvas = ui2.GetComponent<Canvas>();
                    if (isActive && sortIndex < canvas.sortingOrder)
                    {
                        sortIndex = canvas.sortingOrder;
                        currentUI = ui2;
                    }
                }
                else
                {
                    Debug.LogError("不支持的类型: " + ui.GetType().Name);
                }
            }
        }

        /// 需要控件进行归类groupList，利用层级，深度等计算，生成UIGroup，再进行操作
        /// group控件过多则进入轮询操作，没什么新东西进入随机操
        public void RunTemplateTest()
        {
            AutoTestUIEntity control = GetUIControl();
            // Nothing to map when no UI is selected.
            if (control == null)
            {
                return;
            }
            foreach (AutoTestInputJson autoTest in uiTestTemplate.inputList)
            {
                /// 计算当前位置落在什么控件内
                Vector3 pos = autoTest.position;
                // Controls are checked in controlList order (buttons, toggles, input fields,
                // texts, event triggers), so the first rectangle that contains pos claims the
                // input.
                foreach (var uiBase in control.controlList)
                {
                    /// 最上层的是输入检测该位置在不在上面，不在就继承继续检查
                    bool isInside = RectTransformUtility.RectangleContainsScreenPoint(uiBase.transform as RectTransform, pos, Camera.main);
                    if (isInside)
                    {
                        Debug.Log("存在这个控件内: " + uiBase.name);
                        /// 真实测试环境中控件位置很大可能性会比保存的时候的位置有改变,
                        /// 再检测的时候需要重新检测位置，将操作转换到相应的控件上
                        /// 所以就用控件名检测，整体名字流程不会存在较大差异
                        autoTest.control = uiBase;       /// 需要的就是检测在这个范围内, 以控件为单位进行输入操作
                        break;
                    }
                }
            }

            /// 计算左右开关，最小一个一个算，奇数沿用，偶数就是两个一起算
            /// 总有一个开关可以表示一类
            foreach (var group in uiTestTemplate.groupList)
            {

            }
        }

        /// 获取界面的全部控件
        public AutoTestUIEntity GetUIControl()
        {
            AutoTestUIEntity entity = new AutoTestUIEntity();
            // Either check clears currentUI, so later calls also return null until FindUI runs
            // again.
            if (currentUI == null || currentUI.ToString() == "null")
            {
                currentUI = null;
                return null;
            }
            var eventTriggerAry = currentUI.GetComponentsInChildren<EventTrigger>();
            var buttonAry = currentUI.GetComponentsInChildren<Button>();
            var toggleAry = currentUI.GetComponentsInChildren<Toggle>();
            var ipfAry = currentUI.GetComponentsInChildren<InputField>();
            var textAry = currentUI.GetComponentsInChildren<Text>();

            entity.eventTriggerAry = eventTriggerAry;
            entity.buttonAry = buttonAry;
            entity.toggleAry = toggleAry;
            entity.inputFieldAry = ipfAry;
            entity.textAry = textAry;

            // The order of these additions decides which control wins in RunTemplateTest when
            // rectangles overlap.
            entity.controlList.AddRange(buttonAry);
            entity.controlList.AddRange(toggleAry);
            entity.controlList.AddRange(ipfAry);
            entity.controlList.AddRange(textAry);
            entity.controlList.AddRange(eventTriggerAry);
            return entity;
        }
        public void TestCurrentUI()
        {
            /// 不应该是通过寻找事件方法来判断是否是输入，点击按钮
            /// 考虑到进度问题，重新计算概率来输入
            AutoTestUIEntity control = GetUIControl();
            if (control == null)
            {
                return;
            }
            // The integer overload of Random.Range excludes its upper bound, so index runs from 0
            // to Count - 1. For a count of 5 it is 0 to 4.
            int index = UnityEngine.Random.Range(0, control.controlList.Count);
            // An empty UI yields index 0 above, so this return is what prevents indexing an empty
            // list.
            if (control.controlList.Count == 0)
            {
                return;
            }
            if (index >= control.controlList.Count)
            {
                Debug.LogError("执行操作超出长度: " + control.controlList.Count);
                return;
            }
            var uiBase = control.controlList[index];
            if (uiBase is Button)
            {
                ((Button)uiBase).onClick.Invoke();
            }
            else if (uiBase is EventTrigger)
            {
                /// 没什么逻辑步骤判断了，就点击或拖动
                /// 没有合理判断的必要性
            }
            else if (uiBase is Toggle)
            {
                Toggle t = (Toggle)uiBase;
                bool isRight = UnityEngine.Random.Range(0, 2) > 0 ? true : false;
                // Calls the listeners with a random true or false without setting isOn, so the
                // toggle's own state is left as it was.
                t.onValueChanged.Invoke(isRight);
            }
            else if (uiBase is InputField)
            {
                /// 输入操作最好是解析配置文件进行输入，这样才可以成流程
                InputField i = (InputField)uiBase;
                i.text = "aasdadas";
            }
            else if (uiBase is Text)
            {
                /// 文本输入操作
                Text i = (Text)uiBase;
                i.text = "测试测试测试测试测试测试测试测试测试测试";
            }
            else
            {
                Debug.Log("界面: " + currentUI.name + " 无法执行: " + uiBase.gameObject.name);
            }

            /// 可以支持类型，Toggle，InputField进行调整
            Debug.Log("界面: " + currentUI.name + " 执行: " + uiBase.gameObject.name);
            // Stores the moment operationTime seconds from now. The log before it runs even for
            // controls that could not be operated.
            operationTimer = Time.time + operationTime;
        }

        /// 只读方式操作 UIGroup
        public AutoTestGroup ConvertJson(AutoTestGroupJson uiGroup)
        {
            return null;
        }
    }
}
