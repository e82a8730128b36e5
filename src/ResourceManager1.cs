/*
 * Loads prefabs, textures and text, either from asset bundles listed in a local version table or
 * from Resources, streaming assets or streaming bundles, and checks the server for newer bundles.
 * The single instance lives on its own GameObject built by getInstance, which reads the local
 * table from the PlayerPrefs key "Res". CheckUpdate sends request 1, and the reply comes back
 * through SendMessage to UpdateComplete, UpdateError or NetError. UpdateComplete parses the server
 * table, and CompareVersion queues newer bundles. DownLoadRes then fetches them one at a time,
 * saves the merged table and reports that it has finished.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PromoBan;
using LitJson;


public class ResourceManager1 : MonoBehaviour
{
    public enum ResourceLocation
    {
        Resource = 0,   //the resource in the unity by myself
        Stream = 1,     //resource from streaming folder
        StreamBundle = 2,//resource from streaming folder, use asset bundle
        Net = 3,        //resource from net by self server
    };
    public delegate void HandleFinishDownload(WWW www);

    public const string mAppAndroidID = "YOUR_APP_ID";
    public const string mAppIphoneID = "YOUR_APP_ID";
    public const string mAppPCID = "YOUR_APP_ID";

    /// <summary>
    /// getInstance checks both; if the container object has been destroyed, it builds a new one and
    /// a new instance.
    /// </summary>
    private static ResourceManager1 ins;
    private static GameObject container;
    /// <summary>
    /// Server url read from the stored or received version table and written back with it in
    /// UpdateLocalVersionFile.
    /// </summary>
    private static string UpdateUrl = string.Empty;
    public static int mUid = 0;
    private bool iIsInit = false;

    public static string StreamPath()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXEditor ||
            Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            return "file://" + Application.dataPath + "/StreamingAssets/";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            return "jar:file://" + Application.dataPath + "!/assets/";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return Application.dataPath + "/Raw/";
        }
        return string.Empty;
    }

    /// <summary>
    /// The dictionaries and list are created before InitData because InitData adds parsed entries
    /// into LocalResVersion; for a live instance that is not yet initialised, only InitData runs.
    /// </summary>
    public static ResourceManager1 getInstance()
    {
        if (ins == null || container == null)
        {
            if (container != null)
            {
                Destroy(container);
            }

            container = new GameObject();
            container.name = "ResourceManager";

            ins = container.AddComponent<ResourceManager1>();
            ins.LocalResVersion = new Dictionary<string, ResourcePacket>();
            ins.ServerResVersion = new Dictionary<string, ResourcePacket>();
            ins.NeedDownFiles = new List<string>();
            ins.InitData();
        }
        else
        {
            if (!ins.iIsInit)
            {
                ins.InitData();
            }
        }
        return ins;
    }

    private void Awark()
    {
        InitData();
    }

    /// <summary>
    /// Fills LocalResVersion from the JSON saved under "Res" and may overwrite ConstData's
    /// versions. Running it twice on the same dictionary would throw on Dictionary.Add with
    /// repeated keys, which the iIsInit check in getInstance prevents.
    /// </summary>
    public void InitData()
    {
        string localJsonData = PlayerPrefs.GetString("Res", string.Empty);
        JsonData localData = JsonSimpleMapper.ToObject(localJsonData);
        ParseVersionFile(localData, LocalResVersion);
        iIsInit = true;
    }

    /// <summary>
    /// A bundle in the local table that lists this file name takes priority over aL. Otherwise
    /// Resources loads the full path, streaming bundles load by folder and name, and Stream or Net
    /// return null for prefabs.
    /// </summary>
    public GameObject LoadPrefab(string aFullPath, ResourceLocation aL = ResourceLocation.Resource)
    {
        string name = IsLocalCache(GetFileName(aFullPath));
        if (string.IsNullOrEmpty(name))
        {
            if (aL == ResourceLocation.Resource)
            {
                return Resources.Load(aFullPath) as GameObject;
            }
            else
            {
                if (aL == ResourceLocation.Stream)
                {
                    return null;
                }
                else if (aL == ResourceLocation.StreamBundle)
                {
                    return LoadStreamAssetBundle(GetPath(aFullPath), GetFileName(aFullPath)) as GameObject;
                }
                else
                {
                    return null;
                }
            }
        }
        else
        {
            return LoadCache(name, GetFileName(aFullPath)) as GameObject;
        }
    }

    public Texture2D LoadTexture(string aFullPath, ResourceLocation aL = ResourceLocation.Resource)
    {
        string name = IsLocalCache(GetFileName(aFullPath));
        if (string.IsNullOrEmpty(name))
        {
            if (aL == ResourceLocation.Resource)
            {
                return Resources.Load(aFullPath) as Texture2D;
            }
            else
            {
                // aFullPath is used as the URL exactly as given, so it must include a prefix such
                // as StreamPath().
                if (aL == ResourceLocation.Stream)
                {
                    WWW www = LoadStream(aFullPath);
                    return www.texture;
                }
                else if (aL == ResourceLocation.StreamBundle)
                {
                    return LoadStreamAssetBundle(GetPath(aFullPath), GetFileName(aFullPath)) as Texture2D;
                }
                else
                {
                    return null;
                }
            }
        }
        else
        {
            return LoadCache(name, GetFileName(aFullPath)) as Texture2D;
        }
    }

    /// <summary>
    /// Uses the same lookup order as LoadPrefab; a missing or non-text asset makes the cast return
    /// null, so .text throws NullReferenceException.
    /// </summary>
    public string LoadText(string aFullPath, ResourceLocation aL = ResourceLocation.Resource)
    {
        string name = IsLocalCache(GetFileName(aFullPath));
        if (string.IsNullOrEmpty(name))
        {
            if (aL == ResourceLocation.Resource)
            {
                return (Resources.Load(aFullPath) as TextAsset).text;
            }
            else
            {
                if (aL == ResourceLocation.Stream)
                {
                    WWW www = LoadStream(aFullPath);
                    return www.text;
                }
                else if (aL == ResourceLocation.StreamBundle)
                {
                    return (LoadStreamAssetBundle(GetPath(aFullPath), GetFileName(aFullPath)) as TextAsset).text;
                }
                else
                {
                    return null;
                }
            }
        }
        else
        {
            return (LoadCache(name, GetFileName(aFullPath)) as TextAsset).text;
        }
    }

    /// <summary>
    /// Loops on isDone until the load ends, so the caller is blocked the whole time; a null or
    /// empty path returns null.
    /// </summary>
    private WWW LoadStream(string aStreamPath)
    {
        if (string.IsNullOrEmpty(aStreamPath))
        {
            return null;
        }
        WWW w = new WWW(aStreamPath);
        while (!w.isDone) { }
        return w;
    }

    private UnityEngine.Object LoadStreamAssetBundle(string aStreamPath, string aName)
    {
        if (string.IsNullOrEmpty(aStreamPath) || string.IsNullOrEmpty(aName))
        {
            return null;
        }
        // Version 0 is the cache version, so a bundle already cached at that url and version is
        // read from the cache.
        WWW www = WWW.LoadFromCacheOrDownload(aStreamPath, 0);
        while (!www.isDone) { }
        AssetBundle bundle = www.assetBundle;
        if (bundle != null)
        {
            UnityEngine.Object obj = bundle.Load(aName);
            // Unload(false) frees the bundle but keeps the loaded asset, so the returned object
            // stays usable.
            bundle.Unload(false);
            www.Dispose();
            return obj;
        }
        www.Dispose();
        return null;
    }

    /// <summary>
    /// aResPacket is a key of LocalResVersion; the bundle's url and Ver form the cache key, so
    /// after UpdateLocalVersionFile raises Ver, the next load downloads the new bundle.
    /// </summary>
    private UnityEngine.Object LoadCache(string aResPacket, string aName)
    {
        if (string.IsNullOrEmpty(aResPacket) || string.IsNullOrEmpty(aName))
        {
            return null;
        }
        ResourcePacket packet = null;
        LocalResVersion.TryGetValue(aResPacket, out packet);
        if (packet != null)
        {
            WWW www = WWW.LoadFromCacheOrDownload(packet.UrlName, packet.Ver);
            while (!www.isDone) { }
            AssetBundle bundle = www.assetBundle;
            if (bundle != null)
            {
                UnityEngine.Object obj = bundle.Load(aName);
                bundle.Unload(false);
                www.Dispose();
                return obj;
            }
            www.Dispose();
            return null;
        }
        return null;
    }

    /// <summary>
    /// Searches every local bundle's ResName for aName and returns the key of the first match, or
    /// an empty string when none matches. For example, a packet keyed "ui.bundle" that lists "icon"
    /// gives "ui.bundle" for "icon".
    /// </summary>
    private string IsLocalCache(string aName)
    {
        if (string.IsNullOrEmpty(aName))
        {
            return string.Empty;
        }
        foreach (KeyValuePair<string, ResourcePacket> pair in LocalResVersion)
        {
            for (int i = 0; i < pair.Value.ResName.Length; i++)
            {
                if (aName.Equals(pair.Value.ResName[i]))
                {
                    return pair.Key;
                }
            }
        }
        return string.Empty;
    }
    #region CheckUpdate
    public AbsNetController Controller;
    public GameObject UMTarget;
    public string UMUpdateFun;
    public string UMDownloadFun;
    public string UMFinishedFun;

    private string NeedDownloadUrl = string.Empty;

    /// <summary>
    /// The three names passed to DoRequest are methods of this class, which SendMessage calls on
    /// this object; the params are the main version, the side version and a fixed string.
    /// </summary>
    public void CheckUpdate(
        AbsNetController aController, 
        GameObject aTarget, string aUMUpdateFun, string aUMDownloadFun, string aUMFinishedFun)
    {
        this.Controller = aController;
        this.UMTarget = aTarget;
        this.UMUpdateFun = aUMUpdateFun;
        this.UMDownloadFun = aUMDownloadFun;
        this.UMFinishedFun = aUMFinishedFun;

        Controller.Connection().DoRequest(gameObject, "UpdateComplete", "UpdateError", "NetError", 
            NetworkSetting.URL_METHODS[1].id,
            ConstData.mMainVersion, ConstData.mSideVersion, "VELTATO");
    }

    /// <summary>
    /// A non-empty newGame value means a whole new package must be fetched, so the bundle
    /// comparison is skipped and only UMDownloadFun is sent.
    /// </summary>
    public void UpdateComplete(BaseServerPacket aBSP)
    {
        UpdateResponsePacket rp = aBSP as UpdateResponsePacket;
        //check to the new pkg download url
        NeedDownloadUrl = AbsJsonObject.ReadString("newGame", rp.tUpdateJD);
        if (!string.IsNullOrEmpty(NeedDownloadUrl))
        {
            if (UMTarget != null)
            {
                UMTarget.SendMessage(this.UMDownloadFun, SendMessageOptions.DontRequireReceiver);
            }
            return;
        }

        // When a packet table is present, the server versions are compared and UMUpdateFun is
        // sent; downloading starts only when DownLoadRes is called.
        if (rp.tUpdateJD["packet"] != null)
        {
            ParseVersionFile(rp.tUpdateJD["packet"], ServerResVersion);
            CompareVersion();
            if (UMTarget != null)
            {
                UMTarget.SendMessage(this.UMUpdateFun, SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            if (UMTarget != null)
            {
                UMTarget.SendMessage(this.UMFinishedFun, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public void UpdateError(BaseServerPacket aBSP)
    {
    }

    /// <summary>
    /// A network failure is reported as finished, so the caller carries on with the current local
    /// bundles.
    /// </summary>
    public void NetError(string aErrorMessage)
    {
        if (UMTarget != null)
        {
            UMTarget.SendMessage(this.UMFinishedFun, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Takes one queued name per call and calls itself again from the download callback, so
    /// downloads run in sequence. An empty queue saves the version table and sends UMFinishedFun; a
    /// queued name with no server entry ends the chain without any message.
    /// </summary>
    public void DownLoadRes()
    {
        if (NeedDownFiles.Count == 0)
        {
            UpdateLocalVersionFile();

            if (UMTarget != null)
            {
                UMTarget.SendMessage(this.UMFinishedFun, SendMessageOptions.DontRequireReceiver);
            }
            return;
        }
        string file = NeedDownFiles[0];
        NeedDownFiles.RemoveAt(0);
        ResourcePacket packet = null;
        ServerResVersion.TryGetValue(file, out packet);
        if (packet != null)
        {
            // The queued key, which is a bundle url, is downloaded at the server's version.
            StartCoroutine(DownLoad(file, packet.Ver,
            delegate(WWW w)
            {
                ReplaceLocalRes(file, w.bytes);
                DownLoadRes();
            }));
        }
    }

    private void ReplaceLocalRes(string fileName, byte[] data)
    {

    }

    /// <summary>
    /// Does nothing unless CompareVersion queued something. Server entries that are missing locally
    /// or have another version are copied in, with ResName cloned so the two tables share no array.
    /// The whole table, plus the url, is then saved under "Res" for InitData.
    /// </summary>
    private void UpdateLocalVersionFile()
    {
        if (NeedUpdateLocalVersionFile)
        {
            foreach (KeyValuePair<string, ResourcePacket> pair in ServerResVersion)
            {
                ResourcePacket packet = null;
                LocalResVersion.TryGetValue(pair.Value.UrlName, out packet);
                if (packet == null || packet.Ver != pair.Value.Ver)
                {
                    ResourcePacket newPacket = new ResourcePacket();
                    newPacket.Ver = pair.Value.Ver;
                    newPacket.UrlName = pair.Value.UrlName;
                    newPacket.ResName = pair.Value.ResName.Clone() as string[];
                    LocalResVersion[newPacket.UrlName] = newPacket;
                }
            }

            ResourcePacket[] packets = new ResourcePacket[LocalResVersion.Count];
            int i = 0;
            foreach (KeyValuePair<string, ResourcePacket> pair in LocalResVersion)
            {
                packets[i] = pair.Value;
                i++;
            }
            string body = string.Empty;
            body = AbsJsonObject.AddArrayAttr(body, "res", packets);
            if (!string.IsNullOrEmpty(UpdateUrl))
            {
                body = AbsJsonObject.AddAttr(body, "url", UpdateUrl);
            }
            body = AbsJsonObject.AddObjMark(body);
            PlayerPrefs.SetString("Res", body);
        }
    }
    #endregion
    private Dictionary<string, ResourcePacket> LocalResVersion;
    private Dictionary<string, ResourcePacket> ServerResVersion;
    private List<string> NeedDownFiles;
    private bool NeedUpdateLocalVersionFile = false;

    /// <summary>
    /// Queues every server bundle that is absent locally or has a higher Ver: with local 3, server
    /// 4 queues the bundle, while server 3 or 2 does not.
    /// </summary>
    private void CompareVersion()
    {
        foreach (KeyValuePair<string, ResourcePacket> sp in ServerResVersion)
        {
            //server
            string sKey = sp.Key;
            int sVer = sp.Value.Ver;
            if (!LocalResVersion.ContainsKey(sKey))
            {
                NeedDownFiles.Add(sKey);
                continue;
            }
            ResourcePacket lp = null;
            LocalResVersion.TryGetValue(sKey, out lp);
            int lVer = lp.Ver;
            if (sVer > lVer)
            {
                NeedDownFiles.Add(sKey);
            }
        }
        NeedUpdateLocalVersionFile = NeedDownFiles.Count > 0 ? true : false;
    }

    /// <summary>
    /// Reads the res array into dict keyed by url; Dictionary.Add throws if a url repeats or is
    /// already present. Optional url, mMV and mSV set UpdateUrl and ConstData's main and side
    /// versions, with -1 when unreadable.
    /// </summary>
    private void ParseVersionFile(JsonData aRoot, Dictionary<string, ResourcePacket> dict)
    {
        if (aRoot == null || aRoot.Count == 0)
        {
            return;
        }
        JsonData rarray = aRoot;
        if (rarray["res"] != null)
        {
            for (int i = 0; i < rarray["res"].Count; i++)
            {
                ResourcePacket aPacket = new ResourcePacket();
                aPacket.ReadJson(rarray["res"][i]);
                dict.Add(aPacket.UrlName, aPacket);
            }
        }

        if (rarray["url"] != null)
        {
            UpdateUrl = AbsJsonObject.ReadString("url", rarray);
        }

        if(rarray["mMV"] != null)
        {
            ConstData.mMainVersion = AbsJsonObject.ReadInt("mMV", rarray, -1);
        }

        if(rarray["mSV"] != null)
        {
            ConstData.mSideVersion = AbsJsonObject.ReadInt("mSV", rarray, -1);
        }
    }

    /// <summary>
    /// Downloads into Unity's cache under the url and version, the same key LoadCache reads; the
    /// WWW is disposed after finishFun returns, so the callback must copy what it needs first.
    /// </summary>
    private IEnumerator DownLoad(string url, int ver, HandleFinishDownload finishFun)
    {
        WWW www = WWW.LoadFromCacheOrDownload(url, ver);
        yield return www;
        if (finishFun != null)
        {
            finishFun(www);
        }
        www.Dispose();
    }

    /// <summary>
    /// Returns the part after the last '/', so "a/b/c.png" gives "c.png"; with no '/' it returns
    /// the whole string, since Split always yields at least one element.
    /// </summary>
    public static string GetFileName(string aFull)
    {
        if (aFull != null && aFull.Length > 0)
        {
            string[] strs = aFull.Split('/');
            if (strs.Length > 0)
            {
                return strs[strs.Length - 1];
            }
            return string.Empty;
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns the text after the last '.', so "b.c.png" gives "png"; with no '.', LastIndexOf is
    /// -1 and the whole string comes back.
    /// </summary>
    public static string GetFex(string aFull)
    {
        if (aFull != null && aFull.Length > 0)
        {
            return aFull.Substring(aFull.LastIndexOf('.') + 1);
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns the text before the last '/', so "a/b/c" gives "a/b"; with no '/', Substring(0, -1)
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    public static string GetPath(string aFull)
    {
        if (aFull != null && aFull.Length > 0)
        {
            return aFull.Substring(0, aFull.LastIndexOf('/'));
        }
        return string.Empty;
    }
};
