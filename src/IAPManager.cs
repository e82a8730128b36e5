/*
 * Connects the game to a native Android activity class. Outgoing requests, such as payment,
 * renaming, score upload, rank queries and exit, are static calls on a cached AndroidJavaClass.
 * Methods taking a string payload act as callbacks: they parse plain or JSON data and pass the
 * results to named Lua script functions, either as pushed arguments or packed into a byte array.
 * The component persists across scene loads and starts analytics on Start, using the device
 * identifier as the account.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static UI.ResourceManager;


public class IAPManager : MonoBehaviour
{
    private const string channelObjName = "ChannelObject";
    /// <summary>
    /// Created lazily by GetJavaClass or eagerly in Awake. Each outgoing call checks it for null
    /// and does nothing without it.
    /// </summary>
    private AndroidJavaClass jc;

    public AndroidJavaClass GetJavaClass()
    {
        if (jc == null)
        {
            jc = new AndroidJavaClass("com.melletra.STXZ.MainActivity");
        }
        return jc;
    }

    static IAPManager _instance = null;
    /// <summary>
    /// Resolves the instance on first use by finding the GameObject named by channelObjName and
    /// reading its IAPManager component. Later calls reuse that cached reference.
    /// </summary>
    public static IAPManager GetInstance()
    {

        if (_instance == null)
        {
            GameObject _gameobj = GameObject.Find(channelObjName);
            _instance = _gameobj.GetComponent<IAPManager>();
        }

        return _instance;
    }

    void Start()
    {
        // Keeps this object alive through scene changes, so it stays findable by name.
        DontDestroyOnLoad(gameObject);
        if (_instance != null)
        {
            _instance = this;
        }
        InitTDSDK();
    }
    void Awake()
    {
        if (jc == null)
        {
            jc = new AndroidJavaClass("com.melletra.STXZ.MainActivity");
        }
    }

    /// <summary>
    /// Starts the analytics session, then registers SystemInfo.deviceUniqueIdentifier as the
    /// account ID. Each device therefore counts as one account.
    /// </summary>
    public void InitTDSDK()
    {
        BehaviorStatisticsManager.GetInstance().TalkingDataStart("YOUR_TALKINGDATA_APP_ID", "yijie");
        string PlayerAccID = SystemInfo.deviceUniqueIdentifier;
        BehaviorStatisticsManager.GetInstance().TDSetAccount(PlayerAccID);
    }

    #region Ourpalm回调命令

    public void Ourpalm_LoginSuccess()
    {
    }

    public void Ourpalm_InitSuccess()
    {

    }

    public void Ourpalm_InitFail()
    {

    }

    #region 
    public void Ourpalm_ExitGame()
    {
    }
    public void Ourpalm_GiftExchangeSuccess(string data)
    {

    }

    public void Ourpalm_GiftExchangeFail(string data)
    {

    }

    /// <summary>
    /// Pushes the raw payload as the argument, then calls the Lua purchase-success handler. The
    /// cash shop is notified too, but only if its singleton already exists, so no shop is created
    /// just for this.
    /// </summary>
    public void Ourpalm_PaymentSuccess(string data)
    {
        CLogger.Log("Ourpalm_PaymentSuccess==============>>>>>" + data, null);
        print("chuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuu");
        MainUIState.PushArg(data);
        MainUIState.CallFunc("Game_BuyDiamondSuccess", 0);
        if (MonoSingleton<UI_CashShop>.isCreated)
            MonoSingleton<UI_CashShop>.instance.PaymentSuccess(data);
    }

    /// <summary>
    /// Mirrors the success path with the Lua failure handler and no shop notification.
    /// </summary>
    public void Ourpalm_PaymentFail(string data)
    {
        CLogger.Log("Ourpalm_PaymentFail==============>>>>>" + data, null);
        MainUIState.PushArg(data);
        MainUIState.CallFunc("Game_BuyDiamondFail", 0);

    }

    public void Ourpalm_OrderSuccess(string data)
    {

    }
    public void Ourpalm_SetGameInfo(string data)
    {

    }

    public void Ourpalm_LogoutSuccess(string data)
    {

    }

    public void Ourpalm_LoginFail(string data)
    {

    }
    /// <summary>
    /// The comparison is case-sensitive and matches bool.ToString() output. "True" sets background
    /// volume to 0.5, while anything else, including "true", mutes it. When GameInit asks for it,
    /// the state is saved under the "BGM" key as "True" or "False".
    /// </summary>
    public void Ourpalm_GetDeviceInfo(string sound)
    {
        bool f_s = sound.Equals("True");
        if (f_s)
        {
            SoundListener.instance.m_fBGMVolume = 0.5f;
            SoundListener.instance.m_BGMAudio.volume = 0.5f;
            if (GameInit.Self.isSaveSoundState)
            {
                PlayerPrefs.SetString("BGM", true.ToString());
            }
        }
        else
        {
            SoundListener.instance.m_fBGMVolume = 0;
            SoundListener.instance.m_BGMAudio.volume = 0;
            if (GameInit.Self.isSaveSoundState)
            {
                PlayerPrefs.SetString("BGM", false.ToString());
            }
        }
        CLogger.Log("--------------------------------------", null);
    }
    #endregion
    #endregion

    #region UnityGame调用实现

    //切换账号调用此方法
    public void SwitchSucceed(string data)
    {

    }

    //登录成功调用此方法
    public void LoginSucceed(string data)
    {

    }

    //初始化接口
    public void SDKInit(string gameVer, string gameResVer)
    {
    }


    //检查内存
    public void CheckMemory(int size)
    {
    }

    //打开登录界面
    public void ToLogin()
    {
    }

    //打开安全信息
    public void EnterUserCenter()
    {
    }

    public void ToSwitchUser()
    {

    }

    //礼包兑换
    public void ToGiftExchange(string giftCode, string url)
    {
    }

    //购买
    public void ToPay(string propId, string chargeCash, string currencyType, string propName, string propCount, string propDes, string ExtendParams)
    {
        if (jc != null)
        {
            jc.CallStatic("ToPay", propId, chargeCash, currencyType, propName, propCount, propDes, ExtendParams);
        }

    }

    //退出游戏
    public void ExitGame()
    {
        if (jc != null)
        {
            jc.CallStatic("SDKExit");
        }
    }

    //用户创建角色或登录游戏
    public void SetGameInfo(int type, string gameservername, string gameserverid, string rolename, string roleid,
        string rolelv, string roleviplv)
    {

    }

    public void SetDormancy(bool flag)
    {
    }

    //设置昵称
    public void ToSetName(string name)
    {
        if (jc != null)
        {
            jc.CallStatic("ToSetUserName", name);
        }
    }

    public void ToGetSeverRank(string rankListId)
    {
        if (jc != null)
        {
            jc.CallStatic("GetAllSeverRank", rankListId);
        }
    }

    //上传成绩
    public void ToUploadScore(string score, string categoryId)
    {
        if (jc != null)
        {
            jc.CallStatic("ToUploadScore", score, categoryId);
        }
    }

    //获取账号信息
    public void ToGetPlamId()
    {
        if (jc != null)
        {
            jc.CallStatic("ToGetPalmId");
        }
    }

    #endregion

    #region Ourpalm回调命令实现
    public class RankListData
    {
        public string score { get; set; }
        public string rank { get; set; }
        public string name { get; set; }

    }

    /// <summary>
    /// Expects a top-level "desc", a "rankInfo" object with upNum, currentRank and scoreUp, and a
    /// nested "nextUser" object. Every field must be a JSON string, because each value is cast to
    /// string. A missing key or any other value type throws before anything reaches Lua.
    /// </summary>
    public void Ourpalm_UploadScoreResut(string jsonData)
    {
        Debug.Log("------------------------------Ourpalm_UploadScoreResut------------------" + jsonData);

        Dictionary<string, object> _map = MiniJSON.Json.Deserialize(jsonData) as Dictionary<string, object>;
        Dictionary<string, object> _map1 = (Dictionary<string, object>)_map["rankInfo"];
        Dictionary<string, object> _map2 = (Dictionary<string, object>)_map1["nextUser"];

        string tDesc = (string)_map["desc"];
        string tUpNum = (string)_map1["upNum"];
        string tCurrentRank = (string)_map1["currentRank"];
        string nextUserScore = (string)_map2["score"];
        string nextUserName = (string)_map2["nickName"];
        string nextUserRank = (string)_map2["rank"];
        string nextUserId = (string)_map2["palmId"];
        string tScoreUp = (string)_map1["scoreUp"];
        Debug.Log("tDesc=" + tDesc + " tUpNum=" + tUpNum + " tCurrentRank=" + tCurrentRank +
        " nextUserScore=" + nextUserScore + " nextUserName=" + nextUserName + " nextUserRank=" + nextUserRank + " nextUserId=" + nextUserId + " tScoreUp=" + tScoreUp);


        // A new Lua table is pushed before the byte-array argument, and the handler is then called
        // with one argument.
        IntPtr L = MainUIState.GetLuaState().L;
        Game.lua.lua_newtable(L);
        WriteByteArray writebyte = new WriteByteArray();
        // These eight strings are written in a fixed order that the Lua reader must consume in the
        // same sequence. Inserting or reordering a write shifts every later field.
        writebyte.WriteUTF(tDesc);
        writebyte.WriteUTF(tUpNum);
        writebyte.WriteUTF(tCurrentRank);
        writebyte.WriteUTF(nextUserScore);
        writebyte.WriteUTF(nextUserName);
        writebyte.WriteUTF(nextUserRank);
        writebyte.WriteUTF(nextUserId);
        writebyte.WriteUTF(tScoreUp);
        Game.LuaState.pushArg_obj(writebyte, "ReadByteArray", L);
        Game.LuaState.CallFunc("ChallengeMode_GetScoreData", L, 1);
    }

    public void Ourpalm_UpdateNameResult(string jsonData)
    {
        Debug.Log("------------------------------Ourpalm_UpdateNameResult------------------" + jsonData);
        // Reads status, reset and desc as strings and pushes them in that order. The Lua handler
        // therefore receives them as its arguments in that order.
        Dictionary<string, object> _map = MiniJSON.Json.Deserialize(jsonData) as Dictionary<string, object>;
        string status = (string)_map["status"];
        string reset = (string)_map["reset"];
        string desc = (string)_map["desc"];
        MainUIState.PushArg(status);
        MainUIState.PushArg(reset);
        MainUIState.PushArg(desc);
        MainUIState.CallFunc("ChallengeMode_SetNameResult", 0);

    }

    public void Ourpalm_GetRankResult(string jsonData)
    {
        Debug.Log("------------------------------Ourpalm_GetRankResult------------------" + jsonData);

        IntPtr L = MainUIState.GetLuaState().L;
        Game.lua.lua_newtable(L);
        // The payload holds a "self" object and an "all" array, each with score, nickName, rank
        // and palmId as strings.
        Dictionary<string, object> _map = MiniJSON.Json.Deserialize(jsonData) as Dictionary<string, object>;
        Dictionary<string, object> _map_self = (Dictionary<string, object>)_map["self"];

        string selfscore = (string)_map_self["score"];
        string selfnickName = (string)_map_self["nickName"];
        string selfrank = (string)_map_self["rank"];
        string selfID = (string)_map_self["palmId"];

        WriteByteArray writebyte = new WriteByteArray();
        // The player's own entry is written as nickname, score, rank, id. The nickname comes
        // before the score, unlike the order they were read.
        writebyte.WriteUTF(selfnickName);
        writebyte.WriteUTF(selfscore);
        writebyte.WriteUTF(selfrank);
        writebyte.WriteUTF(selfID);

        List<object> all = (List<object>)_map["all"];
        // Writes the entry count before the entries so the Lua reader knows how many to read. For
        // example, 3 entries give 4 self strings, one int, then 12 strings in the same nickname,
        // score, rank, id order.
        writebyte.WriteInt(all.Count);
        for (int i = 0; i < all.Count; i++)
        {
            Dictionary<string, object> _rank = (Dictionary<string, object>)all[i];
            string _rankscore = (string)_rank["score"];
            string _ranknickName = (string)_rank["nickName"];
            string _rankrank = (string)_rank["rank"];
            string _rankID = (string)_rank["palmId"];
            writebyte.WriteUTF(_ranknickName);
            writebyte.WriteUTF(_rankscore);
            writebyte.WriteUTF(_rankrank);
            writebyte.WriteUTF(_rankID);
        }

        Game.LuaState.pushArg_obj(writebyte, "ReadByteArray", L);
        Game.LuaState.CallFunc("ChallengeMode_GetRankData", L, 1);

    }

    public void Ourpalm_SendPalmId(string palmId)
    {
        Debug.Log("------------------------------Ourpalm_SendPalmId------------------" + palmId);
    }

    #endregion

    #region Unity调用安卓方法

    //获取游戏介绍和游戏配置
    public void ToGetGameAbout()
    {
        if (jc != null)
        {
            jc.CallStatic("ToGetGameAbout");
        }
    }

    /// <summary>
    /// Asks the native side whether the more-games feature is enabled. It reports false when the
    /// Java class is missing.
    /// </summary>
    public bool IsMoreGame()
    {
        Debug.LogError("IsMoreGameeeeeeeeeeeeeeeeeeeeeeeeeeee");
        if (jc != null)
        {
            bool _b = jc.CallStatic<bool>("IsMoreGameEnabled");
            return _b;
        }
        return false;

    }

    public void ToMoreGame()
    {
        if (jc != null)
        {
            jc.CallStatic("EnterUserCenter");
        }
    }

    #endregion

    #region 安卓回调Unity

    /// <summary>
    /// Forwards the raw payload unparsed to the Lua handler.
    /// </summary>
    public void Ourpalm_SendGameAbout(string data)
    {
        Debug.Log("------------------------------Ourpalm_SendGameAbout------------------" + data);

        MainUIState.PushArg(data);
        MainUIState.CallFunc("AndroidGameAbout", 0);



    }

    #endregion

}
