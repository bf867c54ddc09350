// Stand-in for NGUI's drawable side (UIRect with anchors, UIWidget, UIBasicSprite, UISprite,
// UITexture, UILabel, UIGeometry, UIPanel, UIRoot): sizes, colours, texts and clip regions are kept
// as state; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public enum AnchorUpdate { OnEnable, OnUpdate, OnStart }

    [Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }

        public void Set(Transform target, float relative, float absolute)
        {
            this.target = target;
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }
    }

    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);
    public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

    public GameObject cachedGameObject { get { return gameObject; } }
    public Transform cachedTransform { get { return transform; } }
    public bool isAnchored { get { return leftAnchor.target || rightAnchor.target || topAnchor.target || bottomAnchor.target; } }
    public abstract float alpha { get; set; }

    /// <summary>
    /// The body is empty, so anchored edges never move; NGUI recomputes the widget's sides from its
    /// anchor targets here.
    /// </summary>
    public void UpdateAnchors() { }
    public void ResetAndUpdateAnchors() { UpdateAnchors(); }
}

public class UIGeometry
{
    internal UIWidget m_Widget;

    /// <summary>The widget's four corners in its local space (bottom-left, top-left, top-right, bottom-right).</summary>
    public Vector3[] verts
    {
        // NGUI's verts holds the vertices the widget last built for drawing, while here the four
        // corners are worked out on each read from size and pivot: a 100 by 50 widget with a
        // centre pivot gives x from -50 to 50 and y from -25 to 25.
        get
        {
            if (m_Widget == null) return new Vector3[0];
            var o = m_Widget.pivotOffset;
            float x0 = -o.x * m_Widget.width, y0 = -o.y * m_Widget.height, x1 = x0 + m_Widget.width, y1 = y0 + m_Widget.height;
            return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
        }
    }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100, mHeight = 100, mDepth;
    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
    public float aspectRatio = 1f;
    public bool autoResizeBoxCollider;

    public UIGeometry geometry { get { return new UIGeometry { m_Widget = this }; } }
    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }
    public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

    public int width
    {
        get { return mWidth; }
        set
        {
            mWidth = Math.Max(2, value);
            if (keepAspectRatio == AspectRatioSource.BasedOnWidth) mHeight = Math.Max(2, Mathf.RoundToInt(mWidth / aspectRatio));
            if (autoResizeBoxCollider) ResizeCollider();
        }
    }

    public int height
    {
        get { return mHeight; }
        set
        {
            mHeight = Math.Max(2, value);
            if (keepAspectRatio == AspectRatioSource.BasedOnHeight) mWidth = Math.Max(2, Mathf.RoundToInt(mHeight * aspectRatio));
            if (autoResizeBoxCollider) ResizeCollider();
        }
    }

    public void SetDimensions(int w, int h) { width = w; height = h; }
    /// <summary>
    /// This is empty, like MarkAsChanged and SetDirty below. NGUI snaps position and size to whole
    /// pixels here, and the other two flag the widget for a redraw, which this stub never does.
    /// </summary>
    public virtual void MakePixelPerfect() { }
    public virtual void MarkAsChanged() { }
    public void SetDirty() { }

    public void ResizeCollider()
    {
        var box = GetComponent<BoxCollider>();
        if (box != null) box.size = new Vector3(mWidth, mHeight, box.size.z);
    }
}

public abstract class UIBasicSprite : UIWidget
{
    public bool applyGradient;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
}

public class UISprite : UIBasicSprite
{
    [SerializeField] private string mSpriteName;
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
    public bool fixedAspect;
}

public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    [SerializeField] private string mText = "";
    public int fontSize = 16, spacingX, spacingY;
    public FontStyle fontStyle;
    public NGUIText.Alignment alignment;
    public Overflow overflowMethod = Overflow.ShrinkContent;

    /// <summary>Setting it resizes the widget when its overflow lets the text resize it.</summary>
    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? "";
            var size = printedSize;
            if (overflowMethod == Overflow.ResizeFreely) width = Mathf.CeilToInt(size.x);
            if (overflowMethod == Overflow.ResizeFreely || overflowMethod == Overflow.ResizeHeight) height = Mathf.CeilToInt(size.y);
        }
    }

    /// <summary>An estimate: half the font size per character, one font size (plus spacing) per line.</summary>
    public Vector2 printedSize
    {
        get
        {
            if (string.IsNullOrEmpty(mText)) return Vector2.zero;
            var lines = mText.Split('\n');
            int longest = 0;
            foreach (var l in lines) longest = Math.Max(longest, l.Length);
            return new Vector2(longest * (fontSize * 0.5f + spacingX), lines.Length * (fontSize + spacingY));
        }
    }
}

public class UIPanel : UIRect
{
    [SerializeField] private float mAlpha = 1f;
    [SerializeField] private int mDepth;
    /// <summary>Clip centre (x, y) and size (z, w); a zero size means no clipping (the screen).</summary>
    public Vector4 baseClipRegion;
    [SerializeField] private Vector2 mClipOffset;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
    public float width { get { return baseClipRegion.z > 0 ? baseClipRegion.z : Screen.width; } }
    public float height { get { return baseClipRegion.w > 0 ? baseClipRegion.w : Screen.height; } }

    public Vector4 finalClipRegion
    {
        get { return new Vector4(baseClipRegion.x + mClipOffset.x, baseClipRegion.y + mClipOffset.y, width, height); }
    }

    /// <summary>Bottom-left, top-left, top-right, bottom-right of the clip region, in world space.</summary>
    public Vector3[] worldCorners
    {
        get
        {
            var r = finalClipRegion;
            float x0 = r.x - r.z / 2, x1 = r.x + r.z / 2, y0 = r.y - r.w / 2, y1 = r.y + r.w / 2;
            var t = transform;
            return new[] { t.TransformPoint(new Vector3(x0, y0)), t.TransformPoint(new Vector3(x0, y1)),
                t.TransformPoint(new Vector3(x1, y1)), t.TransformPoint(new Vector3(x1, y0)) };
        }
    }
}

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    public int manualHeight = 720;
    /// <summary>
    /// This always returns the manual height, whereas NGUI's root picks the height by its scaling
    /// style and follows the screen for the flexible styles.
    /// </summary>
    public int activeHeight { get { return manualHeight; } }

    protected virtual void OnEnable() { list.Add(this); }
    protected virtual void OnDisable() { list.Remove(this); }
}
