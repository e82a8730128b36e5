/*
 * Resource update, bundle download, atlas download, archive unpacking, loading scenes and the
 * OBVATO loader are checked here against a ResourceServer that serves whatever files a test writes
 * into its own folder under PersistentDir. The constructor creates that folder and server and
 * moves temporaryCachePath beside it, and Dispose puts dataPath and temporaryCachePath back. Tests
 * that read game data point Application.dataPath at a fake Assets folder first. Downloads and
 * unpacking run beside the engine loop, so tests pump frames with RunUntil until the screen or
 * callback under test shows the outcome.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using Microsoft.Data.Sqlite;
using UnityEngine;
using Xunit;

/// <summary>The update check's connection, as the screen that starts it holds one.</summary>
public class UpdateCheckNet : AbsNetController
{
    /// <summary>
    /// StartUpdateCheck calls this before handing the controller to CheckUpdate, so the connection
    /// must already be stored in the inherited iConnection field by then.
    /// </summary>
    public void Connect(string url)
    {
        iConnection = gameObject.AddComponent<GameConnection>();
        iConnection.InitConnection(GamePacketsFactory.CreateF(), url);
    }

    /// <summary>
    /// Errors are dropped here. When the server has no version file, the check still ends by
    /// sending OnUpdateFinished to the view.
    /// </summary>
    public override void NetError(string aErrorMessage) { }
}

/// <summary>The update screen: it starts the download when an update is found, as its button would.</summary>
public class UpdateCheckView : MonoBehaviour
{
    /// <summary>
    /// This records the order in which the view received the messages. The tests compare the whole
    /// sequence, not just membership.
    /// </summary>
    public List<string> Calls = new List<string>();
    /// <summary>
    /// CheckUpdate calls these three methods by the names StartUpdateCheck passes to it, so
    /// renaming one breaks the check. Starting DownLoadRes from here is why "update" comes before
    /// "finished" when a newer packet exists.
    /// </summary>
    void OnUpdateFound() { Calls.Add("update"); ResourceManager1.getInstance().DownLoadRes(); }
    void OnNewGame() { Calls.Add("newGame"); }
    void OnUpdateFinished() { Calls.Add("finished"); }
}

/// <summary>
/// Resource update and download, asset bundles, unzip and loading screens, against a resource
/// server on 127.0.0.1 over a folder each test fills.
/// </summary>
public class ResourceTests : EngineTest
{
    /// <summary>
    /// The field initializers run before the constructor body, so these hold the original paths
    /// before temporaryCachePath is changed there. Dispose restores them from these fields.
    /// </summary>
    readonly string m_ServerDir;
    readonly ResourceServer m_Server;
    readonly string m_DataPath = Application.dataPath;
    readonly string m_CachePath = Application.temporaryCachePath;

    public ResourceTests()
    {
        m_ServerDir = Path.Combine(PersistentDir, "server");
        Directory.CreateDirectory(m_ServerDir);
        m_Server = new ResourceServer(m_ServerDir);
        // The cache is moved into the test folder, so the DD_AdditionalData unpacked by the bundle
        // download lands there.
        Application.temporaryCachePath = Path.Combine(PersistentDir, "cache");
    }

    public override void Dispose()
    {
        m_Server.Dispose();
        Application.dataPath = m_DataPath;
        Application.temporaryCachePath = m_CachePath;
        base.Dispose();
    }

    /// <summary>Runs frames until done() holds; downloads and unpacking run beside the loop.</summary>
    static void RunUntil(Func<bool> done)
    {
        // Each pass runs one frame and sleeps 5 ms so background work can progress. The loop stops
        // once about 10 seconds have elapsed.
        Stopwatch watch = Stopwatch.StartNew();
        while (!done() && watch.Elapsed.TotalSeconds < 10)
        {
            Engine.Frame();
            Thread.Sleep(5);
        }
        // done() is checked once more here, so a condition first met on the final pass still
        // passes. Otherwise the failure reads "timed out".
        Assert.True(done(), "timed out");
    }

    /// <summary>A zip holding the given entries (name, text); a name ending in "/" is a folder.</summary>
    static byte[] Zip(params string[] namesAndTexts)
    {
        // The archive is opened with leaveOpen true, and ToArray is only called after it is
        // disposed, which is when the entries and directory are written out. The arguments go in
        // pairs, for example Zip("bad", "words") gives one entry "bad" holding "words". An odd
        // count would index past the end.
        MemoryStream ms = new MemoryStream();
        using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            for (int i = 0; i < namesAndTexts.Length; i += 2)
                using (StreamWriter w = new StreamWriter(zip.CreateEntry(namesAndTexts[i]).Open()))
                    w.Write(namesAndTexts[i + 1]);
        return ms.ToArray();
    }

    void Serve(string name, byte[] data)
    {
        // Parent folders are created, so nested names such as "MapBundle/forest.unity3d" can be
        // served. An existing file is overwritten.
        string path = Path.Combine(m_ServerDir, name);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, data);
    }

    void Serve(string name, string text) { Serve(name, Encoding.UTF8.GetBytes(text)); }

    // ---- ResourceManager1: the update check and the download of newer packets ----

    UpdateCheckView StartUpdateCheck()
    {
        UpdateCheckNet net = new GameObject("net").AddComponent<UpdateCheckNet>();
        net.Connect(m_Server.Url + "update");
        UpdateCheckView view = new GameObject("updateView").AddComponent<UpdateCheckView>();
        ResourceManager1.getInstance().CheckUpdate(net, view.gameObject, "OnUpdateFound", "OnNewGame", "OnUpdateFinished");
        // The wait also stops on "newGame", because that reply never leads to "finished".
        RunUntil(() => view.Calls.Contains("finished") || view.Calls.Contains("newGame"));
        return view;
    }

    [Fact]
    public void UpdateCheck_DownloadsTheNewerPacket_AndRecordsItsVersion()
    {
        Serve("ui.unity3d", Zip("bad", "words"));
        // The reply lists one resource packet at version 2, whose url is the ui.unity3d just
        // served.
        Serve("update", "{\"result\":{\"packet\":{\"res\":[{\"ver\":2,\"url\":\"" + m_Server.Url + "ui.unity3d\",\"resName\":[\"bad\"]}]}}}");

        UpdateCheckView view = StartUpdateCheck();

        Assert.Equal(new[] { "update", "finished" }, view.Calls);
        Assert.Contains("/ui.unity3d", m_Server.Requests);

        // A new manager reads the recorded version and finds nothing newer to download.
        UnityEngine.Object.Destroy(GameObject.Find("ResourceManager"));
        Engine.Frame();
        m_Server.Requests.Clear();
        view = StartUpdateCheck();
        Assert.Equal(new[] { "update", "finished" }, view.Calls);
        Assert.DoesNotContain("/ui.unity3d", m_Server.Requests);
    }

    [Fact]
    public void UpdateCheck_ReplyWithoutPackets_FinishesWithoutDownloading()
    {
        Serve("update", "{\"result\":{}}");

        UpdateCheckView view = StartUpdateCheck();

        Assert.Equal(new[] { "finished" }, view.Calls);
    }

    [Fact]
    public void UpdateCheck_NewGameAddress_AsksForTheNewGame()
    {
        Serve("update", "{\"result\":{\"newGame\":\"" + m_Server.Url + "game.apk\"}}");

        UpdateCheckView view = StartUpdateCheck();

        Assert.Equal(new[] { "newGame" }, view.Calls);
    }

    [Fact]
    public void UpdateCheck_ServerWithoutVersionFile_FinishesAsNetError()
    {
        // Nothing named "update" is served, so the request fails, yet the view still gets only
        // "finished".
        UpdateCheckView view = StartUpdateCheck();

        Assert.Equal(new[] { "finished" }, view.Calls);
    }

    [Fact]
    public void LoadText_ReadsFromTheLocationAsked()
    {
        string data = Path.Combine(PersistentDir, "Assets");
        Directory.CreateDirectory(Path.Combine(data, "Resources", "Data"));
        Directory.CreateDirectory(Path.Combine(data, "StreamingAssets"));
        Application.dataPath = data;
        File.WriteAllText(Path.Combine(data, "Resources", "Data", "bad.txt"), "in resources");
        File.WriteAllText(Path.Combine(data, "StreamingAssets", "bad.txt"), "in streaming");
        File.WriteAllBytes(Path.Combine(data, "StreamingAssets", "words.bundle"), Zip("bad", "in bundle"));
        string stream = "file://" + Application.streamingAssetsPath + "/";
        ResourceManager1 manager = ResourceManager1.getInstance();

        // By default "Data/bad" resolves to Resources/Data/bad.txt, taken without its extension.
        // Stream reads a file URL. StreamBundle takes "words.bundle/bad" as a bundle followed by
        // an entry name inside it. Net returns null here.
        Assert.Equal("in resources", manager.LoadText("Data/bad"));
        Assert.Equal("in streaming", manager.LoadText(stream + "bad.txt", ResourceManager1.ResourceLocation.Stream));
        Assert.Equal("in bundle", manager.LoadText(stream + "words.bundle/bad", ResourceManager1.ResourceLocation.StreamBundle));
        Assert.Null(manager.LoadText("Data/bad", ResourceManager1.ResourceLocation.Net));
    }

    // ---- DDAssetBundleDownload: the additional data zip ----

    /// <summary>The game's data folder with the version databases the download reads.</summary>
    void UseVersionDatabases(int totalVersion, params string[] bundlePaths)
    {
        // Two SQLite databases saved as .bytes under Resources/Binary/DB are built here. FileList
        // gets one row per bundle path, each typed as GameObject with size 2048. AssetBundle holds
        // the single TotalVersion. The tests serve "<version>.zip" at the server root and pass
        // only that root as the zip path.
        string data = Path.Combine(PersistentDir, "Assets");
        string db = Path.Combine(data, "Resources", "Binary", "DB");
        Directory.CreateDirectory(db);
        Application.dataPath = data;
        List<string> files = new List<string> { "CREATE TABLE FileList (Path TEXT, Type TEXT, Size INTEGER)" };
        foreach (string p in bundlePaths) files.Add("INSERT INTO FileList VALUES ('" + p + "', 'UnityEngine.GameObject', 2048)");
        Sql(Path.Combine(db, "AssetBundleList.bytes"), files.ToArray());
        Sql(Path.Combine(db, "GameVersion.bytes"), "CREATE TABLE AssetBundle (TotalVersion INTEGER)", "INSERT INTO AssetBundle VALUES (" + totalVersion + ")");
    }

    static void Sql(string file, params string[] statements)
    {
        // Pooling is off, so no pooled handle keeps the database file open after this block closes
        // the connection.
        using (SqliteConnection c = new SqliteConnection("Data Source=" + file + ";Pooling=False"))
        {
            c.Open();
            foreach (string s in statements)
                using (SqliteCommand cmd = c.CreateCommand()) { cmd.CommandText = s; cmd.ExecuteNonQuery(); }
        }
    }

    /// <summary>The download scene as it holds DDAssetBundleDownload and its screen.</summary>
    class DownloadScene
    {
        /// <summary>
        /// These are the screen objects the download writes to. The tests treat either errorPivot
        /// or relaunch becoming active as the end of the download.
        /// </summary>
        public UIProgressBar bar = new GameObject("bar").AddComponent<UIProgressBar>();
        public UILabel label = new GameObject("label").AddComponent<UILabel>();
        public GameObject errorPivot = new GameObject("error");
        public UILabel errorLabel = new GameObject("errorLabel").AddComponent<UILabel>();
        public GameObject relaunch = new GameObject("relaunch");

        public DownloadScene(string zipUrl)
        {
            errorPivot.SetActive(false);
            relaunch.SetActive(false);
            // DDAssetBundleDownload is found by name in the assembly of DDAssetBundle, and its
            // public fields are set by name. If a field is renamed, GetField returns null and the
            // SetValue call throws. The fields are set in the same frame as AddComponent, before
            // any further Engine.Frame.
            Type type = typeof(DDAssetBundle).Assembly.GetType("DDAssetBundleDownload");
            Component c = new GameObject("download").AddComponent(type);
            type.GetField("m_ProgressBar").SetValue(c, bar);
            type.GetField("m_DownloadTargetLabel").SetValue(c, label);
            type.GetField("m_ErrorPivot").SetValue(c, errorPivot);
            type.GetField("m_ErrorLabel").SetValue(c, errorLabel);
            type.GetField("m_RelaunchButton").SetValue(c, relaunch);
            type.GetField("m_strZipPath").SetValue(c, zipUrl);
        }
    }

    [Fact]
    public void AssetBundleDownload_UnpacksTheZipAndCachesEveryBundle()
    {
        UseVersionDatabases(1, "UI/Lobby", "Atlas/Icons");
        Serve("1.zip", ZipOfBundles("UI/Lobby", "Atlas/Icons"));

        DownloadScene scene = new DownloadScene(m_Server.Url);
        RunUntil(() => scene.relaunch.activeSelf || scene.errorPivot.activeSelf);

        Assert.False(scene.errorPivot.activeSelf);
        // Two FileList rows give "(2/2)". Each bundle is cached under DD_AdditionalData at its
        // asset path with .unity3d added.
        Assert.Equal("Complete (2/2)", scene.label.text);
        string folder = Path.Combine(Application.temporaryCachePath, "DD_AdditionalData");
        Assert.True(File.Exists(Path.Combine(folder, "UI", "Lobby.unity3d")));
        Assert.True(File.Exists(Path.Combine(folder, "Atlas", "Icons.unity3d")));
    }

    /// <summary>The additional data zip: a bundle per asset path, at that path with .unity3d, holding the asset.</summary>
    static byte[] ZipOfBundles(params string[] assets)
    {
        // Each outer entry is named after the asset path with its extension changed to .unity3d
        // and holds an inner zip with the asset's file name. For example,
        // "Sound/BGM/BGM_Title.wav" becomes entry "Sound/BGM/BGM_Title.unity3d" holding
        // "BGM_Title.wav". That outer name matches the FileList path "Sound/BGM/BGM_Title" plus
        // .unity3d.
        MemoryStream ms = new MemoryStream();
        using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            foreach (string asset in assets)
                using (Stream s = zip.CreateEntry(Path.ChangeExtension(asset, ".unity3d")).Open())
                {
                    byte[] bundle = Zip(Path.GetFileName(asset), "asset");
                    s.Write(bundle, 0, bundle.Length);
                }
        return ms.ToArray();
    }

    [Fact]
    public void AssetBundleDownload_LeavesEveryBundleCached_SoTheyLoadByPath()
    {
        UseVersionDatabases(1, "Sound/BGM/BGM_Title");
        Serve("1.zip", ZipOfBundles("Sound/BGM/BGM_Title.wav"));
        DownloadScene scene = new DownloadScene(m_Server.Url);
        RunUntil(() => scene.relaunch.activeSelf || scene.errorPivot.activeSelf);

        // Both statics are reached by reflection, with the method names spelled as they appear in
        // the type. The enumerator from LoadAssetBundle(null) is run to completion by MoveNext
        // alone, with no engine frames in between, before Load is asked for the clip.
        Type type = typeof(DDAssetBundle).Assembly.GetType("DDAssetBundleDownload");
        Assert.True((bool)type.GetMethod("IsAssetBundeVersionDownloaded").Invoke(null, null));
        System.Collections.IEnumerator load = (System.Collections.IEnumerator)type.GetMethod("LoadAssetBundle").Invoke(null, new object[] { null });
        while (load.MoveNext()) { }
        Assert.IsType<AudioClip>(DDAssetBundle.Load("Sound/BGM/BGM_Title"));
    }

    [Fact]
    public void AssetBundleDownload_ZipMissing_ShowsTheErrorScreen()
    {
        // No 1.zip is served, so the download fails. The error screen shows and the relaunch
        // button stays hidden.
        UseVersionDatabases(1, "UI/Lobby");

        DownloadScene scene = new DownloadScene(m_Server.Url);
        RunUntil(() => scene.relaunch.activeSelf || scene.errorPivot.activeSelf);

        Assert.True(scene.errorPivot.activeSelf);
        Assert.False(scene.relaunch.activeSelf);
        Assert.Contains("Check the storage space", scene.errorLabel.text);
    }

    // ---- OldAssetBundleManager: atlas textures downloaded for the atlases under Resources/Atlas ----

    OldAssetBundleManager StartAtlasDownload(params string[] atlases)
    {
        // An empty .prefab file under Resources/Atlas marks an atlas as present. The matching
        // registered prefab gives it a UIAtlas with a material.
        string folder = Path.Combine(PersistentDir, "Assets", "Resources", "Atlas");
        Directory.CreateDirectory(folder);
        Application.dataPath = Path.Combine(PersistentDir, "Assets");
        foreach (string atlas in atlases)
        {
            File.WriteAllText(Path.Combine(folder, atlas + ".prefab"), "");
            Engine.RegisterPrefab("Atlas/" + atlas, go => go.AddComponent<UIAtlas>().spriteMaterial = new Material());
        }
        OldAssetBundleManager manager = new GameObject("atlases").AddComponent<OldAssetBundleManager>();
        manager.m_strAtlasUrl = m_Server.Url;
        // One frame runs before Set_AtlasTexture so the manager's start-up has happened first.
        Engine.Frame();
        manager.Set_AtlasTexture("Loading", new GameObject("label").AddComponent<UILabel>());
        return manager;
    }

    [Fact]
    public void AtlasDownload_FetchesTheBundleOfEachKnownAtlas()
    {
        Serve("BGUI.unity3d", Zip("BGUI.png", "png"));
        Serve("MenuUI.unity3d", Zip("MenuUI.png", "png"));

        // "Unlisted" has a prefab but is not one of the atlases fetched. After two requests
        // arrive, another half second passes so that any third request would show. The request
        // order is not fixed, so the requests are sorted before comparing.
        StartAtlasDownload("BGUI", "MenuUI", "Unlisted");
        RunUntil(() => m_Server.Requests.Count == 2);
        RunSeconds(0.5f);

        Assert.Equal(new[] { "/BGUI.unity3d", "/MenuUI.unity3d" }, m_Server.Requests.OrderBy(r => r));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AtlasDownload_MissingBundle_FailsWithTheError()
    {
        StartAtlasDownload("BGUI");
        // No bundle is served, so the manager fails and the first error logged carries the 404.
        RunUntil(() => Engine.Errors.Count > 0);

        Assert.Contains("404", Engine.Errors[0].Message);
    }

    // ---- UnZipAndroid: the bundled archive unpacked into the persistent data folder ----

    UnZipAndroid StartUnzip(List<string> finished)
    {
        // The UI fields are filled before the first frame, and startLoad runs a frame after that.
        UnZipAndroid unzip = new GameObject("unzip").AddComponent<UnZipAndroid>();
        unzip.UnZipView = new GameObject("view");
        unzip.text = new GameObject("text").AddComponent<UILabel>();
        unzip.mSlider = new GameObject("slider").AddComponent<UISlider>();
        unzip.jiankangsp = new GameObject("notice");
        unzip.mOnUnzipFinished = () => finished.Add("finished");
        Engine.Frame();
        unzip.startLoad();
        Engine.Frame();
        // The Java side copies the archive to Unzip.zip and then tells the script to unpack it.
        return unzip;
    }

    static void Make7z(string archive, string folder)
    {
        // 7z runs inside the folder, so the archive holds "Data" as its top folder, the same as
        // the zip case. Its output is read before WaitForExit so a full pipe cannot stall it, and
        // a non-zero exit fails the test.
        ProcessStartInfo info = new ProcessStartInfo("7z", "a -t7z \"" + archive + "\" Data") { WorkingDirectory = folder, RedirectStandardOutput = true };
        using (Process p = Process.Start(info)) { p.StandardOutput.ReadToEnd(); p.WaitForExit(); Assert.Equal(0, p.ExitCode); }
    }

    [Theory]
    [InlineData("zip")]
    [InlineData("7z")]
    public void UnZip_UnpacksTheArchiveIntoPlace(string kind)
    {
        // The 7z archive is written under the same name, Unzip.zip, so the unpacker gets one name
        // for both formats and must handle each.
        string archive = Path.Combine(PersistentDir, "Unzip.zip");
        if (kind == "zip")
        {
            File.WriteAllBytes(archive, Zip("Data/", "", "Data/lua.txt", "print(1)", "Data/ui/", "", "Data/ui/main.xml", "<ui/>"));
        }
        else
        {
            string src = Path.Combine(PersistentDir, "src");
            Directory.CreateDirectory(Path.Combine(src, "Data", "ui"));
            File.WriteAllText(Path.Combine(src, "Data", "lua.txt"), "print(1)");
            File.WriteAllText(Path.Combine(src, "Data", "ui", "main.xml"), "<ui/>");
            Make7z(archive, src);
        }
        List<string> finished = new List<string>();
        UnZipAndroid unzip = StartUnzip(finished);

        // The "startUnZip" message the Java side would send is sent here directly.
        unzip.gameObject.SendMessage("startUnZip", "");
        RunUntil(() => finished.Count > 0);

        // Unpacked files land under PersistentDir/Data. The archive is deleted, the view is hidden
        // and the slider reaches 1.
        Assert.Equal("print(1)", File.ReadAllText(Path.Combine(PersistentDir, "Data", "lua.txt")));
        Assert.Equal("<ui/>", File.ReadAllText(Path.Combine(PersistentDir, "Data", "ui", "main.xml")));
        Assert.False(File.Exists(archive));
        Assert.False(unzip.UnZipView.activeSelf);
        Assert.Equal(1f, unzip.mSlider.value);
    }

    [Fact]
    public void UnZip_ArchiveWithoutFiles_StopsWithoutFinishing()
    {
        string archive = Path.Combine(PersistentDir, "Unzip.zip");
        // The archive holds only a folder entry. It is still deleted, but the finish callback
        // never runs and the view stays open.
        File.WriteAllBytes(archive, Zip("Data/", ""));
        List<string> finished = new List<string>();
        UnZipAndroid unzip = StartUnzip(finished);

        unzip.gameObject.SendMessage("startUnZip", "");
        RunUntil(() => !File.Exists(archive));
        RunSeconds(0.5f);

        Assert.Empty(finished);
        Assert.True(unzip.UnZipView.activeSelf);
    }

    // ---- Loading screens ----

    [Fact]
    public void LoadingScene_LoadsTheSceneNamedByTheButton_AfterTwoSeconds()
    {
        Scenes.Register();
        int succeeded = 0;
        LoadingScene.SuccedCallBack = () => succeeded++;
        LoadScene button = new GameObject("button").AddComponent<LoadScene>();
        button.m_strSceneName = "PreIntro";

        // Within 1.5 s the LoadScene scene is showing its ad controller but not yet the target. By
        // 2.5 s StartRoot from "PreIntro" is present and the loading objects are gone. The success
        // callback has run once and been cleared to null.
        button.OnClick();
        RunSeconds(1.5f);
        Assert.Equal("LoadScene", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("LoadingADController(Clone)"));
        Assert.Null(GameObject.Find("StartRoot"));

        RunSeconds(1f);
        Assert.NotNull(GameObject.Find("StartRoot"));
        Assert.Null(GameObject.Find("LoadingScene"));
        Assert.Null(GameObject.Find("LoadingADController(Clone)"));
        Assert.Equal(1, succeeded);
        Assert.Null(LoadingScene.SuccedCallBack);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EnterLoadScene_LoadsItsSceneByName()
    {
        Scenes.Register();
        EnterLoadScene enter = new GameObject("enter").AddComponent<EnterLoadScene>();
        enter.m_SliderPercentage = new GameObject("bar").AddComponent<UISprite>();
        enter.m_strSceneName = "PreIntro";

        // Two frames are enough to load the named scene, which also removes the object holding
        // EnterLoadScene.
        Engine.RunFrames(2);

        Assert.Equal("PreIntro", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("StartRoot"));
        Assert.Null(GameObject.Find("enter"));
        Assert.Empty(Engine.Errors);
    }

    // ---- OBVATO loader: downloads handed to their callbacks in order ----

    [Fact]
    public void Loader_HandsTheDownloadedBundleToTheCallback()
    {
        Serve("MapBundle/forest.unity3d", Zip("Map/forest.prefab.lightmap", "light"));
        List<OBVATO.LoaderResponse> responses = new List<OBVATO.LoaderResponse>();

        // The extra data given to LoadSQ comes back on the response. The loaded bundle stays in
        // garbageList until DestroyGarbage empties it, while loaderList is already empty once the
        // callback has run.
        OBVATO.Loader.LoadSQ(new OBVATO.LoaderRequest(m_Server.Url + "MapBundle/forest.unity3d", OBVATO.LoaderType.AssetBundle),
            r => responses.Add(r), "extra", null, null);
        RunUntil(() => responses.Count > 0);

        Assert.True(responses[0].isSuccessful);
        Assert.Equal("extra", responses[0].extraData);
        Assert.Equal("light", (responses[0].assetBundle.Load("Map/forest.prefab.lightmap") as TextAsset).text);
        Assert.Contains(responses[0].assetBundle, OBVATO.Loader.garbageList);
        OBVATO.Loader.DestroyGarbage();
        Assert.Empty(OBVATO.Loader.garbageList);
        Assert.Empty(OBVATO.Loader.loaderList);
    }

    [Fact]
    public void Loader_MissingFile_ReportsTheError()
    {
        List<OBVATO.LoaderResponse> responses = new List<OBVATO.LoaderResponse>();

        OBVATO.Loader.LoadSQ(new OBVATO.LoaderRequest(m_Server.Url + "missing.txt", OBVATO.LoaderType.Text),
            r => responses.Add(r), null, null, null);
        // A failed text load still reaches the callback, with isSuccessful false, the 404 in
        // error, no text, and its loader removed from loaderList.
        RunUntil(() => responses.Count > 0);

        Assert.False(responses[0].isSuccessful);
        Assert.Contains("404", responses[0].error);
        Assert.Null(responses[0].text);
        Assert.Empty(OBVATO.Loader.loaderList);
    }
}
