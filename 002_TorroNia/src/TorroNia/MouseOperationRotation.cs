/*
 * Rotates and zooms a model from mouse input when its caller runs RotationMouse360 each frame. A
 * left-button drag turns the model, and with isRoll set, the scroll wheel changes its scale.
 * Nothing happens until SetRotationMouse360Arg supplies the model, or while isStop is set.
 */
using UnityEngine;

namespace TorroNia
{
    public class MouseOperationRotation
    {
        public float zoomSpeed = 10f;

        public string mouseScrollWheel = "Mouse ScrollWheel";
        private Vector3 previousPosition;

        private Vector3 offset;
        private Vector3 finalOffset;
        public Transform model;

        private Vector3 startPosition;

        /// <summary>
        /// 是否启用当鼠标滑动时
        /// </summary>
        public bool isRoll;

        /// <summary>
        /// 当小到多大<= 值 时取消滚动事件
        /// </summary>
        public float lookScale;

        /// <summary>
        /// 是否启用360鼠标两个事件是否启用
        /// </summary>
        public bool isStop = false;

        /// <summary>
        /// 设置360度鼠标旋转模型
        /// </summary>
        /// <param name="m"></param>        
        public void SetRotationMouse360Arg(Transform m)
        {
            model = m;
        }

        /// <summary>
        /// 360度旋转模型
        /// </summary>
        public void RotationMouse360()
        {
            if (model == null) return;
            if (isStop) return;
            if (Input.GetMouseButtonDown(0))
            {
                startPosition = Input.mousePosition;
                previousPosition = Input.mousePosition;
            }
            if (Input.GetMouseButton(0))
            {
                // The axis is the drag crossed with forward, and the angle is the drag length in
                // pixels: a 10-pixel drag to the right turns the model 10 degrees about world -Y.
                offset = Input.mousePosition - previousPosition;
                previousPosition = Input.mousePosition;
                Vector3 axis = new Vector3(offset.x, offset.y, 0);
                model.transform.Rotate(Vector3.Cross(axis, Vector3.forward).normalized, offset.magnitude, Space.World);
            }
            if (Input.GetMouseButtonUp(0))
            {
                //返回最终值
                finalOffset = Input.mousePosition - startPosition;
            }

            if (isRoll)
            {
                // 通过鼠标滚轮放大缩小模型
                var scrollAxis = Input.GetAxis(mouseScrollWheel);
                if (scrollAxis < 0 || scrollAxis > 0)
                {
                    var localScale = model.localScale;

                    // A wheel value of 0.1 with zoomSpeed 10 gives a step of 1, which is passed to
                    // VectorTool.Add.
                    float currentMultiZoom = scrollAxis * zoomSpeed;

                    // Once x is at or below 1, shrinking uses a fixed small step of -0.05 whatever
                    // the wheel speed.
                    if (currentMultiZoom < 0 && localScale.x <= 1)
                    {
                        currentMultiZoom = -0.05f;
                    }
                    localScale = VectorTool.Add(localScale, currentMultiZoom);

                    // A scale whose x would drop below lookScale is discarded and the model keeps
                    // its size; the default 0 sets no floor above zero.
                    if (localScale.x < lookScale)
                    {
                        return;
                    }
                    model.localScale = localScale;
                }
            }
        }
    }
}
