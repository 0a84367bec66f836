/*
 * Exposes bone Transforms assigned in the inspector, plus a name-to-Transform dictionary.
 * GetBoneByName returns null for every name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
    public class MeshControl : MonoBehaviour
    {
        public Transform hitBone;

        public Transform rWeaponBone;

        public Transform lWeaponBone;

        public Transform wingBone;

        public Transform upBone;

        public Transform feetBone;

        public Transform HeadBone;

        public Transform bodyCenterBone;

        public Dictionary<string, Transform> pointDic = new Dictionary<string, Transform>();

        void Awake()
        {
        }


        public Transform GetBoneByName(string name = "")
        {
            // Callers such as EffectUnitMB.BindPosition must handle this null result.
            return null;
        }
    }
}
