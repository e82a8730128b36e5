/*
 * Static and instance helpers for a scripting layer over Unity: finding, adding and destroying
 * children and components, setting layers and active state, loading assets and reading text files.
 * CreateSound, LoadAnimationClip and loadPrefab try an asset bundle first and fall back to
 * Resources. LoadAssetBundle turns a slash path into a dotted .assetbundle file name, and
 * GetFilePath prefers the copy under persistentDataPath over the one under streamingAssetsPath.
 * LoadAssetBundleMap instead loads a map bundle asynchronously and attaches the instantiated
 * prefab in a callback. ChildDestroy unparents before Destroy in play mode, so loops that rescan
 * the hierarchy stop seeing the object.
 */
using System.Collections.Generic;
using System.IO;

namespace Lua
{
    public class DataCentre : UnityEngine.MonoBehaviour
    {
         /// <summary>
         /// Set by GameInit.Awake to that component; being static, it is shared by every caller.
         /// </summary>
         public  static UnityEngine.MonoBehaviour obj = null;
        /// <summary>
        /// Returns null when the object has no NavMeshAgent. A disabled agent is switched on and
        /// left on, so calling this changes the object's state; the result is the corners of the
        /// path computed toward the target.
        /// </summary>
        public static UnityEngine.Vector3[] getNavMeshAgentList(UnityEngine.GameObject obj, UnityEngine.Vector3 now, UnityEngine.Vector3 to)
        {
            UnityEngine.NavMeshAgent navAgent = obj.GetComponent<UnityEngine.NavMeshAgent>();
            if (navAgent == null)
            {
                return null;
            }

            if (navAgent.enabled == false)
            {
                navAgent.enabled = true;
            }

            UnityEngine.NavMeshPath path = new UnityEngine.NavMeshPath();

            if (navAgent.enabled)
            {
                navAgent.CalculatePath(to, path);
            }

           
            return path.corners;
        }
        public UnityEngine.Vector3 getListVectorIndex(List<UnityEngine.Vector3> list, int index)
        {

            // Indices at or past the end give Vector3.zero instead of throwing; for example, index
            // 3 on a three-element list returns zero.
            if (index >= list.Count)
            {
                return UnityEngine.Vector3.zero;
            }
            return list[index];
        }
        public void AnimatorSetBool(UnityEngine.Animator animation, string name, bool b)
        {
            animation.SetBool(name, b);
        }

        public void AnimatorSetInt(UnityEngine.Animator animation, string name, int b)
        {
            animation.SetInteger(name, b);
        }

        public void AnimatorSetFloat(UnityEngine.Animator animation, string name, float b)
        {
            animation.SetFloat(name, b);
        }

        /// <summary>
        /// Tries Audio/path as a bundle, then in Resources. Only on success does it set the
        /// object's audio source to hold the clip with playOnAwake and loop off; nothing is played
        /// here.
        /// </summary>
        public static UnityEngine.AudioClip CreateSound(UnityEngine.GameObject obj, string path)
        {
            UnityEngine.AudioClip clip = LoadAssetBundle("Audio/" + path, typeof(UnityEngine.AudioClip)) as UnityEngine.AudioClip;
            if (clip == null)
            {
                clip = UnityEngine.Resources.Load("Audio/" + path, typeof(UnityEngine.AudioClip)) as UnityEngine.AudioClip;
            }
            if (clip == null)
            {
                return null;
            }
            obj.audio.playOnAwake = false;
            obj.audio.loop = false;
            obj.audio.clip = clip;
            return clip;
        }
        private string data;
        private string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
        private string FileName = string.Empty;
        public string getFileName()
        {
            return FileName;
        }

        public UnityEngine.AnimationState getAnimationState(UnityEngine.GameObject obj, string name)
        {
            return obj.animation[name];
        }


        /// <summary>
        /// Looks a component up by its type name and returns null for a null object or when none is
        /// found.
        /// </summary>
        public static UnityEngine.Component getComponent(UnityEngine.GameObject gb, string ComponentName)
        {
            if (gb == null)
            {
                return null;
            }
            UnityEngine.Component com = gb.GetComponent(ComponentName);
            if (com == null)
            {
                return null;
            }
            return com;
        }

        /// <summary>
        /// Stops every particle system and disables every Animator on gb and its active
        /// descendants; the default GetComponentsInChildren overload skips inactive children.
        /// </summary>
        public static void stopAllParticle(UnityEngine.GameObject gb)
        {
            if (gb == null)
            {
                return;
            }

            UnityEngine.ParticleSystem[] pss = gb.GetComponentsInChildren<UnityEngine.ParticleSystem>();

            foreach (UnityEngine.ParticleSystem ps in pss)
            {
                ps.Stop();
            }

            UnityEngine.Animator[] ar = gb.GetComponentsInChildren<UnityEngine.Animator>();

            foreach (UnityEngine.Animator a in ar)
            {
                a.enabled = false;
            }

        }

        /// <summary>
        /// The index arrives as a string and is parsed with Convert.ToInt32, which throws on
        /// non-numeric text. Numbers outside 0 to Length-1 give null; for example, "5" on a
        /// five-element array returns null.
        /// </summary>
        public static UnityEngine.Object GetArrayValue(UnityEngine.Object[] array, string index)
        {
            int temp = System.Convert.ToInt32(index);

            if (temp >= 0 && temp < array.Length)
            {
                return array[temp];
            }

            return null;
        }

        /// <summary>
        /// Searches obj and its active descendants in GetComponentsInChildren order and returns the
        /// first component found with that type name, or null.
        /// </summary>
        public static UnityEngine.Component getComponentByChild(UnityEngine.GameObject obj, string ComponentName)
        {
            if (obj != null)
            {
                UnityEngine.Transform[] ts = obj.GetComponentsInChildren<UnityEngine.Transform>();

                for (int i = 0; i < ts.Length; i++)
                {
                    UnityEngine.Component com = ts[i].gameObject.GetComponent(ComponentName);
                    if (com != null)
                    {
                        return com;
                    }
                }
            }

            return null;
        }

        public static UnityEngine.Component addComponent(UnityEngine.GameObject gb, string ComponentName)
        {
            if (gb == null)
            {
                return null;
            }
            // Adds a component by string name; a null result is passed back as null.
            UnityEngine.Component com = gb.AddComponent(ComponentName);
            if (com == null)
            {
                return null;
            }
            return com;
        }

        /// <summary>
        /// Reparents go under parent but puts back its previous local position and rotation, so
        /// those values now count relative to the new parent, and the scale is reset to one. The
        /// parent's layer is copied to go and its active descendants; inactive descendants keep
        /// their old layer.
        /// </summary>
        public static void AddChild(UnityEngine.GameObject parent, UnityEngine.GameObject go)
        {
            if (parent != null && go != null)
            {
                UnityEngine.Transform t = go.transform;
                UnityEngine.Quaternion qua = t.localRotation;
                UnityEngine.Vector3 rot = t.localPosition;
                t.parent = parent.transform;
                t.localPosition = rot;
                t.localRotation = qua;
                t.localScale = UnityEngine.Vector3.one;
                go.layer = parent.layer;
                UnityEngine.Transform[] ts = go.GetComponentsInChildren<UnityEngine.Transform>();
                foreach (UnityEngine.Transform tran in ts)
                {
                    tran.gameObject.layer = parent.layer;
                }
            }
        }

        /// <summary>
        /// isActive is passed as the include-inactive flag, so true also searches inactive
        /// descendants. The parent's own transform is included, so a parent with the given name
        /// returns itself.
        /// </summary>
        public static UnityEngine.GameObject GetChildByName(UnityEngine.GameObject parent, string name, bool isActive)
        {
            UnityEngine.Transform[] ts = parent.GetComponentsInChildren<UnityEngine.Transform>(isActive);
            int length = ts.Length;
            for (int i = 0; i < length; i++)
            {
                UnityEngine.Transform t = ts[i];

                if (t.name == name)
                {
                    return t.gameObject;
                }
            }

            return null;
        }
        /// <summary>
        /// Same search as GetChildByName, with inactive descendants always excluded; a null obj
        /// gives null.
        /// </summary>
        public static UnityEngine.GameObject getChild(UnityEngine.GameObject obj, string name)
        {
            if (obj != null)
            {
                UnityEngine.Transform[] ts = obj.GetComponentsInChildren<UnityEngine.Transform>();

                for (int i = 0; i < ts.Length; i++)
                {
                    if (ts[i].name == name)
                    {
                        return ts[i].gameObject;
                    }
                }

                return null;
            }

            return null;
        }

        /// <summary>
        /// In play mode Destroy takes effect only at the end of the frame, so a GameObject is first
        /// unparented to leave its parent's child list at once. Outside play mode, DestroyImmediate
        /// removes the object immediately.
        /// </summary>
        public static void ChildDestroy(UnityEngine.Object obj)
        {
            if (obj != null)
            {
                if (UnityEngine.Application.isPlaying)
                {
                    if (obj is UnityEngine.GameObject)
                    {
                        UnityEngine.GameObject go = obj as UnityEngine.GameObject;
                        go.transform.parent = null;
                    }

                    UnityEngine.Object.Destroy(obj);
                }
                else
                {
                    UnityEngine.Object.DestroyImmediate(obj);
                }
            }
        }


        /// <summary>
        /// Only direct children are compared, and only the first child with that name is destroyed.
        /// </summary>
        public static void removeChildName(UnityEngine.GameObject obj, string name)
        {
            if (obj != null)
            {
                UnityEngine.Transform t = obj.transform;
                int length = t.childCount;
                for (int i = 0; i < length; i++)
                {
                    UnityEngine.Transform child = t.GetChild(i);
                    UnityEngine.GameObject child_obj = child.gameObject;
                    if (child_obj.name == name)
                    {
                        ChildDestroy(child_obj);
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Destroy is deferred to the end of the frame, so the children stay in place while the
        /// loop walks them by index, and the cached childCount stays valid.
        /// </summary>
        public static void removeAllChild(UnityEngine.GameObject obj)
        {
            if (obj != null)
            {
                UnityEngine.Transform t = obj.transform;
                int length = t.childCount;

                for (int i = 0; i < length; i++)
                {
                    UnityEngine.Transform child = t.GetChild(i);
                    if (child == null) continue;

                    UnityEngine.GameObject child_obj = child.gameObject;
                    UnityEngine.Object.Destroy(child_obj);
                }
            }
        }
        /// <summary>
        /// Uses the object's own Animation component, or else the first one among its children, and
        /// returns the named clip's length in seconds, or 0 when the clip is missing.
        /// </summary>
        public static float GetAnimationClipTime(UnityEngine.GameObject obj, string clipname)
        {
            UnityEngine.Animation animation = obj.GetComponent<UnityEngine.Animation>();
            if (animation == null)
            {
                animation = obj.GetComponentInChildren<UnityEngine.Animation>();
            }
            UnityEngine.AnimationClip clip = animation.GetClip(clipname);
            if (clip == null)
            {
                return 0;
            }

            return clip.length;
        }
        /// <summary>
        /// Tries the asset bundle for name first, then Resources; the result is null when neither
        /// holds the clip.
        /// </summary>
        public static UnityEngine.AnimationClip LoadAnimationClip(string name)
        {
            UnityEngine.AnimationClip anim = LoadAssetBundle(name, typeof(UnityEngine.AnimationClip)) as UnityEngine.AnimationClip;
            if (anim == null)
            {
                anim = UnityEngine.Resources.Load(name, typeof(UnityEngine.AnimationClip)) as UnityEngine.AnimationClip;
            }

            return anim;
        }
        /// <summary>
        /// Joins the strings without a separator, so path must start with a slash, as
        /// LoadAssetBundle passes it.
        /// </summary>
        public static string GetUpdatePath(string path)
        {
            string root = UnityEngine.Application.persistentDataPath + path;
            return root;
        }

        /// <summary>
        /// Prefers an updated copy under persistentDataPath over the one shipped under
        /// streamingAssetsPath; string.Empty means neither file exists.
        /// </summary>
        public static string GetFilePath(string path)
        {
            string newPath = GetUpdatePath(path);
            if (File.Exists(newPath))
            {
                return newPath;
            }

            newPath = UnityEngine.Application.streamingAssetsPath + path;

            if (File.Exists(newPath))
            {
                return newPath;
            }

            return string.Empty;
        }

        /// <summary>
        /// A failure to open the file is logged and gives string.Empty; otherwise the whole text is
        /// read before the reader is closed.
        /// </summary>
        public static string loadFileData(string url)
        {
            string data = string.Empty;
            StreamReader fileReader = null;

            try
            {
                fileReader = File.OpenText(url);
            }
            catch (System.Exception e)
            {
                CLogger.Log("line==>" + e.ToString());
                return string.Empty;
            }

            data = fileReader.ReadToEnd();
            fileReader.Close();
            fileReader.Dispose();
            return data;
        }


        /// <summary>
        /// Sets the active state a on g and, recursively, on every child, so passing true activates
        /// the whole tree.
        /// </summary>
        public static void DeactivateChildren(UnityEngine.GameObject g, bool a)
        {
            g.SetActive(a);
            foreach (UnityEngine.Transform t in g.transform) DeactivateChildren(t.gameObject, a);
        }

        /// <summary>
        /// Recursing through the transform enumeration reaches inactive children too, unlike the
        /// layer copy in AddChild.
        /// </summary>
        public static void SetLayerChildren(UnityEngine.GameObject g, int layer)
        {
            g.layer = layer;
            foreach (UnityEngine.Transform t in g.transform) SetLayerChildren(t.gameObject, layer);
        }

        /// <summary>
        /// Loads from the bundle, then from Resources. With IsInstantiate true it returns a clone
        /// with particles stopped and Animators disabled, or null with a log line if nothing was
        /// found. With false it returns the loaded prefab itself, which may be null.
        /// </summary>
        public static UnityEngine.GameObject loadPrefab(string name, bool IsInstantiate = true)
        {
            UnityEngine.GameObject prefab = LoadAssetBundle(name, typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;
            if (prefab == null)
            {
                prefab = UnityEngine.Resources.Load(name) as UnityEngine.GameObject;
            }

            if (IsInstantiate)
            {
                UnityEngine.GameObject obj = null;
                if (prefab != null)
                {
                    obj = UnityEngine.Object.Instantiate(prefab) as UnityEngine.GameObject;
                }
                else
                {
                    CLogger.Log("Prefab null name  " + name);
                }
                // stopAllParticle returns early on null, so a missing prefab passes through this
                // call harmlessly.
                stopAllParticle(obj);
                if (obj != null)
                {
                    // Replaces the clone name Unity gives the instance so it carries the prefab's
                    // own name.
                    obj.name = prefab.name;
                }
                return obj;
            }

            return prefab;
        }
        // prefab
        public static UnityEngine.GameObject InstantiateGameObject(UnityEngine.GameObject obj)
        {
            UnityEngine.GameObject assets = UnityEngine.Object.Instantiate(obj) as UnityEngine.GameObject;
            return assets;
        }

        /// <summary>
        /// For example, "UI/Main/Panel" becomes the file "/UI.Main.Panel.assetbundle" searched by
        /// GetFilePath, and the asset loaded from it is "Panel". A path without a slash uses the
        /// whole path as the asset name.
        /// </summary>
        public static UnityEngine.Object LoadAssetBundle(string path, System.Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            path = path.Replace('/', '.');
            path += ".assetbundle";
            string newPath = GetFilePath("/" + path);
            if (!string.IsNullOrEmpty(newPath))
            {
                UnityEngine.AssetBundle ab = UnityEngine.AssetBundle.CreateFromFile(newPath);
                if (ab != null)
                {
                    UnityEngine.Object assets = ab.Load(name, type);
                    // Unload(false) releases the bundle but keeps the asset just loaded, so the
                    // returned object stays usable and the bundle file is read again on the next
                    // call.
                    ab.Unload(false);

                    return assets;
                }
            }

            return null;
        }

        /// <summary>
        /// Clears parent's children, then requests the map bundle under MapBundle/Android in
        /// streaming assets through the OBVATO loader. The map appears only when the callback runs,
        /// not when this method returns.
        /// </summary>
        public static void LoadAssetBundleMap(UnityEngine.GameObject parent, string name, string groupname, string luacallfunction = null, bool GameOkBack = false, string okbackfunction = null)
        {
            removeAllChild(parent);

            string path456 = string.Empty;

            path456 = OBVATO.URL.file + OBVATO.URL.streamingAssetsPath + "/MapBundle/Android/" + name + ".unity3d";

            OBVATO.Loader.LoadSQ(new OBVATO.LoaderRequest(path456, OBVATO.LoaderType.AssetBundle), delegate(OBVATO.LoaderResponse response)
            {
                // Applies the lightmap data stored beside the map prefab before the map is
                // instantiated.
                OBVATO.BuildAssetBundleData.SetupLightmap(response.assetBundle.Load("Map/" + name + ".prefab.lightmap"));
                UnityEngine.GameObject go = UnityEngine.Object.Instantiate(response.assetBundle.Load("Map/"+name+".prefab")) as UnityEngine.GameObject;
                // A missing map is logged, and the callback ends here, before the okback call and
                // the loader cleanup.
                if (go == null)
                {
                    CLogger.LogError("地图不存在===>" + name);
                    return;
                }

                setMapShader(go);

                AddChild(parent, go);

                // okbackfunction is called on MainGameState only when GameOkBack is true.
                if (GameOkBack)
                {
                    UI.ResourceManager.MainGameState.CallFunc(okbackfunction, 0);
                }

                OBVATO.Loader.DestroyCache();
                OBVATO.Loader.DestroyGarbage();

            }, null, groupname, luacallfunction);

        }

        private static void setMapShader(UnityEngine.GameObject mapObj)
        {
        }

        public static UnityEngine.GameObject FindGameObject(string name)
        {
            UnityEngine.GameObject obj = UnityEngine.GameObject.Find(name);
            return obj;
        }

        public static UnityEngine.Material GetMaterial(UnityEngine.Renderer render)
        {
            return render.sharedMaterial;
        }

        /// <summary>
        /// Each pass picks the last child whose activeSelf equals a and destroys it. ChildDestroy
        /// unparents it in play mode, so the next pass no longer sees it, and the loop ends once no
        /// child matches. Passing false removes inactive children, and true removes active ones.
        /// </summary>
        public static void DestroyChildren(UnityEngine.GameObject g, bool a)
        {
            while (true)
            {
                UnityEngine.GameObject gb = null;

                foreach (UnityEngine.Transform t in g.transform)
                {
                    if (t.gameObject.activeSelf == a)
                    {
                        gb = t.gameObject;
                    }
                }

                if (gb != null)
                {
                    ChildDestroy(gb);
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// True for mobile data or a local network connection; false for every other reachability
        /// value.
        /// </summary>
        public static bool isNet()
        {
            switch (UnityEngine.Application.internetReachability)
            {
                case UnityEngine.NetworkReachability.ReachableViaCarrierDataNetwork:
                    return true;

                case UnityEngine.NetworkReachability.ReachableViaLocalAreaNetwork:
                    return true;

                case UnityEngine.NetworkReachability.NotReachable:
                    return false;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Does nothing for a null parent or empty bone info; otherwise the ids, defaults included,
        /// are passed on unchanged.
        /// </summary>
        public static  void BuildRole(UnityEngine.GameObject parent, string boneInfo, int actId = -1, int weaponId = 100)
        {
            if (parent == null || string.IsNullOrEmpty(boneInfo))
            {
                return;
            }

            PlayerPacker.getInstance().BuildRole(parent, boneInfo, actId, weaponId);
        }

        /// <summary>
        /// Takes the bounds of the first SkinnedMeshRenderer's shared mesh in the hierarchy and
        /// scales them per axis by world scale: bounds (1, 2, 1) with lossy scale (2, 2, 2) give
        /// (2, 4, 2). A renderer with no shared mesh gives zero.
        /// </summary>
        public static UnityEngine.Vector3 GetObjectSize(UnityEngine.GameObject obj)
        {
            UnityEngine.Vector3 size = UnityEngine.Vector3.zero;

            UnityEngine.Mesh mesh = obj.GetComponentInChildren<UnityEngine.SkinnedMeshRenderer>().sharedMesh;

            if (mesh == null)
            {
                return size;
            }

            UnityEngine.Vector3 vec = mesh.bounds.size;
            UnityEngine.Vector3 vec1 = obj.transform.lossyScale;

            size = new UnityEngine.Vector3(vec.x * vec1.x, vec.y * vec1.y, vec.z * vec1.z);

            return size;
        }

    }
}
