using System.Collections.Generic;
using TorroNia;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A text that UIPop shows: a plain pop or a bullet that crosses the screen.
/// </summary>
public class PopText
{
    public string text;
    public bool IsBullet;
}

/// <summary>
/// Pop-text manager: shows each UIPopTextArgs on a UIPopText node under UIMa.UIRoot, and keeps the
/// nodes given back for reuse.
/// </summary>
public static class UIPop
{
    private static Stack<UIPopText> mNodePool = new Stack<UIPopText>();

    public static void Init()
    {
        mNodePool.Clear();
        EventMa.Unregister<UIPopTextArgs>(UIPopTextArgs.EventId, OnPopText);
        EventMa.Register<UIPopTextArgs>(UIPopTextArgs.EventId, OnPopText);
    }

    private static void OnPopText(UIPopTextArgs args)
    {
        UIPopText node = null;
        while (mNodePool.Count > 0 && node == null)
        {
            node = mNodePool.Pop();
        }
        if (node == null)
        {
            GameObject go = new GameObject("PopText");
            go.AddComponent<Text>();
            go.transform.SetParent(UIMa.UIRoot.transform, false);
            node = go.AddComponent<UIPopText>();
        }
        node.gameObject.SetActive(true);
        node.SetInfo(new PopText() { text = args.text, IsBullet = args.isBulletPop });
    }

    public static void ReuseNode(UIPopText node)
    {
        mNodePool.Push(node);
    }
}
