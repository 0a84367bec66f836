/*
 * Unity UI helpers: syncing a parent's children with a data count, filling one attribute row,
 * re-parenting an object with a reset transform, and counting how many scroll items fit in the
 * viewport. RefreshChild clones a template row for missing children, hides surplus ones and passes
 * every child to a callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TorroNia
{
    public static class UITool
    {

        public static void RefreshChild(int dataCount, Transform parent, Action<GameObject, int> refresh,GameObject row=null)
        {
            int len = parent.childCount;
            int count = 0;
            // Loops over the larger of childCount and dataCount: with 3 children and 5 items two
            // clones are added; with 5 children and 3 items the last two are hidden, not
            // destroyed.
            if (len > dataCount)
            {
                count = len;
            }
            else
            {
                count = dataCount;
            }
            GameObject con = null;
            if (row == null)
            {
                // Without a template the first existing child is cloned, so the parent then needs
                // at least one child.
                row = parent.GetChild(0).gameObject;
            }
            for (int i = 0; i < count; i++)
            {
                if (i >= len) //直接在后面添加
                {
                    con = GameObject.Instantiate(row);
                    con.transform.SetParent(parent);
                    con.transform.localScale = Vector3.one;
                }
                else
                {
                    con = parent.GetChild(i).gameObject;
                }
                if (i < dataCount)
                {
                    con.gameObject.SetActive(true);
                }
                else
                {
                    con.gameObject.SetActive(false);
                }
            
                // The callback also receives hidden children whose index is dataCount or more, so
                // it must not index the data by them unchecked.
                if (refresh != null)
                {
                    refresh(con, i);
                }

            }
        }

        /// <summary>
        /// 刷新属性
        /// </summary>
        public static void RefreshProperty(List<GameObject> propertyList, int index, string attrName, float value, float nextValue, bool isMax)
        {
            var property = propertyList[index].transform;
           
            Text origin = property.Find("Origin").GetComponent<Text>();
            Text up = property.Find("Up").GetComponent<Text>();
            Transform upObj = property.Find("ArrowImgUp");
            Transform downObj = property.Find("ArrowImgDown");
            upObj.gameObject.SetActive(false);
            downObj.gameObject.SetActive(false);

            // Values are fractions shown as percentages, so 0.25 becomes "25%"; an equal next
            // value shows the up arrow.
            if (nextValue >= value)
            {
                upObj.gameObject.SetActive(true);
            }
            else
            {
                downObj.gameObject.SetActive(true);
            }

            origin.text = attrName + (value * 100) + "%";
            up.text = (nextValue * 100) + "%";
            // At max level the next-value text becomes 满级 and both arrows are hidden, overriding
            // the arrow choice above.
            if (isMax)
            {
                up.text = "满级";
                upObj.gameObject.SetActive(false);
                downObj.gameObject.SetActive(false);
            }
        }

        public static void AddChild(GameObject parent,GameObject ui)
        {
            // An object already under this parent returns here, keeping its scale, rotation and
            // position.
            if (ui.transform.parent == parent.transform)
            {
                return;
            }
            ui.transform.SetParent(parent.transform);
            ui.transform.localScale = Vector3.one;
            ui.transform.rotation = Quaternion.identity;
            ui.transform.localPosition = Vector3.zero;
            
        }
        /// <summary>
        /// scrollrect居中
        /// </summary>
        public static void DoCenterChild(ScrollRect scroll,int index)
        {
            int viewCount = 0;
            // Counts children from the start of content until the first whose anchored x reaches
            // the viewport width.
            foreach (RectTransform item in scroll.content)
            {
                if (item.anchoredPosition3D.x >= scroll.GetComponent<RectTransform>().rect.width) //超过屏幕了
                {
                    break;
                }
                viewCount++;
            }

            float val = 1.0f / (scroll.content.childCount - viewCount);
            float x = Mathf.Ceil(viewCount / 2f);

           

        }

     }
}
