/*
 * Singleton Unity component that talks to the game server for login, nickname and code changes,
 * score upload and rankings. Start claims the singleton slot, creates or reuses a GameConnection
 * and sends the login request. Each Net method passes DoRequest the names of its completion, error
 * and network-error methods, together with a request id and arguments. The completion methods cast
 * the returned packet and copy its values into the static ConstData fields or into the rank array.
 * SetScore lets Lua scripts send a score through the same instance.
 */
using UnityEngine;
using System;

public class DRClickRanking : MonoBehaviour
{
	public static string sSharedText;
	static GameObject container;
	private string iText;
	
	static DRClickRanking instance=null;
	
	public RankItem[] rank=new RankItem[0];
	
	public RankItem[] MyRank=new RankItem[0];
	
	
	GameConnection iConnection;

	/// <summary>
	/// Creates a new GameObject named Controller that carries this component when either the
	/// container or the instance is missing. This also covers destroyed objects, because Unity's
	/// null check is true for them.
	/// </summary>
	public static DRClickRanking GetInstance()
	{
		if (container == null || instance==null)
		{
			container = new GameObject();
			container.name = "Controller";
			instance = container.AddComponent<DRClickRanking>();
		}
		return instance;

	}
	
	private void StoreText()
	{
		sSharedText = this.iText;

	}
	// Use this for initialization
	
	void Start () {
		// If another container already holds the slot, that object is destroyed and this one takes
		// over, so only the newest instance stays live.
		if (container != gameObject){
			if (container == null){
				container = gameObject;
				instance=this;
			}else{
				UnityEngine.Object.Destroy(container);
				container = gameObject;
				instance=this;
			}
		}
		
		// The connection has to exist before the login request below uses it.
		InitConnection();

		NetLogin("DEVICE_ID_PLACEHOLDER");
	}
	
	void FixedUpdate () {
	}
	
	void Update () {
		
	}
	
	/// <summary>
	/// Reuses a GameConnection already on this object, so a second call doesn't add another one.
	/// </summary>
	void InitConnection () {
		iConnection = gameObject.GetComponent<GameConnection>();
		if (iConnection == null){
			iConnection = gameObject.AddComponent<GameConnection>();
		}
		
		
		iConnection.InitConnection(GamePacketsFactory.CreateF(), string.Empty);
		iConnection.SetBaseUrl(NetworkSetting.mServerUrl);
		
	}
	
	public void NetError(){
		print("未联网。、、、、、、、、、、、、、、、、、、、、、、、、、");
		ConstData.Net=false;
	}
	
	
	public void NetLogin(string aDID){
		
		iConnection.DoRequest(gameObject, "NetLoginComplete", "NetLoginError", "NetError", 2, aDID);
		
	}
	
	/// <summary>
	/// Marks the network as reachable, then copies the id, nickname and server time from the login
	/// packet into ConstData.
	/// </summary>
	public void NetLoginComplete(BasePacket aBP){
		ConstData.Net=true;
		NetLoginPacket aPacket = (NetLoginPacket)aBP;
		
		print(aPacket.ID);
		print(ConstData.ID);
		
		ConstData.ID=aPacket.ID;
		
		ConstData.NiceName=aPacket.NickName;
		
		print(aPacket.sTime);
		
		ConstData.NowDate=ConvertLongDateTime(aPacket.sTime);
		
		
		
	}

	/// <summary>
	/// Treats d as milliseconds after midnight on 1970-01-01 in local time. Appending four zeros
	/// multiplies d by 10000, which turns milliseconds into 100-nanosecond ticks. For example, d =
	/// 1500 gives 15000000 ticks, which is 1.5 seconds after that midnight.
	/// </summary>
	public static DateTime ConvertLongDateTime(long d)
	{
		DateTime time = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
		long lTime = long.Parse(d + "0000");
		TimeSpan toNow = new TimeSpan(lTime);
		DateTime targetDt = time.Add(toNow);
		return targetDt;
	}
	
	public void NetLoginError(BasePacket aBP){
		print("未联网111111111111111111111111111111111111111、、、、、、、、、、、、、、、");
	}
	
	
	// 修改昵称
	public void NetNewName(string aName)
	{
		iConnection.DoRequest(gameObject, "NetNewNameComplete", "NetNewNameError", "NetError", 3,ConstData.ID,aName);
	}
	
	
	// 修改编号
	
	public void NetNewCode(string aCode)
	{
		iConnection.DoRequest(gameObject, "NetNewCodeComplete", "NetNewCodeError", "NetError", 7, ConstData.ID,aCode);
		
	}
	
	public void NetNewCodeComplete(BasePacket aBP)
	{
		
		// The code response is read as a NetSignInPacket, not as the login packet type that the
		// name change uses.
		NetSignInPacket aPacket = (NetSignInPacket)aBP;
		
		ConstData.NiceCode=aPacket.NickCode;

		print("aaaaaaaaaaaaaaaaaaaaa:"+ConstData.NiceCode);

	}
	
	
	public void NetNewNameComplete(BasePacket aBP){
		NetLoginPacket aPacket = (NetLoginPacket)aBP;
		
		ConstData.NiceName=aPacket.NickName;
		
	}
	
	public void NetNewNameError(BasePacket aBP){
	}
	
	public void NetNewCodeError(BasePacket aBP){
	}
	
	
	
	public void NetRank(int cityid){
		print(ConstData.ID);
		print(gameObject);
		
		print(cityid);
		
		iConnection.DoRequest(this.gameObject, "NetRankComplete", "NetRankError", "NetError", 5, ConstData.ID,cityid);
		
		
	}
	
	public void NetRankComplete(BasePacket aBP){
		NetRankPacket aPacket = (NetRankPacket)aBP;
		
		// The new array is replaced at once by the packet's own array, so rank refers to that
		// array.
		rank=new RankItem[aPacket.rank.Length];
		
		rank=aPacket.rank;
		
		
		
	}
	
	public void NetRankError(BasePacket aBP){
	}
	
	
	public void NetNewScore(int aScore,int aCtiyid,int MapLevel){
		
		print(ConstData.ID);
		
		iConnection.DoRequest(gameObject, "NetNewScoreComplete", "NetNewScoreError", "NetError", 4, ConstData.ID,aScore,aCtiyid,MapLevel);
	}
	
	
	/// <summary>
	/// Marked as a Lua C function callback so it can be handed to native code under AOT
	/// compilation. Reads the score, city id and map level from Lua arguments 1 to 3, truncating
	/// each to int. Returns 0 because it pushes no results back to Lua.
	/// </summary>
	[AOT.MonoPInvokeCallback( typeof( Game.lua.lua_CFunction ) )]
	public static int SetScore(IntPtr L){
		int Score = (int)Game.lua.luaL_checknumber(L, 1);
		
		int Id = (int)Game.lua.luaL_checknumber(L, 2);
		
		int MapLevel = (int)Game.lua.luaL_checknumber(L, 3);
		
		GetInstance().NetNewScore(Score,Id,MapLevel);
		
		
		return 0;
	}
	
	
	
	public void NetNewScoreComplete(BasePacket aBP){
		
	}
	
	public void NetNewScoreError(BasePacket aBP){
	}
	
	
	public void NetMission(){
	}
	
	public void NetMissionComplete(BasePacket aBP){
		
	}
	
	public void NetMissionError(BasePacket aBP){
		
	}
	
	
	
	void tsButOnClick(GameObject okss)
	{
		
		
	}
	
	
	/// <summary>
	/// Loads the word list text from Data/bad, splits it on 'f' and replaces each piece with four
	/// asterisks. The piece after the last separator isn't used.
	/// </summary>
	public static string CheckKeyword(string strText)
	{
		string ChangeStr = ResourceManager1.getInstance().LoadText("Data/bad", ResourceManager1.ResourceLocation.Resource);
		string[] ChangeList= ChangeStr.Split('f');
		for (int i = 0; i < ChangeList.Length - 1; i++)
		{
			strText = strText.Replace(ChangeList[i], "****");
		}
		return strText;
	}
	
}
