/*
 * Builds a nine-part frame from separate NGUI sprites in one atlas: a stretched center, four edges
 * sized to fill the space between the corners, and four corners at their native size.
 * CreateAssemblyView reads the nine sprite names and the target widget's width and height. It adds
 * each piece as a child sprite and gives each a UIAnchor tied to the target's matching side or
 * corner, so it stays in place. It ends by adding a UIWidget to the same object with the target's
 * width, height and depth.
 */
using UnityEngine;

public class AssemblyView : UIWidget
{
    /// <summary>
    /// Atlas in which all nine sprite names are looked up; every piece is also created from it.
    /// </summary>
    public UIAtlas mAtlas;
    /// <summary>
    /// The nine sprite names are serialized but hidden from the default inspector, so they keep
    /// their values without being shown there.
    /// </summary>
    [HideInInspector]
    [SerializeField] string mTopLeftName;
    [HideInInspector]
    [SerializeField]
    private string mTopName;
    [HideInInspector]
    [SerializeField]
    private string mTopRightName;
    [HideInInspector]
    [SerializeField]
    private string mLeftName;
    [HideInInspector]
    [SerializeField]
    private string mRightName;
    [HideInInspector]
    [SerializeField]
    private string mBottomLeftName;
    [HideInInspector]
    [SerializeField]
    private string mBottomName;
    [HideInInspector]
    [SerializeField]
    private string mBottomRightName;
    [HideInInspector]
    [SerializeField]
    private string mCenterName;


    public static void CreateAssemblyView(AssemblyView obj)
    {
        // A null target does nothing.
        if (obj != null)
        {
            int depth = NGUITools.CalculateNextDepth(obj.gameObject);
            
            int width = obj.width;
            int height = obj.height;
            int widthCnt = 0;
            int heightCnt = 0;
            int edgeWidthCnt = 0;
            int edgeHeightCnt = 0;

            // Sprite data supplies the edge and corner sizes. The arithmetic below reads it
            // without checks, so mAtlas and every named sprite must exist.
            UISpriteData topleftData = obj.mAtlas != null ? obj.mAtlas.GetSprite(obj.mTopLeftName) : null;
            UISpriteData toplightData = obj.mAtlas != null ? obj.mAtlas.GetSprite(obj.mTopRightName) : null;
            UISpriteData bottomleftData = obj.mAtlas != null ? obj.mAtlas.GetSprite(obj.mBottomLeftName) : null;
            UISpriteData bottomrightData = obj.mAtlas != null ? obj.mAtlas.GetSprite(obj.mBottomRightName) : null;

            UISpriteData topData = obj.mAtlas != null ? obj.mAtlas.GetSprite(obj.mTopName) : null;
            UISpriteData bottomData = obj.mAtlas != null ? obj.mAtlas.GetSprite(obj.mBottomName) : null;
            UISpriteData leftData = obj.mAtlas != null ? obj.mAtlas.GetSprite(obj.mLeftName) : null;
            UISpriteData rightData = obj.mAtlas != null ? obj.mAtlas.GetSprite(obj.mRightName) : null;
            // 计算中间图片的widht和height

            edgeWidthCnt = width - topleftData.width - toplightData.width;
            // The center width is the total minus the left and right edge widths, while
            // edgeWidthCnt above subtracts the top corner widths. Example: width 300, top corners
            // 20 each and side edges 16 each give edges 260 wide and a center 268 wide.
            widthCnt = width - leftData.width - rightData.width;
            heightCnt = height - topData.height - bottomData.height;

            // The side edges and the center all take the height left after the top and bottom edge
            // heights. For example, height 200 with 24-pixel top and bottom edges leaves 152.
            edgeHeightCnt = height - topData.height - bottomData.height;

            UISpriteData cornerData = obj.mAtlas != null ? obj.mAtlas.GetSprite(obj.mTopLeftName) : null;
            // The center sprite is anchored to the target's center, so its size alone sets the
            // frame's inner area.
            UISprite cen = NGUITools.AddSprite(obj.gameObject, obj.mAtlas, obj.mCenterName);
            cen.rawPivot = UIWidget.Pivot.Center;
            cen.width = widthCnt;
            cen.height = heightCnt;
            cen.gameObject.name = "Center";
            UIAnchor cenAnchor = cen.gameObject.AddComponent<UIAnchor>();
            cenAnchor.container = obj.gameObject;
            cenAnchor.side = UIAnchor.Side.Center;



            // Top
            UISpriteData topData1 = obj.mAtlas != null ? obj.mAtlas.GetSprite(obj.mTopName) : null;
            // The top edge keeps its native height and stretches across the space between the
            // corners. The Top anchor holds it to the target's top side.
            UISprite top = NGUITools.AddSprite(obj.gameObject, obj.mAtlas, obj.mTopName);
            top.rawPivot = UIWidget.Pivot.Top;
            top.width = edgeWidthCnt;
            top.height = topData1.height;
            top.gameObject.name = "Top";
            UIAnchor topAnchor = top.gameObject.AddComponent<UIAnchor>();
            topAnchor.container = obj.gameObject;
            topAnchor.side = UIAnchor.Side.Top;

            // Left
            UISpriteData leftData1 = obj.mAtlas != null ? obj.mAtlas.GetSprite(obj.mLeftName) : null;
            // The left and right edges keep their native width and stretch over the height found
            // above.
            UISprite left = NGUITools.AddSprite(obj.gameObject, obj.mAtlas, obj.mLeftName);
            left.rawPivot = UIWidget.Pivot.Left;
            left.width = leftData1.width;
            left.height = edgeHeightCnt;
            left.gameObject.name = "Left";
            UIAnchor leftAnchor = left.gameObject.AddComponent<UIAnchor>();
            leftAnchor.container = obj.gameObject;
            leftAnchor.side = UIAnchor.Side.Left;

             //Right
            UISpriteData rightData1 = obj.mAtlas != null ? obj.mAtlas.GetSprite(obj.mRightName) : null;
            UISprite right = NGUITools.AddSprite(obj.gameObject, obj.mAtlas, obj.mRightName);
            right.rawPivot = UIWidget.Pivot.Right;
            right.width = rightData1.width;
            right.height = edgeHeightCnt;
            right.gameObject.name = "Right";
            UIAnchor rightAnchor = right.gameObject.AddComponent<UIAnchor>();
            rightAnchor.container = obj.gameObject;
            rightAnchor.side = UIAnchor.Side.Right;

            // Bottom
            UISpriteData bottomData1 = obj.mAtlas != null ? obj.mAtlas.GetSprite(obj.mBottomName) : null;
            // The bottom edge mirrors the top one: the same stretched width, its own native
            // height, and an anchor to the bottom side.
            UISprite rightbottom = NGUITools.AddSprite(obj.gameObject, obj.mAtlas, obj.mBottomName);
            rightbottom.rawPivot = UIWidget.Pivot.Bottom;
            rightbottom.width = edgeWidthCnt;
            rightbottom.height = bottomData1.height;
            rightbottom.gameObject.name = "Bottom";
            UIAnchor rightbottomAnchor = rightbottom.gameObject.AddComponent<UIAnchor>();
            rightbottomAnchor.container = obj.gameObject;
            rightbottomAnchor.side = UIAnchor.Side.Bottom;
             //Corners
            UISprite topLeftUI = NGUITools.AddSprite(obj.gameObject, obj.mAtlas, obj.mTopLeftName);
            topLeftUI.rawPivot = UIWidget.Pivot.TopLeft;
            topLeftUI.MakePixelPerfect();
            topLeftUI.gameObject.name = "TopLeft";
            UIAnchor topLeftUIAnchor = topLeftUI.gameObject.AddComponent<UIAnchor>();
            topLeftUIAnchor.container = obj.gameObject;
            topLeftUIAnchor.side = UIAnchor.Side.TopLeft;



            UISprite topRightUI = NGUITools.AddSprite(obj.gameObject, obj.mAtlas, obj.mTopRightName);
            topRightUI.rawPivot = UIWidget.Pivot.TopRight;
            topRightUI.MakePixelPerfect();
            topRightUI.gameObject.name = "TopRight";
            UIAnchor topRightUIAnchor = topRightUI.gameObject.AddComponent<UIAnchor>();
            topRightUIAnchor.container = obj.gameObject;
            topRightUIAnchor.side = UIAnchor.Side.TopRight;

            UISprite bottomLeftUI = NGUITools.AddSprite(obj.gameObject, obj.mAtlas, obj.mBottomLeftName);
            bottomLeftUI.rawPivot = UIWidget.Pivot.BottomLeft;
            bottomLeftUI.MakePixelPerfect(); 
            bottomLeftUI.gameObject.name = "BottomLeft";
            UIAnchor bottomLeftUIAnchor = bottomLeftUI.gameObject.AddComponent<UIAnchor>();
            bottomLeftUIAnchor.container = obj.gameObject;
            bottomLeftUIAnchor.side = UIAnchor.Side.BottomLeft;


            UISprite bottomRightUI = NGUITools.AddSprite(obj.gameObject, obj.mAtlas, obj.mBottomRightName);
            bottomRightUI.rawPivot = UIWidget.Pivot.BottomRight;
            bottomRightUI.MakePixelPerfect(); 
            bottomRightUI.gameObject.name = "BottomRight";
            UIAnchor bottomRightUIAnchor = bottomRightUI.gameObject.AddComponent<UIAnchor>();
            bottomRightUIAnchor.container = obj.gameObject;
            bottomRightUIAnchor.side = UIAnchor.Side.BottomRight;

            // A plain UIWidget is added to the same object, copying the target's width, height and
            // depth.
            UIWidget parentWidget = obj.gameObject.AddComponent<UIWidget>();
            parentWidget.width = obj.width;
            parentWidget.height = obj.height;
            parentWidget.depth = obj.depth;

        }
    }
}
