// Stand-in for NGUI's widgets and their assets (UIRect, UIWidget, UIBasicSprite, UISprite, UILabel,
// UITexture, UIPanel, UIRoot, UIAnchor, UIAtlas, UISpriteData, UIFont). Widgets keep their state;
// nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Common base of widgets and panels: an alpha, and Start forwarded to OnStart.</summary>
public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
    protected virtual void OnStart() { }
    protected void Start() { OnStart(); }
    /// <summary>NGUI's per-frame refresh; called directly to apply changes at once. Nothing to redraw here.</summary>
    public void Update() { }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    protected Color mColor = Color.white;
    protected Pivot mPivot = Pivot.Center;
    protected int mWidth = 100;
    protected int mHeight = 100;
    protected int mDepth = 0;
    UIPanel mPanel;

    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public int width { get { return mWidth; } set { mWidth = value; } }
    public int height { get { return mHeight; } set { mHeight = value; } }
    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
    public Pivot rawPivot { get { return mPivot; } set { mPivot = value; } }

    /// <summary>Where the pivot sits in the widget rectangle, (0,0) bottom-left to (1,1) top-right.</summary>
    public Vector2 pivotOffset
    {
        get
        {
            int p = (int)mPivot;
            return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
        }
    }

    /// <summary>The panel drawing this widget: the nearest UIPanel up the hierarchy.</summary>
    public UIPanel panel
    {
        get { if (mPanel == null) mPanel = GetComponentInParent<UIPanel>(); return mPanel; }
    }

    /// <summary>Finds the panel, adding one to the hierarchy's root when there is none.</summary>
    public UIPanel CreatePanel()
    {
        if (panel == null) mPanel = transform.root.gameObject.AddComponent<UIPanel>();
        return mPanel;
    }

    public virtual void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
    }

    public virtual void Invalidate(bool includeChildren) { }
}

public class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

    protected Type mType = Type.Simple;
    protected float mFillAmount = 1f;

    public Type type { get { return mType; } set { mType = value; } }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
    UIAtlas mAtlas;
    string mSpriteName;
    /// <summary>Name of the atlas resource, filled in by the layout loader.</summary>
    public string UIAtlasName;

    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }

    public UISpriteData GetAtlasSprite()
    {
        return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
    }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        UISpriteData sp = GetAtlasSprite();
        if (sp != null && (mType == Type.Simple || mType == Type.Filled))
        {
            mWidth = sp.width;
            mHeight = sp.height;
        }
    }
}

public class UILabel : UIWidget
{
    string mText = "";
    Font mTrueTypeFont;
    UIFont mFont;
    /// <summary>Name of the font resource, filled in by the layout loader.</summary>
    public string UIFontName;
    public bool applyGradient;

    public string text { get { return mText; } set { mText = value ?? ""; } }
    public Font trueTypeFont { get { return mTrueTypeFont; } set { mTrueTypeFont = value; } }
    public UIFont bitmapFont { get { return mFont; } set { mFont = value; } }
}

public class UITexture : UIBasicSprite
{
    Texture mTexture;
    Shader mShader;

    public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
    public Shader shader { get { return mShader; } set { mShader = value; } }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (mTexture != null && mType == Type.Simple)
        {
            mWidth = mTexture.width;
            mHeight = mTexture.height;
        }
    }
}

public class UIPanel : UIRect
{
    float mAlpha = 1f;
    int mDepth = 0;
    Vector2 mClipOffset = Vector2.zero;
    Vector4 mClipRange = Vector4.zero;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
    /// <summary>Clip rectangle in the panel's space: centre (x, y), size (z, w). A zero size means no clipping.</summary>
    public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }

    /// <summary>Whether a world point falls inside the clip rectangle (always true when not clipping).</summary>
    public bool IsVisible(Vector3 worldPos)
    {
        if (mClipRange.z <= 0f || mClipRange.w <= 0f) return true;
        Vector3 p = transform.InverseTransformPoint(worldPos);
        float cx = mClipRange.x + mClipOffset.x, cy = mClipRange.y + mClipOffset.y;
        return Mathf.Abs(p.x - cx) <= mClipRange.z * 0.5f && Mathf.Abs(p.y - cy) <= mClipRange.w * 0.5f;
    }

    public void Refresh() { }
}

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    public int manualHeight = 720;
    public int activeHeight { get { return manualHeight; } }
    public float pixelSizeAdjustment { get { return Screen.height > 0 ? (float)activeHeight / Screen.height : 1f; } }

    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }
}

/// <summary>Keeps this object on one side of the container's widget rectangle.</summary>
public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

    public GameObject container;
    public Side side = Side.Center;
    public bool runOnlyOnce = true;
    public Vector2 pixelOffset = Vector2.zero;

    void Update()
    {
        UIWidget w = container != null ? container.GetComponent<UIWidget>() : null;
        if (w == null) return;
        float sx = (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft) ? 0f
            : (side == Side.TopRight || side == Side.Right || side == Side.BottomRight) ? 1f : 0.5f;
        float sy = (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight) ? 0f
            : (side == Side.TopLeft || side == Side.Top || side == Side.TopRight) ? 1f : 0.5f;
        Vector2 po = w.pivotOffset;
        Vector3 local = new Vector3((sx - po.x) * w.width + pixelOffset.x, (sy - po.y) * w.height + pixelOffset.y, 0f);
        Vector3 world = container.transform.TransformPoint(local);
        world.z = transform.position.z;
        transform.position = world;
        if (runOnlyOnce) enabled = false;
    }
}

public class UISpriteData
{
    public string name = "Sprite";
    public int x, y, width, height;
}

public class UIAtlas : MonoBehaviour
{
    public Material spriteMaterial;
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        foreach (UISpriteData s in spriteList) if (s.name == name) return s;
        return null;
    }
}

public class UIFont : MonoBehaviour
{
}
