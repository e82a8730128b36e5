/*
 * Sizes this object's UISprite and UITexture at Start to fill the screen, either stretched to the
 * exact screen size or scaled evenly until the image covers the whole screen. Start reads the
 * screen size from UIManager. When either value is zero, it derives the size from the first
 * UIRoot's pixelSizeAdjustment and Screen size and writes it back to UIManager. The sprite and
 * texture paths run the same steps, and each ends by creating a panel when the widget has none.
 */
using UnityEngine;

public class FullSceneSprite : MonoBehaviour {
	private float device_width;
	private float device_height;
    private float standard_width = Game.UIManager.StaticScreenWidth;
    private float standard_height = Game.UIManager.StaticScreenHeight;
    /// <summary>
    /// Selects the sizing mode; the default is 等比例放大, which keeps the image's aspect ratio.
    /// </summary>
    public ScalcType m_scalcType = ScalcType.等比例放大;
	
	public enum ScalcType{
		等比例放大,
		拉伸
	}

	// Use this for initialization
	void Start () {
		device_width = Game.UIManager.ScreenWidth;
		device_height = Game.UIManager.ScreenHeight;
		if(device_width == 0 || device_height == 0) {
			// Needs at least one UIRoot in the scene.
			UIRoot root = UIRoot.list[0];
			int halfH = root.manualHeight / 2;
			// The chained assignment stores the derived size both here and in UIManager's shared
			// fields.
			device_width = Game.UIManager.ScreenWidth = root.pixelSizeAdjustment *  Screen.width;
			device_height =  Game.UIManager.ScreenHeight = root.pixelSizeAdjustment * Screen.height;
			CLogger.Log("start  screen size===>" + (root.pixelSizeAdjustment * Screen.width) + "X" + (root.pixelSizeAdjustment * Screen.height) );
			CLogger.Log("end  screen size===>" + Game.UIManager.ScreenWidth + "X" + Game.UIManager.ScreenHeight );
		}
		SetBackgroundSize();
	}
	
	//=================================================================================
	// SetBackgroundSize
	//=================================================================================
	private void SetBackgroundSize()
	{
		setUISprite();
		setUITexture();
	}

	private void setUITexture()
	{
		UITexture texture = GetComponent<UITexture>();
        if (texture == null) return;
        // 拉伸 ignores the image's aspect and sets the size straight to the screen, after switching
        // the widget to Sliced type.
        if (m_scalcType == ScalcType.拉伸)
        {
            texture.type = UIBasicSprite.Type.Sliced;
            if (texture != null)
            {
                texture.width = (int)Game.UIManager.ScreenWidth; ;
                texture.height = (int)Game.UIManager.ScreenHeight;
            }
        }
        else if (m_scalcType == ScalcType.等比例放大)
        {
            // Resets to the native size so the ratio below is the image's own.
            texture.MakePixelPerfect();

            float imageWidth = (float)texture.width;
            float imageHeight = (float)texture.height;
            float imageRatio = imageWidth / imageHeight;
            float deviceRatio = device_width / device_height;
            float imageOldScale = 0;
            float imageNewScale = 0;
            // Scales by the axis where the screen is wider relative to the image, so the other
            // axis overflows and the screen is fully covered. Example: a 1024x768 image on a
            // 1280x720 screen gives 1.78 > 1.33, so a scale of 1.25 makes it 1280x960.
            if (deviceRatio > imageRatio)
            {
                imageOldScale = device_width / imageWidth;
                texture.width = Mathf.CeilToInt(imageOldScale * texture.width);
                texture.height = Mathf.CeilToInt(imageOldScale * texture.height);
            }
            else
            {
                imageOldScale = device_height / imageHeight;
                texture.width = Mathf.CeilToInt(imageOldScale * texture.width);
                texture.height = Mathf.CeilToInt(imageOldScale * texture.height);
            }
        }
       

		// Gives the widget its own panel when none was found for it.
		if(texture.panel == null)
		{
			texture.CreatePanel();
		}
	}
	
	private void setUISprite()
	{
		UISprite sprite = GetComponent<UISprite>();
		if (sprite == null) return;
        if (m_scalcType == ScalcType.拉伸)
        {
            sprite.type = UIBasicSprite.Type.Sliced;
            if (sprite != null)
            {
                sprite.width = (int)Game.UIManager.ScreenWidth;
                sprite.height = (int)Game.UIManager.ScreenHeight;
            }
        }
        else if (m_scalcType == ScalcType.等比例放大)
        {
            // Same steps as the cover branch in setUITexture.
            sprite.MakePixelPerfect();
            float imageWidth = (float)sprite.width;
            float imageHeight = (float)sprite.height;
            float imageRatio = imageWidth / imageHeight;
            float deviceRatio = device_width / device_height;
            float imageOldScale = 0;
            float imageNewScale = 0;
            if (deviceRatio > imageRatio)
            {
                imageOldScale = device_width / imageWidth;
                sprite.width = Mathf.CeilToInt(imageOldScale * sprite.width);
                sprite.height = Mathf.CeilToInt(imageOldScale * sprite.height);
            }
            else
            {
                imageOldScale = device_height / imageHeight;
                sprite.width = Mathf.CeilToInt(imageOldScale * sprite.width);
                sprite.height = Mathf.CeilToInt(imageOldScale * sprite.height);
            }
        }
       

		if(sprite.panel == null)
		{
			sprite.CreatePanel();
		}
	}
}
