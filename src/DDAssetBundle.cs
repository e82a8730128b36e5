using UnityEngine;

/// <summary>
/// Loads an asset by its path under Resources: from the bundles that DDAssetBundleDownload has
/// loaded, or from Resources in full-asset mode, where no bundle is loaded.
/// </summary>
public class DDAssetBundle
{
	public static Object Load(string strPath)
	{
		if (MonoSingleton<DDGameConfig>.instance.m_bFullAssetMode)
		{
			return Resources.Load(strPath);
		}

		return DDAssetBundleDownload.GetAssetBundle(strPath);
	}
}
