/*
 * Spawns effect prefabs from a resource path and places them either at a world position or at a
 * parent's origin. It also moves them to the "Effect" layer and, when a SpriteRenderer is present,
 * sets its sorting order from that sorting layer's value.
 */
using UnityEngine;

namespace TorroNia
{
    public class EffectMa : MaMono<EffectMa>
    {
        public static string layer = "Effect";
        public static GameObject PlayEffect(string path, Vector3 position)
        {
            // The effect is created without a parent, so the position set next is a world
            // position.
            GameObject go = PlayEffect(path, null);
            go.transform.position = position;
            return go;
        }

        /// <summary>
        /// 播放特效
        /// </summary>
        /// <param name="path"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static GameObject PlayEffect(string path, Transform parent = null)
        {
            GameObject effGo = null;
            GameObject eff = ResourcesMa.Load<GameObject>(path);
            effGo = GameObject.Instantiate(eff);
            if (parent)
            {
                // The unparented effect's position is zeroed and then parented with
                // worldPositionStays false, which leaves it at the parent's local origin.
                effGo.transform.position = Vector3.zero;
                effGo.transform.SetParent(parent, false);
            }
            effGo.layer = LayerMask.NameToLayer(layer);
            SpriteRenderer sr = effGo.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                sr.sortingOrder = SortingLayer.GetLayerValueFromName(layer);
            }
            return effGo;
        }
    }
}
