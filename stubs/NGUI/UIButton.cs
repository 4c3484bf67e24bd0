// Stand-in for NGUI's UIButton, UIGrid, NGUITools and EventDelegate: buttons run their onClick list on the OnClick message.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    Callback mCallback;

    public EventDelegate(Callback call) { mCallback = call; }

    public void Execute()
    {
        if (mCallback != null) mCallback();
    }

    // Runs over a copy, so a callback may clear or add to the list.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToArray())
            if (d != null) d.Execute();
    }
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    // Follows the collider on the same object (true when there is none).
    public bool isEnabled
    {
        get { Collider c = GetComponent<Collider>(); return c == null || c.enabled; }
        set { Collider c = GetComponent<Collider>(); if (c != null) c.enabled = value; }
    }

    void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine = 0; // 0: all on one line

    // Lays the active children out in order: left to right, then top to bottom.
    public void Reposition()
    {
        int i = 0;
        for (int c = 0; c < transform.childCount; c++)
        {
            Transform t = transform.GetChild(c);
            if (!t.gameObject.activeSelf) continue;
            int col = maxPerLine > 0 ? i % maxPerLine : i;
            int row = maxPerLine > 0 ? i / maxPerLine : 0;
            t.localPosition = new Vector3(col * cellWidth, -row * cellHeight, t.localPosition.z);
            i++;
        }
    }
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }
}
