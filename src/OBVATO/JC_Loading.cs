/*
 * A one-shot Unity component that watches a single WWW download and reports its progress to a Lua
 * function. When the download finishes, it hands the result of the first pending Loader to that
 * loader's callback, sends Lua a final value of 1 and then removes itself. setWWW must be called
 * after the component is added, because Update does nothing until www is set. LoaderBundle and
 * LoaderQueue bind the generic base types to Loader.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UI;

namespace OBVATO
{
    public class JC_Loading : MonoBehaviour
    {
        /// <summary>
        /// The download being watched; null means there is nothing to do, and it is cleared just
        /// before the component destroys itself.
        /// </summary>
        private WWW www;
        private string luafunction;
        private string groupname;
        /// <summary>
        /// The Lua state that receives progress calls; it stays null when no function name was
        /// given or the named group was not found, and then no Lua call is made.
        /// </summary>
        private Game.LuaState luastate;
        // Use this for initialization
        void Start()
        {

        }
        public void setWWW(WWW www, string groupname, string luafunction)
        {
            this.www = www;
            this.luafunction = luafunction;
            this.groupname = groupname;
            // The Lua state is looked up only when there is a function to call: "Game" maps to the
            // main game state, and any other name maps to that UI group's state.
            if (!string.IsNullOrEmpty(this.luafunction))
            {
                if (groupname == "Game")
                {
                    luastate = ResourceManager.MainGameState;
                    
                }
                else
                {
                    UIGroup uigp = ResourceManager.GetInstance().FindGroup(groupname);
                    if (uigp != null)
                    {
                        luastate = uigp.luaState;
                    }
                }
            }
        }
        // Update is called once per frame
        void Update()
        {
            if (www == null)
            {
                return;
            }
            // While downloading, the current progress (from 0 up to but not including 1) is pushed
            // as the argument before the Lua function is called, once per frame.
            if (www != null && !www.isDone)
            {
                if (luastate != null && www.progress < 1f)
                {
                    luastate.PushArg(www.progress);
                    luastate.CallFunc(luafunction, 0);
                }
            }
            else
            {
                // On completion the pending loader is handled first, and only then does the Lua
                // function get a final progress of 1, so Lua sees 1 after the loader callback has
                // run.
                setAssetBundleData();
                if (luastate != null)
                {
                    luastate.PushArg(1);
                    luastate.CallFunc(luafunction, 0);
                }
                CLogger.Log("del JC_Loading===>");
                // Clearing www and destroying the component makes the completion path run only
                // once.
                www = null;
                UnityEngine.Object.Destroy(this);
            }

        }
        private void setAssetBundleData()
        {
            if (Loader.loaderList.Count > 0)
            {
                foreach (Loader _loader in Loader.loaderList)
                {
                    // Removing from the list inside foreach works only because the loop breaks at
                    // the end of this same pass, so the enumerator is never advanced again; each
                    // call therefore handles just the first loader in the shared static list.
                    Loader.loaderList.Remove(_loader);
                    if (string.IsNullOrEmpty(_loader.www.error))
                    {
                        CLogger.Log("Loader complete:" + _loader.request.url);
                        if (_loader.callback != null)
                        {
                            LoaderResponse _LoaderResponse = new LoaderResponse();
                            _LoaderResponse.isSuccessful = true;
                            _LoaderResponse.request = _loader.request;
                            _LoaderResponse.extraData = _loader.extraData;
                            switch (_loader.request.type)
                            {
                                case LoaderType.Text:
                                    _LoaderResponse.text = _loader.www.text;
                                    break;
                                case LoaderType.Byte:
                                    _LoaderResponse.bytes = _loader.www.bytes;
                                    break;
                                case LoaderType.Texture:
                                    _LoaderResponse.texture2D = _loader.www.texture;
                                    break;
                                case LoaderType.AssetBundle:
                                    _LoaderResponse.assetBundle = _loader.www.assetBundle;
                                    // The bundle is also kept in Loader.garbageList, besides being
                                    // passed to the callback.
                                    Loader.garbageList.Add(_LoaderResponse.assetBundle);//add to garbageList
                                    break;
                                // Sound requests get a successful response with no payload set.
                                case LoaderType.Sound:
                                    break;
                            }
                            _loader.callback(_LoaderResponse);
                        }

                    }
                    else
                    {
                        // Failed requests get isSuccessful false and the error text, with no
                        // payload.
                        CLogger.LogError("Loader error:" + _loader.www.error);
                        if (_loader.callback != null)
                        {
                            LoaderResponse _LoaderResponse = new LoaderResponse();
                            _LoaderResponse.isSuccessful = false;
                            _LoaderResponse.error = _loader.www.error;
                            _LoaderResponse.request = _loader.request;
                            _LoaderResponse.extraData = _loader.extraData;
                            _loader.callback(_LoaderResponse);
                        }
                    }
                    // The loader is stopped in every case, whether it succeeded or failed and
                    // whether or not it had a callback.
                    _loader.Stop();
                    break;//once one loader
                }

            }
        }


    }

    public class LoaderBundle : LoaderBundleBase<LoaderQueue, Loader>
    {
    }
    public class LoaderQueue : LoaderQueueBase<Loader>
    {
    }
}
