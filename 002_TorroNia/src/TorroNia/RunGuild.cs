/*
 * Plain data record grouping panel and clip names, step numbers, a target transform and a
 * GuideItem.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TorroNia
{
    public class RunGuild
    {
        public string panelName;
        public string clipName;
        public int majorStep;
        public int index;
        public Transform target;
        public GuideItem def;
    }
}
