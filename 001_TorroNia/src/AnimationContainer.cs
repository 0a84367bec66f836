/*
 * Maps animation enum values to clip names in a fixed static table and looks them up in both
 * directions. Lookup by key goes through the dictionary, and lookup by name scans its entries.
 * Neither lookup throws: an unknown key gives an empty string, and an unknown name gives
 * EAnimEnum.invalid after logging an error.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// 人物动作容器
    /// </summary>
    public sealed class AnimationContainer
    {
        public static string Invalid = string.Empty;

        private static string _animaName;
        static Dictionary<EAnimEnum, string> _mapHeroAnimation = new Dictionary<EAnimEnum, string>()
        {
            { EAnimEnum.stand1, "stand01"},
            { EAnimEnum.run1, "run01"},
            { EAnimEnum.walk1, "walk01"},
            { EAnimEnum.rest1, "rest01"},
            { EAnimEnum.rest2, "rest02"},
        };

        /// <summary>
        /// 根据animationEnum获取动作名字
        /// </summary>
        /// <param name="animEnum"></param>
        /// <returns></returns>
        public static string GetAnimName(EAnimEnum animEnum)
        {
            // The out target is a shared static field, so every call overwrites it with the latest
            // lookup result.
            if (_mapHeroAnimation.TryGetValue(animEnum, out _animaName))
                return _animaName;

            return "";
        }

        public static EAnimEnum GetAnimEnum(string strName)
        {
            // The scan is linear and returns the first entry whose name matches exactly, so the
            // match is case-sensitive.
            foreach (var item in _mapHeroAnimation)
            {
                if (item.Value == strName)
                    return item.Key;
            }

            PLDebug.LogError("can't get animation for name： " + strName);

            return EAnimEnum.invalid;
        }
    }
}
