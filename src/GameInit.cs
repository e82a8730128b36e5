/*
 * Boots the game scene. On Awake it starts the anti-cheat detectors, makes sure the DataCentre,
 * ResourceManager and HttpClient components sit on this GameObject, registers them as shared
 * instances, and then initialises DOTween and the resource manager. Each frame, Update drives the
 * shared DHTimerManager and the EventFetch queue. It also forwards the Android back key, and an
 * autosave about every five seconds, to Lua functions through ResourceManager.MainUIState.
 * HideMainMenuUI and EndBattleGame are a pair around a battle: the first hides the main UI and
 * records what was visible in ShowUI, and the second restores it and resets battle state.
 */
using UnityEngine;
using DG.Tweening;

using UI;
using Lua;


using High;
using System.Collections.Generic;
using Game;
using CodeStage.AntiCheat.Detectors;

public class GameInit : MonoBehaviour
{
    public string GameVersion = "1.0.0";

    private UI.ResourceManager resourceManager;

    public Font defaultFont;

    public UnZipAndroid unzipAndroid;

    /// <summary>
    /// Created in Awake and advanced from Update with each frame's delta time; it is static so
    /// other code can reach it through the class.
    /// </summary>
    public static DHTimerManager TimerManager;

    private int LoadZipIndex = 0;

    public List<GameObject> ShowUI = new List<GameObject>();

    public GameObject UIRoot;

    public AudioClip DefaultButtonAudio;

    public string[] StartGameUnHideUI;

    /// <summary>
    /// Set to true by either cheat callback just before the application is asked to quit.
    /// </summary>
    public static bool IsDetected = false;

    /// <summary>
    /// Assigned in Awake, so it is null until this component has woken.
    /// </summary>
    public static GameInit Self = null;

    public bool isSaveSoundState = false;

    public GameObject jiankangsp;
    void Awake()
    {
       

        System.GC.Collect();
        Self = this;
        Time.timeScale = 1.0f;
        // Both detectors report through the callbacks below, which flag IsDetected and then quit.
        ObscuredCheatingDetector.StartDetection(OnObscuredTypeCheatingDetected);
        SpeedHackDetector.StartDetection(OnSpeedHackDetected, 1f, 5);
        TimerManager = new DHTimerManager();

        DataCentre helper = gameObject.GetComponent<DataCentre>();
        if (helper == null)
        {
            helper = gameObject.AddComponent<DataCentre>();
        }

        resourceManager = gameObject.GetComponent<UI.ResourceManager>();
        if (resourceManager == null)
        {
            resourceManager = gameObject.AddComponent<UI.ResourceManager>();
        }
        // The instance is registered before its font and unzip fields are filled, but OnInit runs
        // only after both are assigned, so keep that order.
        UI.ResourceManager.SetInstance(resourceManager);

        resourceManager.defaultFont = defaultFont;
        resourceManager.unzipAndroid = unzipAndroid;

        HttpClient hclient = gameObject.GetComponent<HttpClient>();
        if (hclient == null)
        {
            hclient = gameObject.AddComponent<HttpClient>();
        }
        HttpClient.SetInstance(hclient);
        // Gives the Lua helper class a static MonoBehaviour reference to this component.
        DataCentre.obj = this;
        DOTween.Init();
        resourceManager.OnInit();

        // After three seconds, guanbi deactivates jiankangsp.
        Invoke("guanbi", 3);
    }

    void guanbi()
    {
        jiankangsp.SetActive(false);
    }

    void OnObscuredTypeCheatingDetected()
    {// use "OnCheatingDetected" field to handle cheating however you like
        Debug.Log("Anti Cheat] MemoryHack Detected!");
        IsDetected = true;
        Application.Quit();
    }

    void OnSpeedHackDetected()
    {// use "OnCheatingDetected" field to handle cheating however you like
        IsDetected = true;
        CLogger.Speak("Anti Cheat] Speed Hack Detected!");
        Application.Quit();
    }


    public void InitGameData()
    {
        GameDB.instance.ForceAwake();
        DDGameDataParser.instance.ForceAwake();
        SoundListener.instance.ImportBGM();
        SoundListener.instance.ChangeBGM(BGMLIST_.TITLE_);
        DDEffectPool.GetEffectPool();
        Debug.Log("pppppppppppppppppcccccccccccccccccccccccccc");
        DDGame.instance.LoadSystemParam();
        DDInventory.instance.LoadSetItemInfo();
        DDInventory.instance.LoadSpecifyWeaponSkillInfo();
        DDGameDataParser.instance.ForceAwake();
    }

    #region unity回调  
    // Unity回调  
    void Update()
    {

        // Nothing in Update runs until Awake has found or added the ResourceManager.
        if (resourceManager == null)
        {
            return;
        }


        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // 点击返回按钮  

                UI.ResourceManager.MainUIState.CallFunc("AndroidBackFunc", 0);
            }
        }
        SaveFileTime += Time.deltaTime;
        // The timer is reset to zero rather than reduced by 5, so each save lands on the first
        // frame past five seconds; at 60 frames per second that is about every 301 frames.
        if (SaveFileTime > 5)
        {
            SaveFileTime = 0;
            if (UI.ResourceManager.MainUIState !=null)
            {
                UI.ResourceManager.MainUIState.CallFunc("MainGameFileSave", 0);
            }
        }

        TimerManager.Updates(Time.deltaTime);
        EventFetch.GetInstance().Fetch(20);
        EventFetch.GetInstance().CurrenFrameCount = Time.frameCount;
    }
    private float SaveFileTime = 0;
    void OnTouch()
    {
        Vector3 pos = Vector3.zero;
        if (UICamera.lastHit.collider == null && Input.touches.Length > 0)
        {
            Touch t = Input.touches[0];
            Vector2 vec = t.position;
            pos.Set(vec.x, vec.y, 0f);
        }
    }

    void OnDisable()
    {
    }

    //隐藏主界面
    public void HideMainMenuUI()
    {
        // Clearing first means ShowUI holds only what this call hides. A second call before
        // EndBattleGame records nothing, because every hidden child is already inactive, and the
        // first list is lost.
        ShowUI.Clear();
        int length = UIRoot.transform.childCount;
        for (int i = 0; i < length; i++)
        {
            Transform child = UIRoot.transform.GetChild(i);


            // True when the child's name is listed in StartGameUnHideUI; such children are left
            // exactly as they are.
            bool isHide = false;

            foreach (string bname in StartGameUnHideUI)
            {
                if (bname == child.name)
                {
                    isHide = true;
                    break;
                }
            }

            if (isHide)
            {
                continue;
            }

            // Only children that were active get recorded, so EndBattleGame re-enables exactly
            // those and no others.
            if (child.gameObject.activeSelf)
            {
                ShowUI.Add(child.gameObject);
            }

            child.gameObject.SetActive(false);
        }
    }

    //回到战斗准备画面
    public void EndBattleGame()
    {
        foreach (var item in DDPlayer.instance.characterList.Values)
        {
            item.isStartGame = false;//角色进入道具已经设置
        }

        DDGame.instance.EndGame();
        DDPartySystem.system.SceneChange();
        DDPlayer.instance.boostItemID = 0;
        if (DDEffectPool.isCreate)
        {
            DDEffectPool.GetEffectPool().SceneChange();
        }
        if (DDEffectPool.isCreate)
        {
            DDEffectPool.GetEffectPool().UnloadUnusedEffects();
        }

        DDPlayer.instance.InitAllUserParent();
        // Moves the object named SoundListener back to the scene root before the main UI returns.
        GameObject camera = GameObject.Find("SoundListener");
        camera.transform.parent = null;
        foreach (var item in ShowUI)
        {
            item.SetActive(true);
        }
        ShowUI.Clear();
        // The current stage ID decides which of the two Lua functions the main UI runs on
        // returning.
        if (DDGame.instance.m_iStageID >= 136)
        {
            UI.ResourceManager.MainUIState.CallFunc("MainUI_ShowPlayer", 0);
        }
        else
        {
            UI.ResourceManager.MainUIState.CallFunc("MainUI_ClearAnimation", 0);
        }
        // Clears the shared TimeController pause flag last, after the UI has been restored.
        TimeController.GetController().isStop = false;
    }
    #endregion

    void OnApplicationQuit()
    {
        UI.ResourceManager.MainUIState.CallFunc("ExitMainGame",0);
    }
}
