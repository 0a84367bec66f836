/*
 * Shows floating text at a game object whenever a BloodBounceArgs event arrives, drifts it upward
 * and reuses the text objects. Awake subscribes OnShowBlood to the event. Each call takes an idle
 * object from the queue or creates one, records it as in use and starts MoveBlood, which puts the
 * object back in the queue when the move ends. Objects are deactivated and requeued here, never
 * destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace TorroNia
{
    public class BloodSpriteMa : BaseMono
    {
        /// <summary>
        /// Idle, inactive text objects ready for reuse; objUsePool holds the active ones keyed by
        /// instance ID.
        /// </summary>
        private Queue<GameObject> objPool = new Queue<GameObject>();
        private Dictionary<int, GameObject> objUsePool = new Dictionary<int, GameObject>();

        public GameObject bloodPrefab;
        public float endY        = 0.5f;
        public float endDurationY = 1f;

        protected void Awake()
        {
            // Subscribed once per instance in Awake; OnEnable adds nothing.
            eventc.RegisterEvent<BloodBounceArgs>(BloodBounceArgs.EventId, OnShowBlood);
        }

        protected void OnEnable()
        {

        }


        public  void OnShowBlood(BloodBounceArgs args)
        {
            int count = objPool.Count;
            var go = args.go;
            GameObject obj = null;
            if (count > 0)
            {
                obj = objPool.Dequeue();
            }
            else
            {
                obj = CreateBlood();
            }
            // MoveBlood removes an object from this map before requeuing it, so a reused object
            // never collides with its own key.
            objUsePool.Add(obj.GetInstanceID(), obj);
            obj.transform.position = go.transform.position;

            obj.gameObject.SetActive(true);
            obj.GetComponent<TextMeshPro>().text = args.text;
            
            var endPos = go.transform.position;
            // The text rises endY units above the target's position at the moment of the event and
            // does not follow the target afterwards.
            endPos.y = endPos.y + endY;

            StartCoroutine(MoveBlood(obj, endPos));
        }

        /// <summary>
        /// Moves the text to endPos over endDurationY seconds, then hides it and returns it to the
        /// pool.
        /// </summary>
        private IEnumerator MoveBlood(GameObject obj, Vector3 endPos)
        {
            Vector3 startPos = obj.transform.position;
            float time = 0;
            // With endDurationY at 0 or below the loop never runs and the text is hidden at once;
            // Lerp clamps its fraction at 1, so the last frame lands exactly on endPos.
            while (time < endDurationY)
            {
                time += Time.deltaTime;
                obj.transform.position = Vector3.Lerp(startPos, endPos, time / endDurationY);
                yield return null;
            }
            obj.SetActive(false);
            objUsePool.Remove(obj.GetInstanceID());
            objPool.Enqueue(obj);
        }

      
        /// <summary>
        /// Uses bloodPrefab when assigned, otherwise builds a centered TextMeshPro object; either
        /// lives under this manager, so it lasts as long as the pool does.
        /// </summary>
        public GameObject CreateBlood()
        {
            GameObject bloodObj = null;
            if (bloodPrefab != null)
            {
                bloodObj = GameObject.Instantiate(bloodPrefab);
            }
            else
            {
                bloodObj = new GameObject();
                bloodObj.name = "blood";
                var  bloodTxt = bloodObj.AddComponent<TextMeshPro>();
                bloodObj.GetComponent<MeshRenderer>().sortingLayerName = DefineLayerMask.Effect;

                bloodTxt.fontSize = 4;
                bloodTxt.alignment = TextAlignmentOptions.Center;
                bloodTxt.autoSizeTextContainer = true;
            }
            bloodObj.transform.SetParent(transform);

            return bloodObj;
        }


    }
}
