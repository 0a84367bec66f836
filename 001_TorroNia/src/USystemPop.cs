/*
 * Floats its object upward at speed units per second and destroys it after disappearTime seconds;
 * with the defaults it rises about 75 units over 1.5 s.
 */
using UnityEngine;
namespace TorroNia
{
    public class USystemPop : MonoBehaviour
    {

        public float speed = 50;
        public float disappearTime = 1.5f;
        public float counter = 0;
        public void Update()
        {
            Vector3 pos = this.transform.position;
            pos.y += speed * Time.deltaTime;
            this.transform.position = pos;

            counter += Time.deltaTime;
            if (counter >= disappearTime)
            {
                counter = 0;
                this.gameObject.SetActive(false);
                GameObject.DestroyImmediate(this.gameObject);
            }
        }
    }
}
