using UnityEngine;
using System.Collections.Generic;

namespace OBVATO
{
    /// <summary>
    /// One download in flight. LoadSQ queues it in loaderList and puts a JC_Loading on the loader
    /// object to watch its WWW; when a download is done, JC_Loading hands the first queued loader's
    /// result to its callback and stops it, so callbacks run in the order the loads were asked for.
    /// </summary>
    public class Loader
    {
        public delegate void Callback(LoaderResponse response);

        public static List<Loader> loaderList = new List<Loader>();
        /// <summary>
        /// Asset bundles handed out to callbacks, kept until DestroyGarbage unloads them.
        /// </summary>
        public static List<AssetBundle> garbageList = new List<AssetBundle>();

        private static GameObject host;

        public LoaderRequest request;
        public WWW www;
        public Callback callback;
        public object extraData;

        /// <summary>
        /// Starts the download of request.url. Asset bundles go through the engine's download cache.
        /// groupname and luafunction name the script function that JC_Loading tells the progress to.
        /// </summary>
        public static void LoadSQ(LoaderRequest request, Callback callback, object extraData, string groupname, string luafunction)
        {
            Loader loader = new Loader();
            loader.request = request;
            loader.callback = callback;
            loader.extraData = extraData;
            if (request.type == LoaderType.AssetBundle)
            {
                loader.www = WWW.LoadFromCacheOrDownload(request.url, 0);
            }
            else
            {
                loader.www = new WWW(request.url);
            }
            loaderList.Add(loader);

            if (host == null)
            {
                host = new GameObject("OBVATO.Loader");
                Object.DontDestroyOnLoad(host);
            }
            host.AddComponent<JC_Loading>().setWWW(loader.www, groupname, luafunction);
        }

        public void Stop()
        {
            www.Dispose();
        }

        /// <summary>
        /// Clears the engine's download cache, so the next bundle load downloads again.
        /// </summary>
        public static void DestroyCache()
        {
            Caching.CleanCache();
        }

        /// <summary>
        /// Unloads the bundles handed out so far; what was loaded from them stays.
        /// </summary>
        public static void DestroyGarbage()
        {
            foreach (AssetBundle bundle in garbageList)
            {
                if (bundle != null)
                {
                    bundle.Unload(false);
                }
            }
            garbageList.Clear();
        }
    }
}
