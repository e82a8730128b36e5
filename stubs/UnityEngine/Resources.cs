// Stand-in for the Unity engine's asset and storage services: Resources and TextAsset (files, typed by extension, under
// Assets/Resources), PlayerPrefs (kept in a file under Application.persistentDataPath), WWW/WWWForm
// (real HTTP and file://), AssetBundle (a zip of named assets, typed by extension), Caching, and the Android bridge
// (AndroidJavaClass: there is no Java platform here, so calls are recorded and answer nothing).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this(new byte[0]) { }
        public TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text)) { }
        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
        public byte[] bytes { get { return m_Bytes; } }
    }

    public static class Resources
    {
        static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

        static string FindFile(string path)
        {
            var full = Path.Combine(Root, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var name = Path.GetFileName(full);
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        /// <summary>
        /// A file under Assets/Resources is typed by its extension as a bundle's entry is: a sound, texture,
        /// material or clip file is a blank asset of its kind, any other a TextAsset; a prefab is its registered
        /// or blank object; other assets are blank ones named after the path.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            var file = FindFile(path);
            var kind = file == null ? null : AssetBundle.KindOf(file);
            if (kind != null && kind != typeof(TextAsset) && kind != typeof(GameObject))
            {
                if (!type.IsAssignableFrom(kind)) return null;
                type = kind;
            }
            else if (file != null && (type == typeof(Object) || type == typeof(TextAsset)))
                return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            if (type == typeof(TextAsset)) return null;
            // When no file or registered prefab matches the path, this still returns an object,
            // whereas Unity's Resources.Load returns null for a path that holds no asset.
            if (type == typeof(Object) || type == typeof(GameObject)) return Engine.Prefab(path);
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = Engine.Prefab(path);
                var c = go.GetComponent(type);
                if (c == null)
                {
                    bool was = Engine.BuildingPrefab; Engine.BuildingPrefab = true;
                    try { c = go.AddComponent(type); } finally { Engine.BuildingPrefab = was; }
                }
                return c;
            }
            if (type.IsAbstract) return null;
            // A missing file still gives a fresh blank instance of the requested type here, unlike
            // Unity, which returns null.
            var o = (Object)Activator.CreateInstance(type);
            o.name = Path.GetFileName(path);
            return o;
        }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        /// <summary>The assets directly in a folder under Assets/Resources: its files and the prefabs registered in it, by name.</summary>
        public static Object[] LoadAll(string path, Type type)
        {
            var dir = Path.Combine(Root, path);
            var folder = path.TrimEnd('/');
            var files = Directory.Exists(dir) ? Directory.GetFiles(dir).Select(f => Path.Combine(path, Path.GetFileNameWithoutExtension(f))) : Enumerable.Empty<string>();
            var prefabs = Engine.PrefabPaths.Where(p => Path.GetDirectoryName(p) == folder).OrderBy(p => p, StringComparer.Ordinal);
            return files.Concat(prefabs).Distinct().Select(p => Load(p, type)).Where(o => o != null).ToArray();
        }
        /// <summary>
        /// Unity unloads unused assets in the background and reports progress as it goes, but in
        /// this stub the returned operation is already done and nothing is freed.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
        /// <summary>
        /// This stub ignores the asset and frees nothing, unlike Unity, which unloads the given
        /// asset from memory.
        /// </summary>
        public static void UnloadAsset(Object asset) { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var p = line.Split('\t');
                        if (p.Length != 3) continue;
                        var key = Unescape(p[1]); var v = Unescape(p[2]);
                        s_Values[key] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
                    }
                return s_Values;
            }
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        /// <summary>Forgets what is in memory, so the next read comes from the file.</summary>
        public static void Reload() { s_Values = null; }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }
        /// <summary>
        /// Values reach the file only when Save is called, so a change that is never saved is lost
        /// once Reload runs.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, Values.Select(kv =>
                (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Escape(kv.Key) + "\t" +
                Escape(kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString())));
        }
    }

    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        public Dictionary<string, string> headers { get; } = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", m_Fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
        }
    }

    /// <summary>A download: file:// is read at once, http(s) runs in the background until isDone.</summary>
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        byte[] m_Bytes;
        volatile bool m_Done;
        public string url { get; }
        public string error { get; private set; }
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, (IDictionary)null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, (IDictionary)form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, (IDictionary)null) { }
        public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, (IDictionary)headers) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, (IDictionary)headers) { }
        WWW(string url, byte[] postData, IDictionary headers, string cacheAs = null)
        {
            this.url = url;
            m_CacheAs = cacheAs;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || !url.Contains("://"))
            {
                var path = url.Contains("://") ? url.Substring("file://".Length) : url;
                try { m_Bytes = File.ReadAllBytes(path); Cache(); }
                catch (Exception e) { error = e.Message; }
                m_Done = true;
                return;
            }
            lock (s_InFlightLock) s_InFlight++;
            Task.Run(async () =>
            {
                try
                {
                    var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                    if (postData != null) req.Content = new ByteArrayContent(postData);
                    if (headers != null)
                        foreach (DictionaryEntry h in headers)
                        {
                            string k = h.Key.ToString(), v = h.Value?.ToString() ?? "";
                            if (req.Content != null && k.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                                req.Content.Headers.TryAddWithoutValidation(k, v);
                            else req.Headers.TryAddWithoutValidation(k, v);
                        }
                    using (var resp = await s_Http.SendAsync(req))
                    {
                        m_Bytes = await resp.Content.ReadAsByteArrayAsync();
                        foreach (var h in resp.Headers.Concat(resp.Content.Headers)) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                        if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                        else Cache();
                    }
                }
                catch (Exception e) { error = e.InnerException?.Message ?? e.Message; }
                finally
                {
                    m_Done = true;
                    lock (s_InFlightLock) { s_InFlight--; Monitor.PulseAll(s_InFlightLock); }
                }
            });
        }
        static readonly object s_InFlightLock = new object();
        static int s_InFlight;
        /// <summary>
        /// A frame lasts its step of real time while a request is in flight, as the player's frames
        /// do: the loop waits up to that long for the replies, which then reach the next frame.
        /// </summary>
        internal static void WaitInFlight(float fSeconds)
        {
            DateTime until = DateTime.UtcNow.AddSeconds(fSeconds);
            lock (s_InFlightLock)
                while (s_InFlight > 0 && until > DateTime.UtcNow && Monitor.Wait(s_InFlightLock, until - DateTime.UtcNow)) { }
        }
        /// <summary>The cached copy when this file name has been downloaded at this version, else a download that is cached once it succeeds.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            var cached = Caching.PathOf(url, version);
            if (File.Exists(cached)) return new WWW("file://" + cached);
            return new WWW(url, null, null, cached);
        }
        /// <summary>
        /// The crc argument is ignored here, so no content check is made, whereas Unity verifies
        /// the CRC and fails the load on a mismatch.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return LoadFromCacheOrDownload(url, version); }
        readonly string m_CacheAs;
        /// <summary>Keeps what was fetched through LoadFromCacheOrDownload in the cache, whatever the URL's scheme.</summary>
        void Cache()
        {
            if (m_CacheAs == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(m_CacheAs));
            File.WriteAllBytes(m_CacheAs, m_Bytes);
        }

        public bool isDone { get { return m_Done; } }
        /// <summary>
        /// Progress here is only 0 before completion and 1 after it, unlike Unity, which reports
        /// fractions while the download runs.
        /// </summary>
        public float progress { get { return m_Done ? 1f : 0f; } }
        public float uploadProgress { get { return m_Done ? 1f : 0f; } }
        public int bytesDownloaded { get { return m_Done && m_Bytes != null ? m_Bytes.Length : 0; } }
        public byte[] bytes { get { return m_Done ? m_Bytes ?? new byte[0] : new byte[0]; } }
        public int size { get { return bytes.Length; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        public AssetBundle assetBundle { get { return m_Done && error == null ? AssetBundle.CreateFromMemoryImmediate(bytes) : null; } }
        /// <summary>
        /// This Dispose does nothing, so a background request keeps running, unlike Unity, where
        /// disposing a WWW aborts the download.
        /// </summary>
        public void Dispose() { }
    }

    /// <summary>An asset bundle, in this stand-in a zip whose entries are the named assets.</summary>
    public sealed class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> m_Entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        public static AssetBundle CreateFromFile(string path)
        {
            return File.Exists(path) ? CreateFromMemoryImmediate(File.ReadAllBytes(path)) : null;
        }
        public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
        {
            try
            {
                var ab = new AssetBundle();
                using (var zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
                    foreach (var e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue;
                        using (var s = e.Open()) using (var ms = new MemoryStream()) { s.CopyTo(ms); ab.m_Entries[e.FullName] = ms.ToArray(); }
                    }
                return ab;
            }
            catch (InvalidDataException) { Debug.LogError("The AssetBundle can't be loaded: it is not a valid bundle."); return null; }
        }

        public Object mainAsset { get { return m_Entries.Count == 0 ? null : Make(m_Entries.Keys.First(), typeof(Object)); } }
        public bool Contains(string name) { return Key(name) != null; }
        public Object Load(string name) { return Load(name, typeof(Object)); }
        public Object Load(string name, Type type) { var k = Key(name); return k == null ? null : Make(k, type); }
        public Object LoadAsset(string name, Type type) { return Load(name, type); }
        public T LoadAsset<T>(string name) where T : Object { return Load(name, typeof(T)) as T; }
        public Object[] LoadAll() { return m_Entries.Keys.Select(k => Make(k, typeof(Object))).ToArray(); }
        public Object[] LoadAll(Type type) { return m_Entries.Keys.Select(k => Make(k, type)).Where(o => o != null).ToArray(); }
        /// <summary>
        /// The argument is ignored and only the entries are dropped, unlike Unity, where true also
        /// destroys objects already loaded from the bundle and false leaves them alive.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { m_Entries.Clear(); }

        string Key(string name)
        {
            if (m_Entries.ContainsKey(name)) return name;
            return m_Entries.Keys.FirstOrDefault(k => Path.GetFileNameWithoutExtension(k).Equals(Path.GetFileName(name), StringComparison.OrdinalIgnoreCase)
                || k.StartsWith(name + ".", StringComparison.OrdinalIgnoreCase));
        }
        /// <summary>What an entry is, by its file extension: a prefab, a material, a texture, a sound, a clip, or else text.</summary>
        internal static Type KindOf(string key)
        {
            switch (Path.GetExtension(key).ToLowerInvariant())
            {
                case ".prefab": return typeof(GameObject);
                case ".mat": return typeof(Material);
                case ".png": case ".jpg": case ".tga": return typeof(Texture2D);
                case ".wav": case ".ogg": case ".mp3": return typeof(AudioClip);
                case ".anim": return typeof(AnimationClip);
                default: return typeof(TextAsset);
            }
        }
        Object Make(string key, Type type)
        {
            var kind = KindOf(key);
            if (!type.IsAssignableFrom(kind)) return null;
            var name = Path.GetFileNameWithoutExtension(key);
            if (kind == typeof(TextAsset)) return new TextAsset(m_Entries[key]) { name = name };
            if (kind == typeof(GameObject)) return Engine.Prefab(key);
            if (kind == typeof(Material)) return new Material(Shader.Find(System.Text.Encoding.UTF8.GetString(m_Entries[key]).Trim())) { name = name };
            if (kind == typeof(Texture2D)) { var t = new Texture2D(2, 2) { name = name }; t.LoadImage(m_Entries[key]); return t; }
            var o = (Object)Activator.CreateInstance(kind);
            o.name = name;
            return o;
        }
    }

    /// <summary>The download cache: one file per file name and version under Application.temporaryCachePath.</summary>
    public static class Caching
    {
        static string Root { get { return Path.Combine(Application.temporaryCachePath, "WWWCache"); } }
        internal static string PathOf(string url, int version) { return Path.Combine(Root, version.ToString(), Path.GetFileName(new Uri(url).AbsolutePath)); }
        public static bool ready { get { return true; } }
        /// <summary>
        /// This always returns true, whereas Unity returns false when the cache is in use and
        /// cannot be cleaned.
        /// </summary>
        public static bool CleanCache() { if (Directory.Exists(Root)) Directory.Delete(Root, true); return true; }
        public static bool IsVersionCached(string url, int version) { return File.Exists(PathOf(url, version)); }
    }

    /// <summary>The Android bridge. There is no Java platform here: each call is recorded, and calls that return a value answer the type's default.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<string> Calls = new List<string>();
        public string className { get; }
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public void Call(string methodName, params object[] args) { Record(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { Record(methodName, args); return default(T); }
        public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { Record(methodName, args); return default(T); }
        /// <summary>
        /// The field is neither read nor recorded in Calls, unlike Unity, which returns the Java
        /// static field's value.
        /// </summary>
        public T GetStatic<T>(string fieldName) { return default(T); }
        void Record(string methodName, object[] args) { Calls.Add(className + "." + methodName + "(" + string.Join(",", args ?? new object[0]) + ")"); }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
