/*
 * Lets clicks pass through this graphic wherever they land inside a chosen target image, while the
 * rest of the graphic still blocks raycasts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 自定义射线检测实现类
/// 可以实现穿透UI的功能（通过设置一个传入传入的透明（alpha=0）的image）
/// </summary>
public class UIPenetrate : MonoBehaviour, ICanvasRaycastFilter {
    //要被穿过的目标（通过设置透明的image）
    [SerializeField]
    private Image mTargetImage;

    public void SetTargetImage(Image target) {
        mTargetImage = target;
    }

    /// <summary>
    /// 判断射线与屏幕的交点是否在指定的RectTransform矩形范围内
    /// </summary>
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) {
        if (mTargetImage == null) {
            return true;
        }
        // Returning false inside the target rect makes the raycast skip this graphic at that
        // point. With no target, every point is valid.
        return !RectTransformUtility.RectangleContainsScreenPoint(mTargetImage.rectTransform, sp, eventCamera);
    }

}
