/*
 * Recolours a UI graphic with a vertical gradient, from bottomColor at the lowest vertex to
 * topColor at the highest. The mesh is read as a triangle stream and recoloured in that list. It
 * is then written back as a fresh triangle stream that replaces the VertexHelper content.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace TorroNia
{
    [AddComponentMenu("UI/Effects/GradientTopToBottom")]
    public class GradientTopToBottom : BaseMeshEffect
    {
        [SerializeField]
        private Color32 topColor = Color.white;
        [SerializeField]
        private Color32 bottomColor = Color.black;

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
            {
                return;
            }
            List<UIVertex> vertexList = new List<UIVertex>();
            // The stream lists each triangle's vertices separately, so a shared corner appears
            // more than once, and each copy gets the same colour.
            vh.GetUIVertexStream(vertexList);
            int count = vertexList.Count;

            ApplyGradient(vertexList, 0, count);

            vh.Clear();
            vh.AddUIVertexTriangleStream(vertexList);
        }
        void ApplyGradient(List<UIVertex> vertexList, int start, int end)
        {
            float y;
            float bottomY, topY, height;
            if (end <= start) return;
            bottomY = vertexList[0].position.y;
            topY = vertexList[0].position.y;

            for (int i = start; i < end; i++)
            {
                y = vertexList[i].position.y;
                if (y > topY)
                {
                    topY = y;
                }
                else if (y < bottomY)
                {
                    bottomY = y;
                }
            }

            height = topY - bottomY;

            for (int i = start; i < end; i++)
            {
                UIVertex vertex = vertexList[i];
                // Example: bottomY 0 and topY 100 give a vertex at y 25 a colour a quarter of the
                // way from bottomColor to topColor.
                vertex.color = Color32.Lerp(bottomColor, topColor, (vertex.position.y - bottomY) / height);
                vertexList[i] = vertex;
            }
        }
    }
}
