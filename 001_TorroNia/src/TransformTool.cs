/*
 * Extension helpers on Transform for clearing, attaching and finding objects in a Unity hierarchy.
 * Search is by object name, either depth-first from a node or over all descendants including
 * inactive ones.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia 
{
    public static class TransformTool
    {
        /// <summary>
        /// 移除所有子物体
        /// </summary>
        /// <param name="parent"></param>
        public static void RemoveAllChildren(this Transform parent)
        {
            if (parent == null || parent.childCount == 0)
            {
                return;
            }
            // Children are gathered first so the destroy loop walks a fixed list instead of
            // indexing the live hierarchy.
            List<Transform> list = new List<Transform>();
            for (int i = 0; i < parent.childCount; i++)
            {
                list.Add(parent.GetChild(i));
            }
            foreach (Transform obj in list)
            {
                MonoBehaviour.Destroy(obj.gameObject);
            }
            list.Clear();
        }

        public static void AddChild(this Transform parent,Transform child)
        {
            if (child == null) return;
            // SetParent keeps the world pose by default, so local position, scale and rotation are
            // reset afterwards to place the child exactly at the parent's origin.
            child.SetParent(parent);
            
            child.transform.localPosition = Vector3.zero;
            child.transform.localScale = Vector3.one;
            child.transform.localRotation = Quaternion.identity;
        }


        /// <summary>
        /// 递归查找节点
        /// </summary>
        public static Transform RecursionSearch(this Transform t, string name) 
        { 
            // The search is depth-first and pre-order: t itself is checked before its children,
            // and the first match in child order is returned.
            if (t.name == name) return t; 

            if (t.childCount == 0) 
                return null; 

            Transform finded = null; 

            for (int i = 0; i < t.childCount; i++) 
            { 
                finded = RecursionSearch(t.GetChild(i), name); 

                if (finded != null) break; 
            } 

            return finded; 
        }

        
        /// <summary>
        /// 根据名称查找物体
        /// </summary>
        public static Transform FindEnd(this Transform go, string name)
        {
            // The result includes go itself and inactive descendants, because includeInactive is
            // true.
            Component[] c = go.GetComponentsInChildren(typeof(Transform), true);

            foreach (Component i in c)
            {

                if (i.name == name)
                {
                    return i.transform;
                }
            }
            return null;
        }
    }
}
