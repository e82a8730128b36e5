/*
 * Fetches one platform-specific zip of asset bundles, extracts it under the temporary cache path,
 * and loads every bundle listed in the local AssetBundleList database through Unity's versioned
 * cache, with progress and an error panel. The version is read lazily from the GameVersion
 * database and used both in the zip name and as the cache version. Later, LoadAssetBundle reopens
 * the cached bundles into two static dictionaries, and GetAssetBundle hands out their main assets.
 * IsAssetBundeVersionDownloaded reports whether every listed bundle is cached at that version.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 어셋번들 다운로드 관련 클래스.
/// </summary>
class DDAssetBundleDownload : MonoBehaviour
{
	/// <summary>
	/// 어셋번들 버전.
	/// </summary>
	static int _iAssetVersion = -1;
	/// <summary>
	/// 어셋번들 오브젝트 모음.
	/// </summary>
	static Dictionary<string, AssetBundle> m_BundleObj_Dic = new Dictionary<string, AssetBundle>();
	/// <summary>
	/// 아틀라스 텍스쳐 번들 모음. 슬라이드 쇼 때문에 텍스쳐만 load 한다.
	/// </summary>
	static Dictionary<string, AssetBundle> m_AtlasTextureBundle_Dic = new Dictionary<string, AssetBundle>();

	/// <summary>
	/// The error panel is shown on a zip failure and the relaunch button on completion.
	/// </summary>
	public UIProgressBar m_ProgressBar;
	public UILabel m_DownloadTargetLabel;
	public GameObject m_ErrorPivot; // 에러 화면.
	public UILabel m_ErrorLabel; 	// 에러 메시지.
	public GameObject m_RelaunchButton;

	/// <summary>
	/// Base URL for the zip; the platform name, version and .zip are appended, so Android at
	/// version 7 fetches the base plus Android7.zip.
	/// </summary>
	public string m_strZipPath = "https://";

	public static int assetVersion
	{
		get
		{
			return m_iAssetVersion;
		}
	}

	/// <summary>
	/// 어셋번들 버전.
	/// </summary>
	static int m_iAssetVersion
	{
		get
		{
			// -1 marks not yet loaded, so the database is read once; a stored value of -1 would be
			// read again on each access.
			if (_iAssetVersion == -1)
			{
				LoadAssetVersion();
			}

			return _iAssetVersion;
		}
	}

	/// <summary>
	/// 어셋번들 버전을 읽어들인다.
	/// </summary>
	static void LoadAssetVersion()
	{
		DBConnection clientDB = new DBConnection();
		
		clientDB.Load("GameVersion", true, true);
		
		SQLiteQuery assetVersionQr = clientDB.GetQuary("SELECT TotalVersion FROM AssetBundle");
		assetVersionQr.Step();
		
		_iAssetVersion = assetVersionQr.GetInt32(0);
		
		assetVersionQr.Close();
		clientDB.Close();
	}

	/// <summary>
	/// 어셋번들을 리턴한다.
	/// </summary>
	/// <param name="strKey">String key.</param>
	public static UnityEngine.Object GetAssetBundle(string strKey)
	{
		// Non-texture bundles are stored under lowercased paths, so lowercasing here makes the
		// lookup ignore case.
		strKey = strKey.ToLower();

		AssetBundle bundleObj = null;
		// A missing key raises KeyNotFoundException, which is caught and logged with the key.
		try
		{
			bundleObj = m_BundleObj_Dic[strKey];
		}
		catch (Exception ex)
		{
			CLogger.Log(ex.Message + "\n" + strKey);
		}
		// Each material's shader is swapped for the one Shader.Find returns under the same name,
		// so the material uses the running player's shader; materials with no match keep theirs.
		object[] materialList = bundleObj.LoadAll(typeof(Material));

		for(int i = 0; i < materialList.Length; ++i)
		{
			Material mat = materialList[i] as Material;
			string shaderString = mat.shader.name;
			Shader shader = Shader.Find(shaderString);

			if (shader)
			{
				mat.shader = shader;
			}
		}

		return bundleObj.mainAsset;
	}

	/// <summary>
	/// 어셋번들을 로드한다.
	/// </summary>
	/// <returns>The asset bundle.</returns>
	/// <param name="callBack">Call back.</param>
	public static IEnumerator LoadAssetBundle(EventDelegate.Callback callBack)
	{
		// Both early exits skip the callback: full asset mode, and dictionaries already filled by
		// an earlier call.
		if (MonoSingleton<DDGameConfig>.instance.m_bFullAssetMode)
		{
			yield break;
		}

		if (m_BundleObj_Dic.Count != 0)
		{
			yield break;
		}

		m_BundleObj_Dic.Clear();
		m_AtlasTextureBundle_Dic.Clear();

		DBConnection db = new DBConnection();
		db.Load("AssetBundleList", true, true);

		Debug.Log("ffffffffffffffffffff");

		SQLiteQuery reader = db.GetQuary("SELECT * FROM FileList");
		string strPlatform = string.Empty;
		// The Windows editor uses the Android bundles and the macOS editor the iPhone ones; any
		// other platform gets an empty name.
		switch (Application.platform)
		{
		case RuntimePlatform.WindowsEditor:
		case RuntimePlatform.Android:
			strPlatform = "Android";
			break;
		case RuntimePlatform.IPhonePlayer:
		case RuntimePlatform.OSXEditor:
			strPlatform = "iPhone";
			break;
		}

		// Points at the folder the zip was extracted into by _DownloadAssetBundle.
		string strWWWPath = "File:///" + Application.temporaryCachePath + "/DD_AdditionalData/" + strPlatform + "/";

		while (reader.Step())
		{
			string strFileName = reader.GetString(reader.GetOrdinal("Path"));
			string strPath = strWWWPath + strFileName + ".unity3d";

			string strType = reader.GetString(reader.GetOrdinal("Type"));
			
			// With the same version as the download, a bundle already cached is taken from the
			// cache.
			using (WWW www = WWW.LoadFromCacheOrDownload(strPath, m_iAssetVersion))
			{
				yield return www;

				// Textures are keyed by bare file name as given, other bundles by full lowercased
				// path; Add throws on a repeated key.
				if (strType == "UnityEngine.Texture")
				{
					m_AtlasTextureBundle_Dic.Add(Path.GetFileName(strFileName), www.assetBundle);
				}
				else
				{
					m_BundleObj_Dic.Add(strFileName.ToLower(), www.assetBundle);
				}
			}
		}

		yield return null;

		reader.Close();
		db.Close();

		if (callBack != null)
		{
			callBack();
		}

		yield return null;
	}

	/// <summary>
	/// 현재 다운로드 되어 있는 어셋번들의 버전이 최신인가?
	/// </summary>
	public static bool IsAssetBundeVersionDownloaded()
	{
		// InGame 리소스의 경우, 최초 플레이타임에 한해 Version 조회 체크를 하지 않도록 합니다.
		if (MonoSingleton<DDGameConfig>.instance.m_bFullAssetMode)
		{
			// The stored flag defaults to 0, so until it is set to 1 this reports false.
			int nTutorial = PlayerPrefs.GetInt("FullAssetMode_PlayTutorial", 0);
			return nTutorial == 1;
		}
		DBConnection db = new DBConnection();
		db.Load("AssetBundleList", true, true);
		
		SQLiteQuery reader = db.GetQuary("SELECT Path FROM FileList");
		
		// Stays true for an empty list; the first bundle not cached at the current version makes
		// it false and stops the scan.
		bool bRes = true;

		string strPlatform = string.Empty;
		switch (Application.platform)
		{
		case RuntimePlatform.WindowsEditor:
		case RuntimePlatform.Android:
			strPlatform = "Android";
			break;
		case RuntimePlatform.IPhonePlayer:
		case RuntimePlatform.OSXEditor:
			strPlatform = "iPhone";
			break;
		}
		
		string strWWWPath = "File:///" + Application.temporaryCachePath + "/DD_AdditionalData/" + strPlatform + "/";
		while (reader.Step())
		{
			string strPath = strWWWPath + reader.GetString(0) + ".unity3d";
			
			bool bIsCached = Caching.IsVersionCached(strPath, m_iAssetVersion);
			if (!bIsCached)
			{
				bRes = false;
				break;
			}
		}
		
		reader.Close();
		db.Close();
		
		return bRes;
	}

	void Start()
	{
		DownloadAssetBundle();
	}

	/// <summary>
	/// 어셋번들을 다운로드 한다.
	/// </summary>
	public void DownloadAssetBundle()
	{
		StartCoroutine(_DownloadAssetBundle());
	}

	/// <summary>
	/// 취소 버튼.
	/// </summary>
	public void Cancel()
	{
		// 씬 진입 로직 제거.
		PlayerPrefs.SetInt("IsAssetBundleDownSceneEnter", 0);

		// iOS 스킬 로직 종료 코드.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			DDGame.ResetApplication();
		}

		Application.Quit();
	}

	/// <summary>
	/// 어셋번들을 다운로드 한다.
	/// </summary>
	IEnumerator _DownloadAssetBundle()
	{
		// 첫 씬 패킷 허가 부여.
		PlayerPrefs.SetInt("IsAssetBundleDownSceneEnter", 1);

		// 캐싱이 준비 될 때 까지 기다린다.
		while (!Caching.ready)
		{
			yield return null;
		}
		
		// The same version names the zip and versions each cache entry. Together with the cache
		// wipe below, every bundle is cached again at this version.
		int iAssetBundleNumber = m_iAssetVersion;
		
		DBConnection assetBundleDB = new DBConnection();
		assetBundleDB.Load("AssetBundleList", true, true);
		
		string strPlatform = string.Empty;
		switch (Application.platform)
		{
		case RuntimePlatform.WindowsEditor:
		case RuntimePlatform.Android:
			strPlatform = "Android";
			break;
		case RuntimePlatform.IPhonePlayer:
		case RuntimePlatform.OSXEditor:
			strPlatform = "iPhone";
			break;
		}
		
		// 어셋번들은 Application.temporaryCachePath에 다운로드 된다.
		string strZipPath = Application.temporaryCachePath + "/DD_AdditionalData/" + strPlatform + iAssetBundleNumber + ".zip";
		
		// Zip파일을 풀어낼 경로.
		string strZipFolderPath = Path.GetDirectoryName(strZipPath) + "/";
		
		// 임시폴더 존재 확인하고 삭제.
		DirectoryInfo zipInfo = new DirectoryInfo(strZipFolderPath);
		
		// The whole DD_AdditionalData folder is deleted and recreated. This removes older
		// extracted bundles and lets the zip be written with FileMode.CreateNew, which fails on an
		// existing file.
		if (zipInfo.Exists)
		{
			zipInfo.Delete(true);
		}
		
		// 폴더 재생성.
		zipInfo.Create();
		
		// 캐시 전체 삭제.
		Caching.CleanCache();

		m_DownloadTargetLabel.text = GString.Append("Download \n\n Additional Data \n 000% 0/1 ");

		m_ProgressBar.value = 0f;

		// Zip 다운로드.
		string strWWWZipPath = m_strZipPath + strPlatform + iAssetBundleNumber + ".zip";

		using (WWW wwwZip = new WWW(strWWWZipPath))
		{
			// Polls each frame and shows zip progress as a whole percentage; for example, 0.42
			// shows 42%.
			while (!wwwZip.isDone)
			{
				m_ProgressBar.value = wwwZip.progress;
				m_DownloadTargetLabel.text = GString.Append("Download \n\n Additional Data \n {0}% 0/1 ", (int)(m_ProgressBar.value * 100f));

				yield return null;
			}

			// 다운로드에 에러가 있을 경우.
			if (wwwZip.error != null)
			{
				// After logging, the error panel is shown and the coroutine yields forever, so
				// extraction and bundle loading never run for this attempt.
				CLogger.Log("Zip File Download Error: " + wwwZip.error);

				// 인터넷 연결 확인.
				bool bInternetCheck = true;
				string strErrorMsg = (bInternetCheck == false) ? 
					"Internet connection has been terminated,\n you can not proceed with the download.\n Please re-run the application in a stable internet connection here." : 
					"You can't download additional data.\n The Additional data is about 16 mb,\n Installation requires\nabout 60mb of free space.\n Check the storage space of the device.";

				m_ErrorLabel.text = strErrorMsg;
				m_ErrorPivot.gameObject.SetActive(true);

				while (true)
				{
					yield return null;
				}
			}

			// The bytes are written whole, then FastZip extracts every entry into the folder
			// holding the zip; strWWWPath expects them under a folder named for the platform.
			using (FileStream stream = new FileStream(strZipPath, FileMode.CreateNew, FileAccess.Write))
			{
				stream.Write(wwwZip.bytes, 0, wwwZip.bytes.Length);
			}

			m_DownloadTargetLabel.text = GString.Append("Extract \n\n Additional Data \n ...");
			new ICSharpCode.SharpZipLib.Zip.FastZip().ExtractZip(strZipPath, strZipFolderPath, null);
			m_ProgressBar.value = 1f;

			CLogger.Log(strZipPath);
		}

		string strWWWPath = "File:///" + Application.temporaryCachePath + "/DD_AdditionalData/" + strPlatform + "/";

		// 에셋번들 다운로드.
		SQLiteQuery countQr = assetBundleDB.GetQuary("SELECT count(*) FROM FileList");
		countQr.Step();
		int iMaxCount = countQr.GetInt32(0);
		countQr.Release();
		countQr = null;

		SQLiteQuery reader = assetBundleDB.GetQuary("SELECT * FROM FileList");
		int iCount = 0;
		m_ProgressBar.value = 0;

		while (reader.Step())
		{
			string strLocalFilePath = reader.GetString(reader.GetOrdinal("Path"));
			long lSize = reader.GetInt32(reader.GetOrdinal("Size"));
			string strFileName = Path.GetFileName(strLocalFilePath);

			float fCount = iCount;
			float fMaxCount = iMaxCount;
			float fProgress = fCount / fMaxCount * 100f;

			m_DownloadTargetLabel.text = GString.Append("Download\n\n {0} \n {1:000}% ({2:000}/{3:000}) {4}",
					strFileName,
					Mathf.RoundToInt(fProgress).ToString(),
					iCount,
					iMaxCount,
					HumanReadableFileSize(lSize));

			// Yields once so the label shows the file name before loading starts.
			yield return null;
			
			// zip 안에 들어있는, 에셋번들(.unity3d) 불러오기
			string strWWWAssetPath = strWWWPath + strLocalFilePath + ".unity3d";
			
			// Loading the extracted local file through LoadFromCacheOrDownload stores it in
			// Unity's cache at the current version, where LoadAssetBundle finds it later.
			using (WWW asset = WWW.LoadFromCacheOrDownload(strWWWAssetPath, m_iAssetVersion))
			{
				fCount = iCount;
				fMaxCount = iMaxCount;
				fProgress = fCount / fMaxCount * 100f;
				
				string strMessage = GString.Append("Download\n\n {0} \n {1:000}% ({2:000}/{3:000}) {4}",
						strFileName, 
						Mathf.RoundToInt(fProgress).ToString(),
						iCount,
						iMaxCount,
						HumanReadableFileSize(lSize));

				m_DownloadTargetLabel.text = strMessage;
				
				while (!asset.isDone)
				{
					yield return null;
				}
				
				// 다운로드 오류났을 때.
				if (asset.error != null)
				{
					// Reader and database are closed before throwing, since the throw ends the
					// coroutine.
					reader.Close();
					assetBundleDB.Close();
					
					throw new Exception("AssetBundle Download Error = " + asset.error);
				}
				
				// 캐시 파일(.unity3d) 설치.
				yield return null;

				// The bundle was opened only to cache it, so it is unloaded with all its objects
				// at once.
				asset.assetBundle.Unload(true);
				
				iCount++;
				
				fCount = iCount;
				fMaxCount = iMaxCount;
				fProgress = (fCount / fMaxCount * 100);
				
				// The bar takes a 0 to 1 fraction. Example: 3 of 12 done gives 0.25, and the next
				// label reads 25% (003/012), since the percentage is passed as a string and
				// ignores the 000 format.
				m_ProgressBar.value = (fCount / fMaxCount);
			}
		}

		m_ProgressBar.value = 100f;

		yield return null;
		
		reader.Close();
		assetBundleDB.Close();

		m_DownloadTargetLabel.text = GString.Append("Complete ({0}/{1})", iCount, iMaxCount);
		m_ProgressBar.value = 100f;

		CLogger.Log("AssetBundleDown Complete.");

		// The relaunch button appears only after every bundle has loaded without error.
		m_RelaunchButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// (UI) 다운로드 완료 시 다시 실행 버튼을 클릭 했을 때.
	/// </summary>
	public void ClickDownloadCompleteButton()
	{
		// Calls the effect pool's SceneChange if a pool exists and destroys the DDGame object if
		// created. It then sets PreIntro as DDGame.m_strLoadLevelName, records the current level
		// and loads LoadScene.
		if (DDEffectPool.isCreate)
		{
			DDEffectPool.GetEffectPool().SceneChange();
		}

		if (MonoSingleton<DDGame>.isCreated)
		{
			Destroy(MonoSingleton<DDGame>.instance.gameObject);
		}
		
		LoadingScene.st_bAllDestroy = true;
		DDGame.m_strLoadLevelName = "PreIntro";
		LoadingScene.st_strpreLevelName = Application.loadedLevelName;
		Application.LoadLevel("LoadScene");
	}

	static string HumanReadableFileSize(long lBytes)
	{
		StringBuilder result = new StringBuilder();
		
		string[] suf = { "Bytes", "KB", "MB" };
		float dblBytes = 0;
		
		// Examples: 1024 gives "1024 Bytes", since only sizes above 1024 move up; 1536 gives "1.5
		// KB" and 3145728 gives "3.0 MB". MB is the largest unit, and the decimal separator
		// follows the current culture.
		if (lBytes > 1024)
		{
			if (lBytes < (1024 * 1024))
			{
				dblBytes = Convert.ToSingle(lBytes) / 1024;
				result.AppendFormat("{0:0.0} {1}", dblBytes, suf[1]);
			}
			else
			{
				dblBytes = Convert.ToSingle(lBytes) / (1024 * 1024);
				result.AppendFormat("{0:0.0} {1}", dblBytes, suf[2]);
			}
		}
		else
		{
			dblBytes = Convert.ToSingle(lBytes);
			result.AppendFormat("{0:0} {1}", dblBytes, suf[0]);
		}
		
		return result.ToString();
	}
}
