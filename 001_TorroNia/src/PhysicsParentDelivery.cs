/*
 * Forwards Unity's collision and trigger callbacks from a collider's GameObject to a handler
 * higher in its hierarchy. Each of the six interfaces matches one callback. PhysicsParentDelivery
 * finds the handler for each kind with GetComponentInParent on the first event of that kind, then
 * caches and calls it. The class implements none of the interfaces itself, so the search starts on
 * its own GameObject without finding itself and then continues to parents.
 */
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// 主要是用于碰撞传递
    /// </summary>
    public interface IPhysicsCollisionEnter
    {
        void OnCollisionEnter(Collision other);
    }
    /// <summary>
    /// 主要是用于碰撞传递
    /// </summary>
    public interface IPhysicsCollisionExit
    {
        void OnCollisionExit(Collision other);
    }
    /// <summary>
    /// 主要是用于碰撞传递
    /// </summary>
    public interface IPhysicsCollisionStay
    {
        void OnCollisionStay(Collision other);
    }
    /// <summary>
    /// 主要是用于碰撞传递
    /// </summary>
    public interface IPhysicsTriggerEnter
    {
        void OnTriggerEnter(Collider other);
    }
    /// <summary>
    /// 主要是用于碰撞传递
    /// </summary>
    public interface IPhysicsTriggerExit
    {
        void OnTriggerExit(Collider other);
    }

    /// <summary>
    /// 主要是用于碰撞传递
    /// </summary>
    public interface IPhysicsTriggerStay
    {
        void OnTriggerStay(Collider other);
    }

    /// <summary>
    /// 主要是用于碰撞传递
    /// </summary>
    public class PhysicsParentDelivery : MonoBehaviour
    {
        /// <summary>
        /// These fields are public, so a handler can be set directly, which skips the lookup. While
        /// a field stays null, the lookup repeats on every event of its kind.
        /// </summary>
        public IPhysicsCollisionEnter colEnter;
        public IPhysicsCollisionStay colStay;
        public IPhysicsCollisionExit colExit;
        public IPhysicsTriggerEnter tEnter;
        public IPhysicsTriggerStay tStay;
        public IPhysicsTriggerExit tExit;

        public void OnCollisionEnter(Collision other)
        {
            if (colEnter == null)
            {
                // The first implementing component on this GameObject or the nearest ancestor
                // becomes the cached handler. Events are dropped when none exists.
                colEnter = gameObject.GetComponentInParent<IPhysicsCollisionEnter>();
            }
            if (colEnter != null)
            {
                colEnter.OnCollisionEnter(other);
            }
        }
        /// <summary>
        /// Uses the same lookup and caching as OnCollisionEnter, done separately per interface, so
        /// each event kind may go to a different component.
        /// </summary>
        public void OnCollisionStay(Collision other)
        {
            if (colStay == null)
            {
                colStay = gameObject.GetComponentInParent<IPhysicsCollisionStay>();
            }
            if (colStay != null)
            {
                colStay.OnCollisionStay(other);
            }
        }
        public void OnCollisionExit(Collision other)
        {
            if (colExit == null)
            {
                colExit = gameObject.GetComponentInParent<IPhysicsCollisionExit>();
            }
            if (colExit != null)
            {
                colExit.OnCollisionExit(other);
            }
        }
        public void OnTriggerEnter(Collider other)
        {
            if (tEnter == null)
            {
                tEnter = gameObject.GetComponentInParent<IPhysicsTriggerEnter>();
            }
            if (tEnter != null)
            {
                tEnter.OnTriggerEnter(other);
            }
        }
        public void OnTriggerStay(Collider other)
        {
            if (tStay == null)
            {
                tStay = gameObject.GetComponentInParent<IPhysicsTriggerStay>();
            }
            if (tStay != null)
            {
                tStay.OnTriggerStay(other);
            }
        }
        public void OnTriggerExit(Collider other)
        {
            if (tExit == null)
            {
                tExit = gameObject.GetComponentInParent<IPhysicsTriggerExit>();
            }
            if (tExit != null)
            {
                tExit.OnTriggerExit(other);
            }
        }
    }
}
