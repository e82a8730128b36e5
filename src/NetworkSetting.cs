/// <summary>
/// Holds the server settings and the table of remote calls that GameConnection uses. URL_METHODS is
/// indexed by request id, and each entry's id equals its index. Each entry gives the service path
/// added to the base url, the JSON-RPC method name, and the id of the packet type its reply is
/// parsed into. Index 0 is null, and entry 1, with an empty path and method, is the version-update
/// check.
/// </summary>
public class NetworkSetting
{
    public const bool IS_GZIP = false;

    public static string mServerUrl = "http://devildietest.example/rpc/";
    public static int mServerId = -1;

    public class UrlMethod
    {
        public string url;
        public string method;
        public int id;
        public int rOpCode;

        public UrlMethod(string a_url, string a_method, int a_id, int a_opcode)
        {
            url = a_url;
            method = a_method;
            id = a_id;
            rOpCode = a_opcode;
        }
    };

    /// <summary>
    /// A reply packet whose ErrorID is -1 means success; GameConnection sends any other value to
    /// the error callback.
    /// </summary>
    public readonly static int NET_ERROR_NO = -1;
    public readonly static int NET_ERROR_SERVICE = 0;
    public readonly static int NET_ERROR_LOGIC = 1000;

    public readonly static int NET_ERROR_USER_NEWROLE = 4001;
	public readonly static int NET_ERROR_USER_DUPLICATIONNAME = 4002;

    // service id
    private readonly static string[] URL_ARRAY = new string[]
	{
		string.Empty,
        "IPlayerService",		//for player services
        "IRankService"			
	};

    // method
    public readonly static NetworkSetting.UrlMethod[] URL_METHODS = new NetworkSetting.UrlMethod[]
	{
		null,
		new NetworkSetting.UrlMethod(URL_ARRAY[0], string.Empty, 1, UpdateResponsePacket.GetStaticID()),
        new NetworkSetting.UrlMethod(URL_ARRAY[1], "reg", 2, NetLoginPacket.GetStaticID()),
        new NetworkSetting.UrlMethod(URL_ARRAY[1], "modiyNickName", 3, NetLoginPacket.GetStaticID()),
        new NetworkSetting.UrlMethod(URL_ARRAY[1], "uploadScore", 4, NetRankPacket.GetStaticID()),
		new NetworkSetting.UrlMethod(URL_ARRAY[2], "rank", 5, NetRankPacket.GetStaticID()),
        new NetworkSetting.UrlMethod(URL_ARRAY[1], "signIn",6,NetSignInPacket.GetStaticID()),
        new NetworkSetting.UrlMethod(URL_ARRAY[1], "uploadRedeemCode", 7, NetSignInPacket.GetStaticID()),
	};
};
