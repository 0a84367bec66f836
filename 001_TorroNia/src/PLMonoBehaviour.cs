/*
 * A plain class that mirrors MonoBehaviour's lifecycle methods as empty virtuals. It is not a
 * Unity component, so callers must fill its gameObject, transform and name fields and invoke the
 * hooks themselves.
 */
using UnityEngine;

namespace TorroNia
{
    public class PLMonoBehaviour
    {
        public GameObject gameObject;
        public Transform transform;
        public string name;

        public virtual void Awake() { }
        public virtual void OnEnable() { }
        public virtual void Start() { }
        public virtual void FixedUpdate() { }
        public virtual void Update() { }
        public virtual void OnDisable() { }
        public virtual void OnDestroy() {
        }
    }
}
