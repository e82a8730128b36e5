// The project's UI resource entry (missing from the first commit), written from UIGroup and UiRead.
namespace UI
{
	/// <summary>A resource a UI group loads the first time it is shown.</summary>
	public abstract class ResourceBase
	{
		public abstract void Load();
	}
}
