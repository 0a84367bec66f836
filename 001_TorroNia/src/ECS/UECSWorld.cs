using UnityEngine;

namespace TorroNia.ECS
{

    public class UECSWorld : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
