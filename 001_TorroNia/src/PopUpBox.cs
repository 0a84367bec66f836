/*
 * Default IDebugPop that writes both Box and PopBox messages to the Unity console.
 */
using UnityEngine;

namespace TorroNia
{
    public class PopUpBox: IDebugPop
    {
        public void Box(string msg)
        {
            Debug.Log(msg);
        }
        public void PopBox(string msg)
        {
            Debug.Log(msg);
        }
    }
}
