/*
 * Generic tree node holding a value, a child list and a parent link, where AddChild keeps the two
 * directions in step.
 */
using System.Collections.Generic;

namespace TorroNia
{
    public class TreeStruct<T>
    {
        private T mValue;
        public T Value
        {
            get { return mValue; }
            set { mValue = value; }
        }


        private List<TreeStruct<T>> mChildren = new List<TreeStruct<T>>();
        public List<TreeStruct<T>> Children
        {
            get { return mChildren; }
        }

        private TreeStruct<T> mParent;
        public TreeStruct<T> Parent
        {
            get { return mParent; }
            set { mParent = value; }
        }

        public bool IsChildrenNull()
        {
            return mChildren == null || mChildren.Count == 0;
        }

        public virtual void AddChild(TreeStruct<T> node)
        {
            // Does not remove the node from an earlier parent's Children, so a moved node stays
            // listed there too.
            node.Parent = this;
            mChildren.Add(node);
        }
    }
}
