// Stand-in for NGUI's interactive controls: UIButton, UIButtonMessage, UIToggle, UIProgressBar,
// UISlider, UIScrollBar, UIInput, UIPopupList, UIScrollView, UIDragScrollView, UIGrid and
// UICenterOnChild. They react to the OnClick/OnPress messages the host sends and keep their state.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public static UIButton current;

    public GameObject tweenTarget;
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = Color.grey;
    public string pressedSprite;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    bool mInit, mIsEnabled = true;
    Color mDefaultColor = Color.white;
    string mNormalSprite;
    UIWidget mWidget;
    UISprite mSprite;

    /// <summary>Takes the target's current color and sprite as the normal ones, on first use.</summary>
    void Init()
    {
        if (mInit) return;
        mInit = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        mWidget = tweenTarget.GetComponent<UIWidget>();
        mSprite = tweenTarget.GetComponent<UISprite>();
        if (mWidget != null) mDefaultColor = mWidget.color;
        if (mSprite != null && mNormalSprite == null) mNormalSprite = mSprite.spriteName;
    }

    /// <summary>The normal color; setting it recolors the target when the button is enabled.</summary>
    public Color defaultColor
    {
        get { Init(); return mDefaultColor; }
        set { Init(); mDefaultColor = value; if (mWidget != null && isEnabled) mWidget.color = value; }
    }

    /// <summary>The sprite shown when not pressed; setting it updates the target sprite at once.</summary>
    public string normalSprite
    {
        get { Init(); return mNormalSprite; }
        set { Init(); mNormalSprite = value; if (mSprite != null && !string.IsNullOrEmpty(value)) mSprite.spriteName = value; }
    }

    /// <summary>Follows the collider's enabled flag when there is a collider; shows disabledColor when off.</summary>
    public bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider col = GetComponent<Collider>();
            return col != null ? col.enabled : mIsEnabled;
        }
        set
        {
            Init();
            mIsEnabled = value;
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
            if (mWidget != null) mWidget.color = value ? mDefaultColor : disabledColor;
        }
    }

    void OnHover(bool isOver)
    {
        if (!isEnabled) return;
        Init();
        if (mWidget != null) mWidget.color = isOver ? hover : mDefaultColor;
    }

    void OnPress(bool isPressed)
    {
        if (!isEnabled) return;
        Init();
        if (mWidget != null) mWidget.color = isPressed ? pressed : mDefaultColor;
        if (mSprite != null)
        {
            if (isPressed && !string.IsNullOrEmpty(pressedSprite)) mSprite.spriteName = pressedSprite;
            else if (!isPressed && !string.IsNullOrEmpty(mNormalSprite)) mSprite.spriteName = mNormalSprite;
        }
    }

    void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}

/// <summary>On click sends functionName to the target (this object by default) and raises lSend.</summary>
public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;
    public event Action lSend;

    void OnClick()
    {
        if (!enabled) return;
        if (!string.IsNullOrEmpty(functionName))
            (target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        if (lSend != null) lSend();
    }
}

public class UIToggle : MonoBehaviour
{
    public static List<UIToggle> list = new List<UIToggle>();
    public static UIToggle current;

    /// <summary>Toggles of the same non-zero group are exclusive.</summary>
    public int group = 0;
    public UIWidget activeSprite;
    public bool startsActive;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mIsActive, mStarted, mSet;

    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }

    /// <summary>Applies startsActive (running onChange) unless a value was set before.</summary>
    void Start()
    {
        if (mStarted) return;
        mStarted = true;
        if (mSet) return;
        mIsActive = !startsActive;
        Set(startsActive);
    }

    /// <summary>A change runs onChange with current set; in a group, turning one on turns the others off.</summary>
    public bool value
    {
        get { return mStarted || mSet ? mIsActive : startsActive; }
        set
        {
            if (!mStarted && !mSet) mIsActive = startsActive;
            mSet = true;
            if (group == 0 || value || optionCanBeNone) Set(value);
        }
    }

    void OnClick() { if (enabled) value = !value; }

    void Set(bool state)
    {
        if (mIsActive == state) return;
        if (state && group != 0)
            foreach (UIToggle t in list.ToArray())
                if (t != this && t.group == group && t.mIsActive) t.Set(false);
        mIsActive = state;
        if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
        UIToggle before = current;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = before; }
    }
}

public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    protected float mValue = 1f;

    /// <summary>Clamped to 0..1; a change runs onChange with current set.</summary>
    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v) return;
            mValue = v;
            if (current != null) return;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
    }
}

public class UISlider : UIProgressBar
{
    /// <summary>
    /// Animates the value from 'from' to 'to' over expTime, after a delay. A target above 1 runs
    /// through full bars: each whole bar passed shows full and pauses levelTime.
    /// </summary>
    public void SmoothUp(float from, float to, float expTime, float levelTime, float delay = 0f)
    {
        StopAllCoroutines();
        StartCoroutine(Smooth(from, to, expTime, levelTime, Mathf.Max(0, Mathf.CeilToInt(to) - 1), 0, null, null, delay));
    }

    /// <summary>
    /// As above for a gain from fromLevel to toLevel (to is the fill within toLevel): each level
    /// passed fills the bar, writes the new level into levelLabel and calls onLevelUp.
    /// </summary>
    public void SmoothUp(float from, float to, float expTime, float levelTime, int fromLevel, int toLevel,
        UILabel levelLabel, EventDelegate.Callback onLevelUp, float delay = 0f)
    {
        int levels = Mathf.Max(0, toLevel - fromLevel);
        StopAllCoroutines();
        StartCoroutine(Smooth(from, to + levels, expTime, levelTime, levels, fromLevel, levelLabel, onLevelUp, delay));
    }

    IEnumerator Smooth(float from, float to, float expTime, float levelTime, int levels, int level, UILabel label,
        EventDelegate.Callback onLevelUp, float delay)
    {
        value = from;
        for (float t = 0f; t < delay; t += Time.deltaTime) yield return null;
        float pos = from;
        float speed = expTime > 0f ? Mathf.Abs(to - from) / expTime : 0f;
        int crossed = 0;
        while (pos != to)
        {
            yield return null;
            float next = speed > 0f ? Mathf.MoveTowards(pos, to, speed * Time.deltaTime) : to;
            if (crossed < levels && next >= crossed + 1f)
            {
                pos = crossed + 1f;
                ++crossed;
                value = 1f;
                ++level;
                if (label != null) label.text = level.ToString();
                if (onLevelUp != null) onLevelUp();
                for (float t = 0f; t < levelTime; t += Time.deltaTime) yield return null;
            }
            else pos = next;
            value = pos - crossed;
        }
    }
}

public class UIScrollBar : UISlider
{
}

public class UIInput : MonoBehaviour
{
    public static UIInput current;
    public UILabel label;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    string mValue = "";

    /// <summary>The typed text, mirrored into the label; a change runs onChange.</summary>
    public string value
    {
        get { return mValue; }
        set
        {
            value = value ?? "";
            if (mValue == value) return;
            mValue = value;
            if (label != null) label.text = value;
            Fire(onChange);
        }
    }

    public void Submit() { Fire(onSubmit); }

    void Fire(List<EventDelegate> list)
    {
        UIInput before = current;
        current = this;
        try { EventDelegate.Execute(list); }
        finally { current = before; }
    }
}

public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;
    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public UIAtlas atlas;
    public UIFont bitmapFont;
    /// <summary>Names of the font and atlas resources, filled in by the layout loader.</summary>
    public string UIFontName;
    public string UIAtlasName;
    string mSelected;

    public string value
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value) return;
            mSelected = value;
            if (value == null) return;
            UIPopupList before = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = before; }
        }
    }
}

/// <summary>
/// Moves its content (this transform) against the panel's clip offset. Items made with
/// InstanceObject are pooled: ReleaseObject hides one for reuse.
/// </summary>
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

    /// <summary>Content pixels moved per unit of Scroll delta.</summary>
    const float ScrollStep = 100f;

    public Movement movement = Movement.Horizontal;
    public bool disableDragIfFits;
    public float scrollWheelFactor = 0.25f;
    public UIProgressBar horizontalScrollBar;
    public UIProgressBar verticalScrollBar;
    /// <summary>The object InstanceObject copies when the pool is empty.</summary>
    public GameObject itemTemplate;

    readonly List<GameObject> mItems = new List<GameObject>();
    readonly Stack<GameObject> mPool = new Stack<GameObject>();
    Vector3 mStartPos;
    Vector2 mStartClip;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    void Awake()
    {
        mStartPos = transform.localPosition;
        if (panel != null) mStartClip = panel.clipOffset;
    }

    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel p = panel;
        if (p != null) p.clipOffset = p.clipOffset - new Vector2(relative.x, relative.y);
    }

    /// <summary>Scrolls as the mouse wheel does: a positive delta moves to later content.</summary>
    public void Scroll(float delta)
    {
        if (!enabled || !gameObject.activeInHierarchy || scrollWheelFactor == 0f) return;
        float d = delta * scrollWheelFactor * ScrollStep;
        MoveRelative(movement == Movement.Vertical ? new Vector3(0f, d, 0f) : new Vector3(-d, 0f, 0f));
    }

    /// <summary>Moves back to where the content started.</summary>
    public void ResetPosition()
    {
        transform.localPosition = mStartPos;
        if (panel != null) panel.clipOffset = mStartClip;
        UpdateScrollbars(true);
    }

    public void UpdatePosition() { UpdateScrollbars(true); }

    /// <summary>Sets the scroll bars from where the clip view sits within the content's widgets.</summary>
    public void UpdateScrollbars(bool recalculateBounds)
    {
        UIPanel p = panel;
        if (p == null || (horizontalScrollBar == null && verticalScrollBar == null)) return;
        bool any = false;
        Vector2 min = Vector2.zero, max = Vector2.zero;
        foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
        {
            Vector2 po = w.pivotOffset;
            for (int c = 0; c < 4; ++c)
            {
                Vector3 local = new Vector3(((c & 1) - po.x) * w.width, ((c >> 1) - po.y) * w.height, 0f);
                Vector3 q = transform.InverseTransformPoint(w.transform.TransformPoint(local));
                if (!any) { min = max = q; any = true; }
                min = new Vector2(Mathf.Min(min.x, q.x), Mathf.Min(min.y, q.y));
                max = new Vector2(Mathf.Max(max.x, q.x), Mathf.Max(max.y, q.y));
            }
        }
        if (!any) return;
        Vector4 clip = p.baseClipRegion;
        Vector2 c0 = new Vector2(clip.x + p.clipOffset.x, clip.y + p.clipOffset.y);
        if (horizontalScrollBar != null)
        {
            float extra = (max.x - min.x) - clip.z;
            horizontalScrollBar.value = extra > 0f ? (c0.x - clip.z * 0.5f - min.x) / extra : 0f;
        }
        if (verticalScrollBar != null)
        {
            float extra = (max.y - min.y) - clip.w;
            verticalScrollBar.value = extra > 0f ? (max.y - (c0.y + clip.w * 0.5f)) / extra : 0f;
        }
    }

    /// <summary>Returns an item: a pooled one made active again, or a new copy of itemTemplate.</summary>
    public UnityEngine.Object InstanceObject(IntPtr L)
    {
        GameObject go;
        if (mPool.Count > 0)
        {
            go = mPool.Pop();
            go.SetActive(true);
        }
        else
        {
            go = itemTemplate != null ? (GameObject)UnityEngine.Object.Instantiate(itemTemplate) : new GameObject("item");
            go.transform.parent = itemTemplate != null && itemTemplate.transform.parent != null ? itemTemplate.transform.parent : transform;
            go.SetActive(true);
        }
        mItems.Add(go);
        return go;
    }

    public void ReleaseObject(GameObject go)
    {
        if (go == null || !mItems.Remove(go)) return;
        go.SetActive(false);
        mPool.Push(go);
    }

    public void ReleaseAllObject()
    {
        foreach (GameObject go in mItems.ToArray()) ReleaseObject(go);
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

/// <summary>Lays out its children in cells, row by row (Horizontal) or column by column (Vertical).</summary>
public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical }
    public delegate void OnReposition();

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public bool sorted;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public OnReposition onReposition;
    bool mReposition;

    public bool repositionNow { set { if (value) mReposition = true; } }

    void Start() { Reposition(); }
    void Update() { if (mReposition) Reposition(); }

    /// <summary>The children in layout order: active ones only when hideInactive, sorted if asked.</summary>
    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        if (sorted || sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        return list;
    }

    public Transform GetChild(int index)
    {
        List<Transform> list = GetChildList();
        return index >= 0 && index < list.Count ? list[index] : null;
    }

    public void Reposition()
    {
        mReposition = false;
        int x = 0, y = 0;
        foreach (Transform t in GetChildList())
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
        if (onReposition != null) onReposition();
    }
}

/// <summary>Moves the scroll view above it so that the chosen child sits at the clip centre.</summary>
public class UICenterOnChild : MonoBehaviour
{
    public GameObject centeredObject;

    public void CenterOn(Transform target)
    {
        if (target == null) return;
        centeredObject = target.gameObject;
        UIScrollView sv = GetComponentInParent<UIScrollView>();
        UIPanel p = sv != null ? sv.panel : null;
        if (p == null) return;
        Vector3 local = sv.transform.InverseTransformPoint(target.position);
        Vector4 clip = p.baseClipRegion;
        Vector3 offset = new Vector3(local.x - (clip.x + p.clipOffset.x), local.y - (clip.y + p.clipOffset.y), 0f);
        if (sv.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
        else if (sv.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
        sv.MoveRelative(-offset);
    }
}
