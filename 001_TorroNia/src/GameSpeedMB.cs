/*
 * Copies an Inspector speed, limited there to 0 through 4, into the global Time.timeScale when
 * ApplySpeed runs.
 */
using UnityEngine;

namespace TorroNia
{
    public class GameSpeedMB : MonoBehaviour
    {
        [Range(0, 4)]
        public float speed = 1;
        private void FixedUpdate()
        {
        }

        public void ApplySpeed()
        {
            Time.timeScale = speed;
        }
    }
}
