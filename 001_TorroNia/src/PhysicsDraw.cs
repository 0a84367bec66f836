using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// 检查两个物体之间有无障碍，Collider必须在默认的Layer31，射线层才能测出正确的结果
    /// </summary>
    public class PhysicsDraw : MonoBehaviour
    {
        /// <summary>
        /// 单例
        /// </summary>
        public static PhysicsDraw mI;
        public static PhysicsDraw I
        {
            get
            {
                if (mI == null)
                {
                    // Created only when mI is empty. An instance placed in a scene is used only if
                    // something assigns it to mI.
                    mI = new GameObject("PhysicsDraw").AddComponent<PhysicsDraw>();
                    GameObject.DontDestroyOnLoad(mI);
                }
                return mI;
            }
        }
        public void Start()
        {
        }

        public bool isSphereCast = false;
        public float sphereRadius;
        public float maxDistance;
        public bool isBoxCast = false;
        public Vector3 halfExtens;
        public Quaternion boxQuater;

        public Vector3 origin;
        public Vector3 direction;
        public LayerMask layerMask;

        float currentHitDistance;
        GameObject currentHitObject;

        public void Update()
        {
            // Origin and direction follow the transform every frame, so values set on these fields
            // directly are overwritten.
            origin = transform.position;
            direction = transform.forward;
            SphereCastSus();
            BoxCastSus();

        }

        void BoxCastSus()
        {
            if (!isBoxCast) { return; }
            RaycastHit hit;

            if (Physics.BoxCast(origin, halfExtens, direction, out hit, boxQuater, maxDistance, layerMask))
            {
                currentHitObject = hit.transform.gameObject;
                currentHitDistance = hit.distance;
            }
            else
            {
                currentHitObject = null;
                // A miss reports the full maxDistance, so the gizmos are drawn at the end of the
                // cast range.
                currentHitDistance = maxDistance;
            }
        }
        void SphereCastSus()
        {
            if (!isSphereCast) { return; }
            RaycastHit hit;

            if (Physics.SphereCast(origin, sphereRadius, direction, out hit, maxDistance, layerMask))
            {
                currentHitObject = hit.transform.gameObject;
                currentHitDistance = hit.distance;
            }
            else
            {
                currentHitObject = null;
                currentHitDistance = maxDistance;
            }
        }

        void OnDrawGizmos()
        {
            // With neither cast enabled, the distance keeps its last value, which is 0 before any
            // cast has run.
            Vector3 lineEnd = this.origin + this.direction * this.currentHitDistance;
            Gizmos.color = Color.red;
            Debug.DrawLine(origin, lineEnd);

            if (isSphereCast)
                Gizmos.DrawWireSphere(lineEnd, sphereRadius);

            if (isBoxCast)
                Gizmos.DrawWireCube(lineEnd, halfExtens * 2);
        }
    }
}
