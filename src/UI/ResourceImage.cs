// The project's sprite-atlas entry (missing from the first commit), written from UiRead.
namespace UI
{
	/// <summary>Gives uiSprite the atlas named uiAtlasName, through ResourceManager.GetUIAtlas.</summary>
	public class ResourceImage : ResourceBase
	{
		public string uiAtlasName;
		public UISprite uiSprite;

		public override void Load()
		{
			if (!string.IsNullOrEmpty(uiAtlasName))
			{
				uiSprite.atlas = ResourceManager.GetInstance().GetUIAtlas(uiAtlasName).atlas;
			}
		}
	}
}
