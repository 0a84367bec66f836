/*
 * Passes a RectTransform's world rectangle to the materials of renderers in a hierarchy, so
 * shaders reading _MinX, _MinY, _MaxX and _MaxY can clip to it. Awake clips the targetNode
 * hierarchy when one is set. OnEnable clips this object's own hierarchy once, on the first enable
 * with isEnable true.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TorroNia
{
    /// <summary>
    /// UGUI的遮罩组件
    /// </summary>
    public class UGUIClip : MonoBehaviour
    {
        public RectTransform content = null;
        public GameObject targetNode = null;
        public bool isEnable = true;
        bool isOne = false;
        public Shader[] replaceShader;

        void Awake()
        {
            if (targetNode != null)
            {
                Clip(targetNode);
            }
        }
        void OnEnable()
        {
            if (isEnable && !isOne)
            {
                Clip();
                isOne = true;
            }
        }

        /// <summary>
        /// OnEnable自动调用一次,这步不影响性能
        /// </summary>
        public void Clip(GameObject target = null)
        {
            if (content == null)
            {
                content = GetComponent<RectTransform>();
            }

            Vector3[] c = new Vector3[4];

            // Corners come bottom-left, top-left, top-right, bottom-right, so c[0] and c[2] give
            // the minimum and maximum for an unrotated rect. Example: content spanning x -5 to 5
            // and y -3 to 3 sets _MinX -5, _MaxX 5, _MinY -3 and _MaxY 3. The values are fixed at
            // call time, so moving content later needs another Clip call.
            content.GetWorldCorners(c);

            float minX = c[0].x;
            float minY = c[0].y;
            float maxX = c[2].x;
            float maxY = c[2].y;


            Renderer[] renderer = null;

            if (target != null)
            {
                // The true argument includes renderers on inactive objects.
                renderer = target.GetComponentsInChildren<Renderer>(true);
            }
            else
            {
                renderer = transform.GetComponentsInChildren<Renderer>(true);
            }

            Shader s = null;
            Material m = null;


            Dictionary<string, Shader> d = new Dictionary<string, Shader>();

            for (int i = 0; i < replaceShader.Length; i++)
            {
                // Shaders are keyed by name, so two listed shaders with the same name make Add
                // throw.
                d.Add(replaceShader[i].name, replaceShader[i]);
            }

            for (int i = 0; i < renderer.Length; i++)
            {
                // sharedMaterials are the material assets themselves, so any change reaches every
                // renderer that uses them.
                foreach (var item in renderer[i].sharedMaterials)
                {

                    m = item;
                    string shaderName = m.shader.name;

                    // A material changes when a shader named with "_Clip" added to its own is
                    // listed, or when it is already on a _Clip shader, which keeps its shader.
                    bool isSelfClip = shaderName.EndsWith("_Clip");
                    string targetShader = isSelfClip ? shaderName : shaderName + "_Clip";

                    bool isAssign = isSelfClip;

                    if (!isSelfClip && d.ContainsKey(targetShader))
                    {
                        s = d[targetShader];
                        isAssign = true;
                    }

                    if (isAssign)
                    {
                        if (!isSelfClip)
                            m.shader = s;

                        if (m.HasProperty("_MinX"))
                        {
                            m.SetFloat("_MinX", minX);
                            m.SetFloat("_MinY", minY);
                            m.SetFloat("_MaxX", maxX);
                            m.SetFloat("_MaxY", maxY);
                        }
                    }
                }

            }



        }

    }
}
