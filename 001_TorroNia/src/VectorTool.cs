/*
 * Small conversions between Rect, Vector2 and Vector3, adding or subtracting one scalar from every
 * component, and reading positions from a Transform array.
 */
using UnityEngine;

namespace TorroNia 
{
    public class VectorTool
    {
        public static Vector3 ToV3(Rect r)
        {
            // Returns the rectangle's centre with z set to 0, so Rect(10,20,100,50) gives
            // (60,45,0).
            return new Vector3(r.x + r.width / 2, r.y + r.height / 2, 0f);
        }

        public static Vector2 ToV2(Rect r)
        {
            // The Vector3 centre is converted implicitly to Vector2, dropping z.
            return new Vector3(r.x + r.width / 2, r.y + r.height / 2, 0f);
        }

        public static Vector2 ToV2(Vector3 r)
        {
            return new Vector2(r.x, r.y);
        }

        public static Vector3 Sub(Vector3 v3, float val)
        {
            // The vector is a struct passed by value, so only the returned copy changes. (1,2,3)
            // minus 1 gives (0,1,2).
            v3.x -= val;
            v3.y -= val;
            v3.z -= val;

            return v3;
        }

        public static Vector2 Sub(Vector2 v2, float val)
        {
            v2.x -= val;
            v2.y -= val;

            return v2;
        }

        public static Vector3 Add(Vector3 v3, float val)
        {
            v3.x += val;
            v3.y += val;
            v3.z += val;

            return v3;
        }

        public static Vector2 Add(Vector2 v2, float val)
        {
            v2.x += val;
            v2.y += val;

            return v2;
        }

        public static Vector3[] GetVector3Ary(Transform[] tf, Space space = Space.Self)
        {
            Vector3[] vecAry = new Vector3[tf.Length];
            for (int i = 0; i < tf.Length; i++)
            {
                // Space.World reads world positions. Any other value, including the default
                // Space.Self, reads positions relative to each parent.
                if (space == Space.World)
                {
                    vecAry[i] = tf[i].position;
                }
                else
                {
                    vecAry[i] = tf[i].localPosition;
                }
            }
            return vecAry;
        }
    }
}
