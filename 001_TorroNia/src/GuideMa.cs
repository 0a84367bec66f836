/*
 * Holds the guide state in use: the current group of steps, the current step and two step
 * counters. It also defines the data classes for a group and for one guide step. GetCur reads a
 * step of curGroup by index, so curGroup must be set first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
    public sealed class GuideMa : Singleton<GuideMa>
    {
        public GuideItemGroup curGroup;
        public GuideItem curGuide;
        public int majorStep;
        public int smallStep;

        private GuideMa()
        {

        }
        /// <summary>
        /// 获取当前指引
        /// </summary>
        /// <param name="index">指引在当前组中的序号</param>
        /// <returns></returns>
        public GuideItem GetCur(int index)
        {
            // Throws if curGroup is null or if index is outside 0..Count-1.
            return curGroup.stepList[index];
        }


        /// <summary>
        /// 在ui上面记录了过程状态，这里为后台记录过程状态提供一个入口
        /// </summary>
        /// <param name="majorStep"></param>
        public void RequestRecordGuideStep(int majorStep)
        {
        }
    }

    public class GuideItemGroup
    {
        /// <summary>
        /// Count reads through to stepList, so it follows whatever list the constructor was given.
        /// </summary>
        public int Count { get { return stepList.Count; } }
        public List<GuideItem> stepList = new List<GuideItem>();
        public GuideItemGroup(List<GuideItem> list)
        {
            // Keeps the caller's list itself, not a copy, so later changes to that list show up in
            // the group.
            stepList = list;
        }
    }
    public class GuideItem
    {
        public int id;//数据id
        public int pressType;//按下的表现形式 （手指、箭头等等）
        public float size;//手指比例大小
        public float findControlInterval;//找控件间隔时间
        public float delayTime; //当前找到控件后多久做操作
        public string des;//文字描述
        public string detail;//详细描述
        public string textDir;//详细文本的方向 1上2下3左4右， 1&3&4为左上中右 2为下
        public string detailPos;//详细文本相对于控件的相对位置
        public int triggerType;//触发类型
        public int triggerValue;//使用条件
        public int majorStep;//主分支
        public int smallStep;//子分支
        public string uiAddress;//ui地址，这样可以打开不同的ui
        public string uiArgs;//ui参数
        public string remainUI;//保留的界面
        public string hideUI;//需要隐藏的界面
        public string specialUI;//特殊的界面，这种的界面不会保留，但是会打开，比如弹出的提示框
        public string offsetControl;//UI的偏移控件，比如，点击的时候移动到某一个控件的位置
        public int eventId;//触发事件id
    }
}
