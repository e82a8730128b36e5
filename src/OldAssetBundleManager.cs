/*
 * Downloads UI atlas textures and plugs them into matching UIAtlas assets loaded from
 * Resources/Atlas. Start fills a name-to-URL map for nine atlas names. Set_AtlasTexture then runs
 * a coroutine that loads the bundle for each atlas whose name is in the map, reports progress in
 * the given label and sets the atlas material's main texture. Set_AtlasTexture relies on Start
 * having run, or no name matches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OldAssetBundleManager : MonoSingleton<OldAssetBundleManager> 
{
	public enum ASSETBUNDLE_KIND
	{
		UI_ATLAS,
		MODEL,
		
		/// <summary>
		/// SIZE equals the number of kinds listed before it.
		/// </summary>
		SIZE,
	}

	Dictionary <string,string> dic_atlasAddress;
	public string m_strAtlasUrl = "https://files.example/atlas/";

	protected override void Awake()
	{
		base.Awake();
		// Created in Awake so the map exists before Start fills it.
		dic_atlasAddress = new Dictionary<string, string>();
	}

	// Use this for initialization
	void Start () 
	{
		string atlasMatName = string.Empty;
		string atlasAddress = string.Empty;
		atlasMatName = "BGUI";
		atlasAddress = m_strAtlasUrl + "BGUI.unity3d?dl=1";
		// Add throws on a repeated name, so the map can be filled only once per instance.
		dic_atlasAddress.Add(atlasMatName,atlasAddress);

		atlasMatName = "CutIn";
		atlasAddress = m_strAtlasUrl + "CutIn.unity3d?dl=1";
		dic_atlasAddress.Add(atlasMatName,atlasAddress);

		atlasMatName = "InGameUI";
		atlasAddress = m_strAtlasUrl + "InGameUI.unity3d?dl=1";
		dic_atlasAddress.Add(atlasMatName,atlasAddress);

		atlasMatName = "MenuUI";
		atlasAddress = m_strAtlasUrl + "MenuUI.unity3d?dl=1";
		dic_atlasAddress.Add(atlasMatName,atlasAddress);

		atlasMatName = "NPC_Portrait";
		atlasAddress = m_strAtlasUrl + "NPC_Portrait.unity3d?dl=1";
		dic_atlasAddress.Add(atlasMatName,atlasAddress);

		atlasMatName = "SelectStage";
		atlasAddress = m_strAtlasUrl + "SelectStage.unity3d?dl=1";
		dic_atlasAddress.Add(atlasMatName,atlasAddress);

		atlasMatName = "UI_Equip";
		atlasAddress = m_strAtlasUrl + "UI_Equip.unity3d?dl=1";
		dic_atlasAddress.Add(atlasMatName,atlasAddress);
		
		atlasMatName = "UI_Icon_Atlas";
		atlasAddress = m_strAtlasUrl + "UI_Icon_Atlas.unity3d?dl=1";
		dic_atlasAddress.Add(atlasMatName,atlasAddress);
		
		atlasMatName = "UI_StageInfo";
		atlasAddress = m_strAtlasUrl + "UI_StageInfo.unity3d?dl=1";
		dic_atlasAddress.Add(atlasMatName,atlasAddress);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void Set_AtlasTexture(string mainText,UILabel _label)
	{
		StartCoroutine(AtlasDownload(mainText,_label));
	}

	//아틀라스 텍스쳐 ui아틀라스에 갖다 붙여준다.
	IEnumerator AtlasDownload(string mainText,UILabel _label)
	{
		UIAtlas[] atlas_arr = Resources.LoadAll<UIAtlas>("Atlas");
		int wholeCnt = atlas_arr.Length;
		int currentCnt = 0;
		foreach (UIAtlas at in atlas_arr)
		{
			foreach (DictionaryEntry atlasName in (IDictionary)dic_atlasAddress)
			{
				if(at.name.Equals(atlasName.Key.ToString()))
				{
					// Waits for the cache before each download, not just the first.
					while (!Caching.ready)
					{
						yield return null;
					}
					currentCnt++;
					// The version is fixed at 1, so once a URL is cached, later runs use the
					// cached copy.
					using (WWW asset = WWW.LoadFromCacheOrDownload(atlasName.Value.ToString(), 1))
					{
						
						while (!asset.isDone)
						{
							// Example: the fourth matched download of 9 atlases at 37.2% shows
							// mainText and then "38% 4/9"; the total counts every atlas in
							// Resources, matched or not.
							_label.text = string.Format("{0}\n{1}% {2}/{3}",mainText,Mathf.Ceil(asset.progress * 100),currentCnt,wholeCnt);
							CLogger.Log(_label.text);
							yield return null;
						}
						
						// 다운로드 오류났을 때.
						if (asset.error != null)
						{
							// A failed download ends the coroutine, leaving later atlases
							// untouched.
							throw new System.Exception("Error = " + asset.error);
						}
						
						// The as cast gives null if the main asset is not a Texture2D.
						at.spriteMaterial.mainTexture = asset.assetBundle.mainAsset as Texture2D;
					}
					
					// Names are unique keys, so after a match the search moves on to the next
					// atlas.
					break;
				}
			}
		}

		
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
