using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
namespace TorroNia
{
    public static class RandomTool
    {
        /// <summary>
        /// 生成一组小于或最大的数
        /// </summary>
        /// <param name="num">数量</param>
        /// <param name="maxValue">大于minvalue</param>
        /// <param name="minValue">小于maxvalue</param>
        /// <returns></returns>
        public static int[] GetRandomNum(int num, int minValue, int maxValue)
        {
            // The seed is the tick count truncated to int. maxValue is exclusive, so values fall
            // in minValue..maxValue-1.
            System.Random ra = new System.Random((int)DateTime.Now.Ticks);

            // GetNum compares candidates against the slots already filled only.
            int[] arrNum = new int[num];
            int tmp = 0;
            for (int i = 0; i <= num - 1; i++)
            {
                tmp = ra.Next(minValue, maxValue);
                arrNum[i] = GetNum(arrNum.Take(i).ToArray(), tmp, minValue, maxValue, ra);
            }
            return arrNum;
        }

        /// <summary>
        /// 递归判断是否生成了重复数
        /// </summary>
        /// <param name="arrNum"></param>
        /// <param name="tmp"></param>
        /// <param name="minValue">大于minvalue</param>
        /// <param name="maxValue">小于maxvalue</param>
        /// <param name="ra"></param>
        /// <returns></returns>
        public static int GetNum(int[] arrNum, int tmp, int minValue, int maxValue, System.Random ra)
        {
            // This scans the whole array each time, so checking all num slots costs about num
            // squared comparisons.
            for (int j = 0; j <= arrNum.Length - 1; j++)
            {
                if (arrNum[j] == tmp)
                {
                    tmp = ra.Next(minValue, maxValue);
                    return GetNum(arrNum, tmp, minValue, maxValue, ra);
                }
            }
            return tmp;
        }

        /// <summary>
        /// max must be at least 2, because Fan draws from 1..max-1.
        /// </summary>
        public static int[] GetRandom(int num, int max)
        {
            int index = new System.Random().Next(0, max);
            int[] intArray = new int[num];
            for (int i = 0; i < num; i++)
            {//进入for循环
                index = Fan(max, intArray);
                intArray[i] = index;//把随机数放进intArray数组中
            }

            return intArray;
        }

        /// <summary>
        /// One generator for every draw: generators made in quick succession may share a time seed
        /// and repeat the same value.
        /// </summary>
        static System.Random mFanRandom = new System.Random();

        /// <summary>
        /// This draws from 1..id-1 and redraws recursively while the value is already in index, so
        /// it needs more than index.Length distinct values available.
        /// </summary>
        public static int Fan(int id, int[] index)
        {
            int cnt = mFanRandom.Next(1, id);
            for (int i = 0; i < index.Length; i++)
            {
                if (cnt == index[i])
                {
                    return (Fan(id, index));
                }
            }
            return (cnt);
        }

        /// <summary>
        /// 随机打乱顺序
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ListT"></param>
        public static List<T> RandomSortList<T>(List<T> ListT)
        {
            // The input list is left untouched and the shuffled copy is returned.
            System.Random random = new System.Random();
            List<T> newList = new List<T>();
            foreach (T item in ListT)
            {
                // Inserting each item at a random position 0..Count (inclusive) gives a random
                // order. For example, the third item can land before, between or after the first
                // two.
                newList.Insert(random.Next(newList.Count + 1), item);
            }

            return newList;
        }
        /// <summary>
        /// ratio为0不命中，1必中，大于1则随机
        /// </summary>
        /// <param name="ratio"></param>
        /// <returns></returns>
        public static bool RangeHit(int ratio)
        {
            System.Random random = new System.Random();
            if (ratio == 0)
                return false;
            if (ratio == 1)
                return true;
            // Draws 1..ratio, so the hit chance is 1/ratio. For example, ratio 5 hits 1 in 5. A
            // negative ratio throws.
            return random.Next(1, ratio + 1) == 1;
        }
    }
}
