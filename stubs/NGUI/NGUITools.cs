// Stand-in for NGUI's NGUITools helpers that the game calls: creating children and sprites,
// widget depth, activation and fitting a box collider to a widget.
using UnityEngine;

public static class NGUITools
{
    /// <summary>A new empty object under parent, at its origin, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        if (parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>A child "Sprite" object with a UISprite on top of the parent's other widgets.</summary>
    public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
    {
        int depth = CalculateNextDepth(go);
        GameObject child = AddChild(go);
        child.name = "Sprite";
        UISprite sprite = child.AddComponent<UISprite>();
        sprite.depth = depth;
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
        return sprite;
    }

    /// <summary>One more than the highest widget depth in go and below it (0 when there is none).</summary>
    public static int CalculateNextDepth(GameObject go)
    {
        int depth = -1;
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) depth = Mathf.Max(depth, w.depth);
        return depth + 1;
    }

    public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }

    /// <summary>Sizes the box to the rectangle of the widget on the same object.</summary>
    public static void UpdateWidgetCollider(BoxCollider box, bool considerInactive)
    {
        if (box == null) return;
        UIWidget w = box.GetComponent<UIWidget>();
        if (w == null) return;
        Vector2 po = w.pivotOffset;
        box.center = new Vector3((0.5f - po.x) * w.width, (0.5f - po.y) * w.height, 0f);
        box.size = new Vector3(w.width, w.height, 0f);
    }
}
