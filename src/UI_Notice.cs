// The game's own UI_Notice (missing from the first commit), written from its callers: the notice
// panel opened from the options. Init downloads the picture of every notice (m_PictureUrlList, as
// the notice list gives them) into pictureData by index; each Button_Notice waits until its
// picture IsDownLoadedComplete. The panel comes up by itself once a session (m_bNoticePanelOn);
// InitNoticePanelOn, on an application reset, lets it come up again.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_Notice : MonoSingleton<UI_Notice>
{
	public class PictureData
	{
		public Texture2D picture;
		public bool IsDownLoadedComplete;
	}

	public string[] m_PictureUrlList = new string[0];

	public Dictionary<int, PictureData> pictureData = new Dictionary<int, PictureData>();

	public bool m_bNoticePanelOn = false;

	public void Init()
	{
		StopAllCoroutines();
		pictureData.Clear();

		m_bNoticePanelOn = true;

		for( int i = 0; i < m_PictureUrlList.Length; i++ )
		{
			StartCoroutine(_DownloadPicture(i, m_PictureUrlList[i]));
		}
	}

	public void InitNoticePanelOn()
	{
		m_bNoticePanelOn = false;
	}

	/// <summary>
	/// A picture that fails to download stays not complete, so its button keeps its loading icon.
	/// </summary>
	IEnumerator _DownloadPicture(int iIndex, string strUrl)
	{
		PictureData data = new PictureData();
		pictureData[iIndex] = data;

		WWW www = new WWW(strUrl);
		yield return www;

		if( !string.IsNullOrEmpty(www.error) )
		{
			CLogger.Log(GString.Append("UI_Notice] picture {0} failed: {1}", iIndex, www.error));
			yield break;
		}

		data.picture = www.texture;
		data.IsDownLoadedComplete = true;
	}
}
