using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// Runs coroutines for plain classes, on one persistent object made on first use, and hands
    /// each queued resource request its asset once it is loaded.
    /// </summary>
    public class CoroutineTool : MonoBehaviour
    {
        private static CoroutineTool mInstance;
        public static CoroutineTool I
        {
            get
            {
                if (mInstance == null)
                {
                    GameObject go = new GameObject("CoroutineTool");
                    DontDestroyOnLoad(go);
                    mInstance = go.AddComponent<CoroutineTool>();
                }
                return mInstance;
            }
        }

        private List<PLResourceRequest> mRequestList = new List<PLResourceRequest>();

        public void AddPLResourceRequest(PLResourceRequest request)
        {
            mRequestList.Add(request);
        }

        void Update()
        {
            for (int i = mRequestList.Count - 1; i >= 0; i--)
            {
                PLResourceRequest prq = mRequestList[i];
                if (!prq.request.isDone) continue;
                mRequestList.RemoveAt(i);
                if (prq.onComplete != null)
                {
                    prq.onComplete(prq.request.asset);
                }
            }
        }
    }
}
