/*
 * Shows or hides a red-dot Image depending on whether SysMsgMgr reports anything new for any
 * configured type under this object's guid. It registers with the manager in Awake and unregisters
 * in OnDestroy, so the manager can push Notify calls to it. Only the first OnEnable after Awake
 * runs a full Refresh; later enables keep the current state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TorroNia
{
    public class SysMsgReciever : MonoBehaviour
    {
        [SerializeField]
        private List<ESysRedType> mListType = new List<ESysRedType>();
        [SerializeField]
        private string mGuid = string.Empty;

        public Image mRedImg;
        private bool mInit;

        public List<ESysRedType> ListType
        {
            get { return mListType; }
        }

        public void Awake()
        {
            if (null == mRedImg)
            {
                // Falls back to an Image on this GameObject when none was assigned in the
                // inspector.
                mRedImg = GetComponent<Image>();
            }
            // The image's GameObject is kept active, and visibility is driven through
            // Image.enabled in Notify(bool).
            mRedImg.gameObject.SetActive(true);

            Singleton<SysMsgMgr>.I.AddReciever(this);
            // Reset so that the first OnEnable after Awake performs the initial Refresh.
            mInit = false;
        }

        public void OnEnable()
        {
            // Later enables skip this and rely on pushed notifications to keep the dot current.
            if (mInit) { return; }
            Refresh();
            mInit = true;
        }

        public void OnDestroy()
        {
            Singleton<SysMsgMgr>.I.RemoveReceiver(this);
            mInit = false;
        }

        /// <summary>
        /// The dot shows if any listed type has news, stopping at the first hit; an empty list
        /// hides it.
        /// </summary>
        public void Refresh()
        {
            bool msg = false;
            foreach (var type in mListType)
            {
                if (Singleton<SysMsgMgr>.I.HasNew(type, mGuid))
                {
                    msg = true;
                    break;
                }
            }
            Notify(msg);
        }

        /// <summary>
        /// Checks only the given type, even one not in mListType, and overwrites whatever an
        /// earlier refresh showed.
        /// </summary>
        public void Refresh(ESysRedType type)
        {
            bool msg = Singleton<SysMsgMgr>.I.HasNew(type, mGuid);
            Notify(msg);
        }

        public bool IsContain(ESysRedType type)
        {
            return mListType.Contains(type);
        }

        /// <summary>
        /// Reacts only when leaf is a listed type or a descendant of one per SysMsgMgr.IsParent,
        /// then recomputes from all listed types.
        /// </summary>
        public void Notify(ESysRedType leaf, bool isMsg)
        {
            bool canShow = false;
            for (int i = 0; i < mListType.Count; i++)
            {
                if (mListType[i] == leaf || Singleton<SysMsgMgr>.I.IsParent(mListType[i], leaf))
                {
                    canShow = true;
                    break;
                }
            }
            if (!canShow) { return; }
            Refresh();
        }

        public void Notify(bool isMsg)
        {
            // Returns early only when both the active state and enabled already match isMsg. For
            // example, an active image with enabled true and isMsg false becomes disabled.
            if (mRedImg.gameObject.activeInHierarchy == isMsg && mRedImg.enabled == isMsg) { return; }
            mRedImg.enabled = isMsg;
        }
    }
}
