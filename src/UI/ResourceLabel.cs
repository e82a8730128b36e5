// The project's label-font entry (missing from the first commit), written from UiRead.
using UnityEngine;

namespace UI
{
	/// <summary>Gives uiLabel the font Resources holds under "Font/" + uiFontName.</summary>
	public class ResourceLabel : ResourceBase
	{
		public string uiFontName;
		public UILabel uiLabel;

		public override void Load()
		{
			if (!string.IsNullOrEmpty(uiFontName))
			{
				uiLabel.bitmapFont = Resources.Load<UIFont>("Font/" + uiFontName);
			}
		}
	}
}
