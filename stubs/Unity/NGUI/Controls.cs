// Stand-in for NGUI's interactive side (UIInput, UIToggle, UIProgressBar, UISlider, UIPopupList,
// UIButton, UIEventTrigger, UIScrollView, UIDragScrollView, SpringPanel, UIKeyNavigation, UIStretch,
// UICamera, UIGrid): values are kept and, as in NGUI, setting one runs its onChange list with the
// control's static current set for the duration.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Setters store a changed value and run the control's delegates with its static current set, then
/// restore the earlier current in finally even if a handler throws. UIScrollView remembers its
/// position before its first move, so ResetPosition can return there.
/// </summary>
public class UIWidgetContainer : MonoBehaviour { }
public class UIButtonColor : UIWidgetContainer { }
public class UIButton : UIButtonColor { }
public class UIStretch : MonoBehaviour { }

public class UIInput : MonoBehaviour
{
    public static UIInput current;

    public UILabel label;
    public UITexture caret;
    public int characterLimit;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] private string mValue = "";

    /// <summary>A new value (cut to characterLimit) goes to the label and runs onChange.</summary>
    public string value
    {
        get { return mValue; }
        set
        {
            value = value ?? "";
            if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
            if (mValue == value) return;
            mValue = value;
            if (label != null) label.text = value;
            var previous = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = previous; }
        }
    }
}

public class UIToggle : UIWidgetContainer
{
    public static UIToggle current;

    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] private bool mValue;

    public bool value
    {
        get { return mValue; }
        set
        {
            if (mValue == value) return;
            mValue = value;
            var previous = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = previous; }
        }
    }
}

public class UIProgressBar : UIWidgetContainer
{
    public static UIProgressBar current;

    public UIWidget foregroundWidget, backgroundWidget;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] private float mValue = 1f;

    public float value { get { return mValue; } set { Set(value); } }

    /// <summary>Clamped to 0..1; onChange runs when the value changed and notify is set.</summary>
    public void Set(float val, bool notify = true)
    {
        val = Mathf.Clamp01(val);
        if (mValue == val) return;
        mValue = val;
        if (!notify) return;
        var previous = current;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = previous; }
    }
}

public class UISlider : UIProgressBar { }

public class UIPopupList : UIWidgetContainer
{
    public static UIPopupList current;

    public int fontSize = 16;
    public Vector2 padding = new Vector2(4f, 4f);
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] private string mSelectedItem;

    public string value
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem == value) return;
            mSelectedItem = value;
            var previous = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = previous; }
        }
    }
}

/// <summary>Runs onClick when it gets NGUI's OnClick message (the host sends it for a click).</summary>
public class UIEventTrigger : MonoBehaviour
{
    public static UIEventTrigger current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    protected void OnClick()
    {
        var previous = current;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = previous; }
    }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

    public Movement movement = Movement.Horizontal;
    public bool restrictWithinPanel = true;
    private bool m_HasStart;
    private Vector3 m_StartPosition;
    private Vector2 m_StartClip;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }
    /// <summary>
    /// Always false in this stub, unlike NGUI, where it is true while the content is being dragged.
    /// </summary>
    public bool isDragging { get { return false; } }

    /// <summary>Moves the content: the transform one way and the panel's clip offset the other.</summary>
    public void MoveRelative(Vector3 relative)
    {
        Remember();
        transform.localPosition += relative;
        var p = panel;
        if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
    }

    /// <summary>Back to where the content was before the first move.</summary>
    public void ResetPosition()
    {
        if (!m_HasStart) return;
        transform.localPosition = m_StartPosition;
        var p = panel;
        if (p != null) p.clipOffset = m_StartClip;
    }

    /// <summary>
    /// These do nothing in this stub; NGUI recomputes the content bounds and updates the position
    /// and scroll bars from them.
    /// </summary>
    public void InvalidateBounds() { }
    public void UpdatePosition() { }
    public void UpdateScrollbars(bool recalculateBounds) { }

    private void Remember()
    {
        if (m_HasStart) return;
        m_HasStart = true;
        m_StartPosition = transform.localPosition;
        var p = panel;
        if (p != null) m_StartClip = p.clipOffset;
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UIKeyNavigation : MonoBehaviour
{
    public GameObject onLeft, onRight;
}

/// <summary>Moves the panel's content to the target position at once.</summary>
public class SpringPanel : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10f;

    /// <summary>
    /// Unlike NGUI, which springs the content toward pos over later frames at the given strength,
    /// this stub moves it there at once and only stores strength.
    /// </summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        var sp = go.GetComponent<SpringPanel>() ?? go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        var scroll = go.GetComponent<UIScrollView>();
        if (scroll != null) scroll.MoveRelative(pos - go.transform.localPosition);
        else go.transform.localPosition = pos;
        return sp;
    }
}

public class UICamera : MonoBehaviour
{
    public delegate void OnScreenResize();

    public static OnScreenResize onScreenResize;
    public static GameObject selectedObject;

    /// <summary>Nothing is ever held down: no pointer here.</summary>
    public static bool IsPressed(GameObject go) { return false; }
}

public class UIGrid : UIWidgetContainer
{
    public static int SortByName(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); }
    public static int SortHorizontal(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }
    public static int SortVertical(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }
}
