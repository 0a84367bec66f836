/*
 * Keeps filters by integer id and returns the items that pass every filter named in a condition
 * map, each filter given its own argument. Filters are registered with AddFilter after Init clears
 * them.
 */
using System.Collections;
using System.Collections.Generic;

namespace TorroNia
{
    public class SearchCollection<T>
    {
        private Dictionary<int, ItemFun<T>> mExpressionDic = new Dictionary<int, ItemFun<T>>();

        public void Init()
        {
            mExpressionDic.Clear();
        }
       
        public void AddFilter(int id, ItemFun<T> fun)
        {
            mExpressionDic.Add(id, fun);
        }

        public List<T> Get(Dictionary<int, object> condition, IEnumerable<T> itemCollection)
        {
            List<T> tempList = new List<T>();
            bool isAllSuit = false;
            foreach (var item in itemCollection)
            {
                isAllSuit = true;
                foreach (var con in condition)
                {

                    // An id with no registered filter throws KeyNotFoundException; an empty
                    // condition map lets every item through, and item order is preserved.
                    if (!mExpressionDic[con.Key].IsSuit(item, con.Value))
                    {
                        isAllSuit = false;
                        break;
                    }
                }
              
                if (isAllSuit)
                {
                    tempList.Add(item);
                }
            }
            return tempList;
        }

    }
}
