/*
 * Sizes its own RectTransform to the sum of its direct children's sizeDelta values, on the width
 * axis, the height axis or both, as isSizeWidth and isSizeHeight choose. The sum runs on OnEnable
 * only when isEnableCal is set; otherwise it runs only when CalSize is called.
 */
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// 计算指定图片的大小
    /// </summary>
    public class CalRectTranformSize : MonoBehaviour
    {
        public float width = 0f;
        public float height = 0f;
        public bool isSizeWidth = false;
        public bool isSizeHeight = false;
        public bool isEnableCal = false;
        void OnEnable()
        {
            if (isEnableCal)
            {
                CalSize();
            }
        }

        public void CalSize()
        {
            RectTransform rt = null;
            int count = transform.childCount;
            // Both totals restart at zero on every call, so an axis that is not summed reads 0 in
            // its field afterwards.
            width = 0;
            height = 0;
            for (int i = 0; i < count; i++)
            {
                rt = transform.GetChild(i) as RectTransform;
                if (isSizeWidth)
                {
                    width += rt.sizeDelta.x;
                }
                if (isSizeHeight)
                {
                    height += rt.sizeDelta.y;
                }
            }
            // Example: children 100, 50 and 30 wide give a width of 180. The axis that is not
            // chosen keeps its current sizeDelta value.
            rt = transform as RectTransform;
            if (isSizeWidth && isSizeHeight)
            {
                rt.sizeDelta = new Vector2(width, height);
            }
            else if (isSizeWidth)
            {
                rt.sizeDelta = new Vector2(width, rt.sizeDelta.y);
            }
            else if (isSizeHeight)
            {
                rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
            }
        }
    }
}
