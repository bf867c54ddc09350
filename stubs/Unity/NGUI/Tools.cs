// Stand-in for NGUI's helpers (EventDelegate, NGUITools, NGUIMath, NGUIText) and UIWrapContent,
// whose rows are laid out itemSize apart and handed to onInitializeItem with their data index.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] private Callback mCallback;

    public EventDelegate() { }
    public EventDelegate(Callback call) { mCallback = call; }

    public void Execute() { mCallback?.Invoke(); }

    /// <summary>Replaces the list's content with one delegate for the callback.</summary>
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        var del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var del in list.ToArray()) del?.Execute();
    }
}

public static class NGUITools
{
    /// <summary>A copy of the prefab under the parent, at its local origin, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = prefab != null ? Cloning.InstantiateUnder(prefab, parent?.transform) : new GameObject();
        if (prefab == null && parent != null) go.transform.SetParent(parent.transform, false);
        // The callers hide a template, then use what AddChild gives them (PolyMatchView's seats):
        // the child comes out active.
        go.SetActive(true);
        if (parent != null) go.layer = parent.layer;
        var t = go.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        return go;
    }

    public static T AddChild<T>(GameObject parent) where T : Component
    {
        var go = AddChild(parent, null);
        go.name = typeof(T).Name;
        return go.AddComponent<T>();
    }

    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        var c = go.GetComponent<T>();
        return c != null ? c : go.AddComponent<T>();
    }

    /// <summary>A BoxCollider sized to the widget on the object, if any.</summary>
    public static BoxCollider AddWidgetCollider(GameObject go)
    {
        if (go == null) return null;
        var box = go.AddMissingComponent<BoxCollider>();
        var w = go.GetComponent<UIWidget>();
        box.size = w != null ? new Vector3(w.width, w.height, 0) : Vector3.zero;
        return box;
    }

    public static void Destroy(UnityEngine.Object obj)
    {
        if (obj == null) return;
        if (obj is GameObject go) go.transform.SetParent(null);
        UnityEngine.Object.Destroy(obj);
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (var t = go.transform; t != null; t = t.parent)
        {
            var c = t.gameObject.Lookup(typeof(T)) as T;
            if (c != null) return c;
        }
        return null;
    }

    public static bool GetActive(GameObject go) { return go && go.activeInHierarchy; }
    public static void SetActive(GameObject go, bool state) { SetActive(go, state, true); }
    public static void SetActive(GameObject go, bool state, bool compatibilityMode) { if (go) go.SetActive(state); }
    public static void SetDirty(UnityEngine.Object obj, string undoName = "last change") { }
}

public static class NGUIMath
{
    /// <summary>0..1 offsets of the pivot within the widget, from its bottom-left corner.</summary>
    public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        var x = pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom ? 0.5f
            : pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight ? 1f : 0f;
        var y = pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right ? 0.5f
            : pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight ? 1f : 0f;
        return new Vector2(x, y);
    }
}

public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }
}

public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    public int itemSize = 100;
    public bool cullContent = true;
    public int minIndex, maxIndex;
    public OnInitializeItem onInitializeItem;

    protected Transform mTrans;
    protected UIPanel mPanel;
    protected UIScrollView mScroll;
    protected bool mHorizontal;
    protected bool mFirstTime = true;
    protected List<Transform> mChildren = new List<Transform>();

    protected virtual void Start()
    {
        SortAlphabetically();
        mFirstTime = false;
    }

    /// <summary>Rows in name order, placed itemSize apart along the scroll view's direction.</summary>
    public void SortAlphabetically()
    {
        if (!CacheScrollView()) return;
        mChildren.Clear();
        for (int i = 0; i < mTrans.childCount; ++i) mChildren.Add(mTrans.GetChild(i));
        mChildren.Sort(UIGrid.SortByName);
        for (int i = 0; i < mChildren.Count; ++i)
        {
            var t = mChildren[i];
            t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
            UpdateItem(t, i);
        }
        WrapContent();
    }

    protected bool CacheScrollView()
    {
        mTrans = transform;
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        mScroll = mPanel != null ? mPanel.GetComponent<UIScrollView>() : null;
        if (mScroll == null) return false;
        mHorizontal = mScroll.movement == UIScrollView.Movement.Horizontal;
        return true;
    }

    /// <summary>The base lays nothing out again; subclasses move rows that left the panel.</summary>
    public virtual void WrapContent() { }

    /// <summary>Hands the row to onInitializeItem with the data index its position stands for.</summary>
    protected virtual void UpdateItem(Transform item, int index)
    {
        if (onInitializeItem == null) return;
        var pos = item.localPosition;
        int realIndex = mHorizontal ? Mathf.RoundToInt(pos.x / itemSize) : Mathf.RoundToInt(pos.y / itemSize);
        onInitializeItem(item.gameObject, index, realIndex);
    }
}
