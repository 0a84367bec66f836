/*
 * Shows isOn while the Toggle is on and isNotOn while it is off. The state is set once in Awake
 * and again on each change reported through UIEventListener.ToggleListener.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TorroNia
{
    [RequireComponent(typeof(Toggle))]
    public class UIToggleChange : MonoBehaviour
    {
        public GameObject isOn;
        public GameObject isNotOn;
        void Awake()
        {
            Toggle t = GetComponent<Toggle>();
            isOn.SetActive(t.isOn);
            isNotOn.SetActive(!t.isOn);

            UIEventListener.ToggleListener(gameObject, (go, r) =>
            {
                isOn.SetActive(r);
                isNotOn.SetActive(!r);
            });
        }
    }
}
