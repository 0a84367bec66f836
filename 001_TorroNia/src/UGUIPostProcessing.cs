/*
 * Applies a post-processing material to a camera's image. On Awake it copies the assigned material
 * and writes the listed shader properties into the copy, and each rendered frame is blitted
 * through that copy. Without a material, the image passes through unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TorroNia
{
    /// <summary>
    /// 优点：
    /// 除了Sprite材质，Text,RawImage，RectMask2D材质等材质也很好的支持
    /// 采用后处理方法，对象层级简单，本质上只是调整sprite材质
    /// 相比修改texture，，该脚本只需要app同步引用内资源，并不需要同步对应对象层级
    /// 
    /// 缺点：特殊处理texture不够灵活
    /// </summary>
    public class UGUIPostProcessing : MonoBehaviour
    {
        /// <summary>
        /// Canvas合批的sprite处于一个mesh，所以要使用sprite tiling材质
        /// 参考https://assetstore.unity.com/packages/vfx/shaders/2d/2d-sprite-tiling-material-2d-聚合链接-89877#mouse
        /// </summary>
        public Material effect;

        /// <summary>
        /// Each entry names a shader property; its type picks which value field SetValue writes.
        /// </summary>
        [SerializeField]
        public List<MaterialProcessData> valList = new List<MaterialProcessData>();

        private Material instanceEffect = null;

        void Awake()
        {
            SetValue();
        }

        /// <summary>
        /// 更改材质实例参数
        /// </summary>
        public void SetValue()
        {
            if (effect == null)
            {
                return;
            }
            // The copy is made once and reused, so later SetValue calls update it, but a material
            // assigned to effect afterwards is not copied again.
            if (null == instanceEffect)
            {
                instanceEffect = new Material(effect);
            }
            foreach (var data in valList)
            {
                // Properties the shader lacks are skipped without error.
                if (instanceEffect.HasProperty(data.name))
                {
                    // Vector2, Vector3 and Vector4 entries all write the whole v4.
                    if (data.type == EMaterialProcessData.Vector4 || data.type == EMaterialProcessData.Vector3 || data.type == EMaterialProcessData.Vector2)
                    {
                        instanceEffect.SetVector(data.name, data.v4);
                    }

                    if (data.type == EMaterialProcessData.Color)
                    {
                        instanceEffect.SetColor(data.name, data.color);
                    }

                    if (data.type == EMaterialProcessData.Float)
                    {
                        instanceEffect.SetFloat(data.name, data.f1);
                    }

                    if (data.type == EMaterialProcessData.Int)
                    {
                        // Int entries go through SetFloat, e.g. intValue 3 is written as 3.0.
                        instanceEffect.SetFloat(data.name, data.intValue);
                    }
                }
            }
        }

        // 图像渲染后调用（此方法挂载camera才有作用）
        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            // Until SetValue has made a copy, frames are copied through unchanged.
            if (null == instanceEffect)
            {
                Graphics.Blit(source, destination);
                return;
            }
            // 把当前原图像进行处理后返回最终目标图像
            Graphics.Blit(source, destination, instanceEffect);
        }
    }

    /// <summary>
    /// 指定类型的值
    /// </summary>
    [System.Serializable]
    public class MaterialProcessData
    {
        public string name;
        public EMaterialProcessData type;
        public string value;

        public Color color;
        public Vector4 v4;

        public float f1;
        public int intValue;
    }
}
