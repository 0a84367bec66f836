/*
 * Gives a MonoBehaviour its own EventControl and unregisters that control's events when the object
 * is destroyed.
 */
using UnityEngine;
using TorroNia;

namespace TorroNia {
    public class BaseMono : MonoBehaviour
    {
        public EventControl eventc = new EventControl();
        protected virtual void OnDestroy()
        {
            eventc.UnRegisterEvent();
        }
    }
}
