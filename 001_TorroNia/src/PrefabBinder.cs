/*
 * Instantiates each listed prefab once in Awake. Each instance is made active and placed under its
 * Parent, or under this GameObject when Parent is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 预制绑定组件，用于实例化已有的预制
/// </summary>
namespace TorroNia
{
    [AddComponentMenu("Pritator.UI/Prefab Binder")]
    public class PrefabBinder : MonoBehaviour
    {

        public List<BindingInfo> BindingInfoList = new List<BindingInfo>();

        [Serializable]
        public class BindingInfo
        {
            public GameObject Prefab;
            public Transform Parent;
        }

        void Awake()
        {

            BindingInfo bnd = null;
            for (int i = 0; i < BindingInfoList.Count; i++)
            {
                bnd = BindingInfoList[i];
                GameObject pfb = UnityEngine.Object.Instantiate(bnd.Prefab);

                var trans = pfb.transform;
                pfb.SetActive(true);
                trans.localScale = new Vector3(1, 1, 1);
                trans.Rotate(Vector3.zero);
                // Position is set to zero before SetParent with worldPositionStays false, which
                // keeps it as a local value. The instance therefore sits at the parent's local
                // origin with unit local scale.
                trans.position = Vector3.zero;
                if (bnd.Parent == null)
                    trans.SetParent(this.gameObject.transform, false);
                else
                    trans.SetParent(bnd.Parent, false);
            }
        }
    }
}
