/*
 * Runs the loading scene: Start instantiates the loading UI, finds the "NowLoading" slider, picks
 * a background and a random message, then starts _LoadingProcess on the UI's controller. The
 * coroutine waits 2 s, resets the effect pool, runs the one-shot LoadingStart hook, collects
 * garbage and loads the level named in DDGame.m_strLoadLevelName asynchronously, while Update
 * copies the progress into the slider. When the load completes, LoadOK destroys the UI and this
 * object and fires SuccedCallBack once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadingScene : MonoBehaviour
{
    public static string st_strLoadLevelName;

    public static string st_strpreLevelName = string.Empty;

    public static bool st_bAllDestroy = false;

    /// <summary>
    /// One-shot switch: setting it false makes the next load replace the current scene instead of
    /// adding to it, and either branch sets it back to true.
    /// </summary>
    public static bool IsAddLoadLevel = true;

    public static string[] LoadMessage = new string[]
    {
        "加载过程中不费流量",
        "游戏正在加载中"
    };
    

    public GameObject[] m_LoadSceneObjects;

    public AudioListener m_LoadSceneAudioListener;

    private GameObject LoadUI;

    private AsyncOperation operation;

    /// <summary>
    /// Static so it outlives this object; cleared by DestroyAllGameObject and reactivated by
    /// ActiveDisabledObjects.
    /// </summary>
    private static List<GameObject> m_DisabledObjList = new List<GameObject>();

    /// <summary>
    /// Invoked once per load just before the level load starts, then cleared after the load
    /// completes.
    /// </summary>
    public static System.Action LoadingStart;

    private UISlider LoadAmount;

    public delegate void LoadIngCallBack();

    /// <summary>
    /// Cleared after it fires, so a handler set before a load runs only for that load.
    /// </summary>
    public static LoadIngCallBack SuccedCallBack;
    void Awake()
    {
    }

    void Start()
    {
        _LoadLevel();    
    }

    public void ActiveDisabledObjects()
    {
        for (int i = 0 ; i < m_DisabledObjList.Count; i++)
        {
            m_DisabledObjList[i].SetActive(true);
        }
    }

    public void DestroyAllGameObject()
    {
        m_DisabledObjList.Clear();

        string[] basicObjNameArr = 
        {
            //Common Manager
            "RG_Manager",
            "RGPluginManager", //FB LogIn & Lobby Util
            "FaceBookManager", // FB Msg
            "UnityFacebookSDKPlugin", // FB Post
            "BillingManager", //IAP
            "prime[31]",
            "SocialManager",
            "ImmersiveModeEnabler",
            "DDGameConfig",
            "DDEffectPool",
            "AdColony",
            "ADCAdManager",
            "_DebugView",
            "SharingManager",
        };

        int iDontDestroyNumber = -1;

        GameObject[] allGameObject_Arr = FindObjectsOfType<GameObject>();        
    }

    private void _LoadLevel()
    {
        st_bAllDestroy = false;

        Object load_pf = Resources.Load("Prefabs/UI/LoadingADController");
        LoadUI = (GameObject)Instantiate(load_pf);

        GameObject LoadIng = GameObject.Find("NowLoading");
        LoadAmount = LoadIng.GetComponent<UISlider>();
        LoadAmount.value = 0 ;

        LoadingAdController loadingController = LoadUI.GetComponent<LoadingAdController>();
        string strLevelName = DDGame.m_strLoadLevelName;

        // CompareTo returning 0 means the names are equal, so only "Tutorial" gets the CG
        // background.
        loadingController.IsDefault(!(strLevelName.CompareTo("Tutorial")==0));
        loadingController.setMessage(LoadMessage[Random.Range(0, LoadMessage.Length)]);
       
        // The coroutine runs on the controller's object, which was created just above.
        loadingController.StartCoroutine(_LoadingProcess());
    }

    IEnumerator _LoadingProcess()
    {
        yield return new WaitForSeconds(2f);        

        string strLevelName = DDGame.m_strLoadLevelName;
        bool bMainGameScene = strLevelName.CompareTo("MainGame") == 0 || strLevelName.CompareTo("Tutorial") == 0;

        if (DDEffectPool.isCreate)
        {
            DDEffectPool.GetEffectPool().SceneChange();
        }

        #region BackgroundLoader
        if (LoadingStart != null)
        {
            LoadingStart.Invoke();
        }
        #endregion

        System.GC.Collect();
        // Waits a frame after collecting garbage before starting the load.
        yield return null;

        if (!IsAddLoadLevel)
        {
            IsAddLoadLevel = true;
            operation = Application.LoadLevelAsync(strLevelName);
        }
        else
        {
            IsAddLoadLevel = true;
            operation = Application.LoadLevelAdditiveAsync(strLevelName);
        }

        // Resumes only once the async load has finished.
        yield return operation ;

        LoadingStart = null;

        LoadOK();
    }

    void Update()
    {
        if (operation != null)
        {
            // progress runs from 0 to 1 and is copied straight into the slider every frame.
            LoadAmount.value = operation.progress ;
            Debug.Log("operation.progress===>" + operation.progress);
        }
    }

    void LoadOK()
    {
        Destroy(LoadUI);
        // Removes the loading scene's own object once the level load has completed.
        Destroy(base.gameObject);
        if (SuccedCallBack != null)
        {
            SuccedCallBack();
            SuccedCallBack = null;
        }
    }
}
