namespace OBVATO
{
	/// <summary>
	/// What a loader request fetches; JC_Loading fills the response field that matches it.
	/// </summary>
	public enum LoaderType : int
	{
		Text = 0,
		Byte,
		Texture,
		AssetBundle,
		Sound,
	}
}
