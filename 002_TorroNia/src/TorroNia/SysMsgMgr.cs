using System.Collections.Generic;

namespace TorroNia
{
    /// <summary>
    /// Red-dot messages: which ESysRedType has new messages for which guid, and the receivers to
    /// tell. A parent type counts as new while one of its children is.
    /// </summary>
    public class SysMsgMgr
    {
        private SysMsgMgr()
        {
        }

        private static readonly Dictionary<ESysRedType, ESysRedType> mParentDic = new Dictionary<ESysRedType, ESysRedType>()
        {
            { ESysRedType.BagForgeLv2, ESysRedType.BagLv1 },
            { ESysRedType.BagStarLv2, ESysRedType.BagLv1 },
            { ESysRedType.BagForgeLv3, ESysRedType.BagForgeLv2 },
            { ESysRedType.BagStarLv3, ESysRedType.BagStarLv2 },
        };

        private List<SysMsgReciever> mRecieverList = new List<SysMsgReciever>();
        private HashSet<KeyValuePair<ESysRedType, string>> mNewSet = new HashSet<KeyValuePair<ESysRedType, string>>();

        public void AddReciever(SysMsgReciever reciever)
        {
            if (!mRecieverList.Contains(reciever)) mRecieverList.Add(reciever);
        }

        public void RemoveReceiver(SysMsgReciever reciever)
        {
            mRecieverList.Remove(reciever);
        }

        /// <summary>
        /// Whether parent stands above leaf, directly or through other types.
        /// </summary>
        public bool IsParent(ESysRedType parent, ESysRedType leaf)
        {
            ESysRedType up;
            while (mParentDic.TryGetValue(leaf, out up))
            {
                if (up == parent) return true;
                leaf = up;
            }
            return false;
        }

        public bool HasNew(ESysRedType type, string guid)
        {
            foreach (var item in mNewSet)
            {
                if (item.Value == guid && (item.Key == type || IsParent(type, item.Key))) return true;
            }
            return false;
        }

        /// <summary>
        /// Records (isMsg) or clears a new message of leaf for guid and tells the receivers.
        /// </summary>
        public void SetMsg(ESysRedType leaf, string guid, bool isMsg)
        {
            var key = new KeyValuePair<ESysRedType, string>(leaf, guid);
            if (isMsg) mNewSet.Add(key);
            else mNewSet.Remove(key);
            foreach (var reciever in mRecieverList.ToArray())
            {
                reciever.Notify(leaf, isMsg);
            }
        }
    }
}
