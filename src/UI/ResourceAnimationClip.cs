// The project's animation-clip entry (missing from the first commit), written from UiRead.
using UnityEngine;

namespace UI
{
	/// <summary>Adds the clip named uiClipName (asset bundle first, then Resources) to ani as its clip.</summary>
	public class ResourceAnimationClip : ResourceBase
	{
		public string uiClipName;
		public Animation ani;

		public override void Load()
		{
			AnimationClip clip = Lua.DataCentre.LoadAnimationClip(uiClipName);
			if (clip != null)
			{
				ani.AddClip(clip, clip.name);
				ani.clip = clip;
			}
		}
	}
}
