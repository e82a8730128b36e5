/*
 * Process-wide client settings and login state, kept in static fields. These include the device
 * id, read once from SystemInfo when the type is initialized, the user id and nickname set after
 * login, and the server time.
 */
using UnityEngine;
using System;
using LitJson;

public class ConstData : RoleSinge {
	public const string mChannel = "XIYO";
	public static string mDeviceId = SystemInfo.deviceUniqueIdentifier;
	
	public const bool IS_GZIP = true;

	public static int iCityid = 0;
	public static int mMainVersion = 1;
	public static int mSideVersion = 1;
	public static int mUid = default(int);
	public static bool mVisitor = default(bool);
	public static bool Net=false;
	public static String mBaseRes = string.Empty;
	/// <summary>
	/// Reads the static id, so once ID is set to zero or more it turns true for every instance. It
	/// starts false because iID starts at -1.
	/// </summary>
	public bool IsLogin{
		get{
			if (iID >= 0){
				return true;
			}
			return false;
		}
	}

	public string iFace;

	public static readonly string[] S_LOGIN_TYPE = new string[]{"XIYO", "TTWB", "SINA", "91AZ"};
	static int iID = -1;
	public static int ID{
		get{
			return iID;
		}
		set{
			iID = value; 
		}
	}
	
	public static string iNiceName = string.Empty;
	public static string NiceName{
		get{
			return iNiceName;
		}
		set{
			iNiceName = value;
		}
	}

	public static string iNiceCode = string.Empty;
	public static string NiceCode{
		get{
			return iNiceCode;
		}
		set{
			iNiceCode = value;
		}
	}
	
	int iLevel;
	public int Level{
		get{
			return iLevel;
		}
		set{
			iLevel = value;
		}
	}
	
	public static int TickInterval = 300000;
	
	public static DateTime iNowDate;
	public static DateTime NowDate{
		get{
			return iNowDate;
		}
		set{
			iNowDate = value;
		}
	}

	public static float GAME_UI_SHAKEBASE = 0.01f;
	public ConstData(){}
}
