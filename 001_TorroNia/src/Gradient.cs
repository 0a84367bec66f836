/*
 * Recolours a UI graphic's vertices with a left-to-right gradient between two colours, as a mesh
 * effect applied when the graphic rebuilds its mesh. The horizontal extent of all vertices sets
 * the scale, and each vertex gets the colour at its place along it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 调整渐变色插件
/// </summary>
namespace TorroNia
{
    public class Gradient : BaseMeshEffect
    {
        public Color32 leftColor = Color.white;
        public Color32 rightColor = Color.black;

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
                return;

            int count = vh.currentVertCount;
            if (count == 0)
                return;

            List<UIVertex> vertexList = new List<UIVertex>();

            for (int i = 0; i < count; i++)
            {
                UIVertex vertex = new UIVertex();
                vh.PopulateUIVertex(ref vertex, i);
                vertexList.Add(vertex);
            }

            float leftX, rightX, width;

            // Starts from the first and last vertices, then the loop below widens the range to the
            // true extremes.
            leftX = vertexList[0].position.x;
            rightX = vertexList[vertexList.Count - 1].position.x;

            for (int i = 0; i < count; i++)
            {
                float x = vertexList[i].position.x;

                if (x > rightX)
                {
                    rightX = x;
                }
                if (x < leftX)
                {
                    leftX = x;
                }
            }

            width = rightX - leftX;

            for (int i = 0; i < count; i++)
            {
                UIVertex vertex = vertexList[i];
                // Example: with leftX -50 and rightX 50, a vertex at x 0 gets t 0.5, halfway
                // between the two colours. SetUIVertex writes it back in place, so the vertex
                // count is unchanged.
                Color32 color32 = Color32.Lerp(leftColor, rightColor, Mathf.Clamp01((vertex.position.x - leftX) / width));

                vertex.color = color32;
                vh.SetUIVertex(vertex, i);
            }
        }


    }
}
