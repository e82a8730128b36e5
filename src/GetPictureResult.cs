using UnityEngine;

/// <summary>
/// What DDPlayer.GetFriendImage hands its callback: the friend's picture, or the download error.
/// </summary>
public class GetPictureResult
{
	public Texture2D Texture;
	public string error;
}
