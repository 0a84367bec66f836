/*
 * Measures real seconds since the last ResetCounter, unaffected by Time.timeScale. Before any
 * reset it counts from startup.
 */
using UnityEngine;

namespace TorroNia
{
    public class FloatTimeCounter
    {
        private float time = 0;
        public float GetPassTime()
        {
            return Time.realtimeSinceStartup - time;
        }
        public void ResetCounter()
        {
            time = Time.realtimeSinceStartup;
        }
    }
}
