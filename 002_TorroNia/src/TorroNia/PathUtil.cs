/*
 * Holds the data for navigation over rectangular areas linked by jump points, and the steps of a
 * path through them. NavGraph describes one area: IsInRect tests a point against its x and height
 * bounds. IsInJumpPoint and IsJumpTo search its BorderUponPointList for a jump point, by id and
 * distance or by target area. Each JumpPointGraph links a current and a target area, and
 * PathAction records one step with its position, action and areas, which PathActionQueue keeps in
 * order.
 */
using System.Collections;
using System.Collections.Generic;
using TorroNia;
using UnityEngine;

namespace TorroNia
{
    public class NavData
    {

    }

    public class NavGraph
    {
        public int id;
        public GameObject node;
        public Vector3 startPoint;
        public Vector3 endPoint;
        public Vector3 startHeightPoint;
        public Vector3 endHeightPoint;
        public float height;

        public bool visited;

        /// <summary>
        /// 边缘点检查是否入跳点
        /// </summary>
        public List<JumpPointGraph> BorderUponPointList = new List<JumpPointGraph>();

        /// <summary>
        /// 主要用来跳点的判断
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public JumpPointGraph IsInJumpPoint(Vector3 v, float distance = 1.5f, int jumpId = 0)
        {
            foreach (var item in BorderUponPointList)
            {
                // The first jump point with this id within the distance wins; the test is
                // inclusive, so by default a point exactly 1.5 units away matches.
                if (item.id == jumpId && Vector3.Distance(item.startPosition, v) <= distance)
                {
                    return item;
                }
            }
            return null;
        }

        public JumpPointGraph IsJumpTo(NavGraph v)
        {
            foreach (var item in BorderUponPointList)
            {
                // Areas are compared by id, not by reference, and every listed jump point needs a
                // non-null target.
                if (item.target.id == v.id)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 检查是否在这个区域块内
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public bool IsInRect(Vector3 v)
        {
            // Bounds are strict and z is ignored: x must lie between startPoint and endPoint and y
            // between the two height points, so a point on an edge counts as outside.
            if (startPoint.x < v.x && endPoint.x > v.x && startHeightPoint.y < v.y && endHeightPoint.y > v.y)
                return true;

            return false;
        }
    }

    /// <summary>
    /// 这货是用来存储跳点到的区块信息
    /// </summary>
    public class JumpPointGraph
    {
        /// <summary>
        /// 跳点编号
        /// </summary>
        public int id;
        /// <summary>
        /// 从哪个区块来
        /// </summary>
        public Vector3 startPosition;
        public Vector3 endPosition;
        /// <summary>
        /// 要去哪个区块
        /// </summary>
        public NavGraph target;

        public NavGraph current;
    }

    /// <summary>
    /// 路径动作
    /// </summary>
    public class PathAction
    {
        /// <summary>
        /// 跳跃节点编号
        /// </summary>
        public int jumpId;
        /// <summary>
        /// 当前坐标中的位置
        /// </summary>
        public Vector3 position;
        /// <summary>
        /// 动作
        /// </summary>
        public EPathAction action;
        /// <summary>
        /// 当前区块
        /// </summary>
        public NavGraph curNavGraph;
        /// <summary>
        /// 目标区块
        /// </summary>
        public NavGraph targetNavGraph;

        /// <summary>
        /// 附加参数距离用于跳跃参数等计算
        /// </summary>
        public float distance;
    }

    public class PathActionQueue
    {
        public EPathAction action;
        public Queue<PathAction> pathQueue = new Queue<PathAction>();
    }
}
