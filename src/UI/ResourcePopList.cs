// The project's popup-list entry (missing from the first commit), written from UiRead.
using UnityEngine;

namespace UI
{
	/// <summary>Gives popList its font ("Font/" + uiFontName) and atlas (uiAtlasName), whichever is named.</summary>
	public class ResourcePopList : ResourceBase
	{
		public string uiFontName;
		public string uiAtlasName;
		public UIPopupList popList;

		public override void Load()
		{
			if (!string.IsNullOrEmpty(uiFontName))
			{
				popList.bitmapFont = Resources.Load<UIFont>("Font/" + uiFontName);
			}
			if (!string.IsNullOrEmpty(uiAtlasName))
			{
				popList.atlas = ResourceManager.GetInstance().GetUIAtlas(uiAtlasName).atlas;
			}
		}
	}
}
