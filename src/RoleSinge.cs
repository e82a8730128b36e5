/*
 * Holds a role's profile and currencies, which are read from and written to JSON through
 * AbsJsonObject helpers. Money and Cash are stored encoded: each setter spreads the value into
 * several fields, and each getter rebuilds it from the encoded one, while MoneyShow and CashShow
 * return the raw value last set. IsLogin depends only on the id, which starts at -1.
 */
using System;
using LitJson;
using UnityEngine;

/// <summary>
/// 此类用于存储比较全的角色数据
/// </summary>
public class RoleSinge : AbsJsonObject
{
	public enum RoleType
	{
		AI,
		Player,
	}

	public RoleSinge.RoleType mType;

	/// <summary>
	/// -1 means no id; any value of 0 or more, including 0, makes IsLogin true.
	/// </summary>
	private int iID = -1;
	private string iNiceName = string.Empty;

	public bool IsLogin
	{
		get
		{
			return (iID >= 0);
		}
	}

	public int ID
	{
		get
		{
			return iID;
		}
		set
		{
			this.iID = value;
		}
	}

	public string NiceName
	{
		get
		{
			return iNiceName;
		}
		set
		{
			iNiceName = value;
		}
	}

	private DateTime iNowDate;
	private string iFace;
	private int iLevel;
	private int iVIP;
	private int iNation;
	private int iFactionID;
	private string iFactionName;

	private int iMoneyShow;
	private int iMoneyFalse;
	private int iMoneyDouble;
	private int iMoneyNegative;
	private int iMoneyReal;

	private int iCashShow;
	private int iCashFalse;
	private int iCashDouble;
	private int iCashNegative;
	private int iCashReal;

	private int iHonor;

	public DateTime NowDate
	{
		get
		{
			return iNowDate;
		}
		set
		{
			this.iNowDate = value;
		}
	}
	public int Level
	{
		get
		{
			return iLevel;
		}
		set
		{
			this.iLevel = value;
		}
	}
	public int Vip
	{
		get
		{
			return iVIP;
		}
		set
		{
			this.iVIP = value;
		}
	}
	public int Nation
	{
		get
		{
			return iNation;
		}
		set
		{
			this.iNation = value;
		}
	}
	public int FactionId
	{
		get
		{
			return iFactionID;
		}
		set
		{
			this.iFactionID = value;
		}
	}
	public string FactionName
	{
		get
		{
			return iFactionName;
		}
		set
		{
			this.iFactionName = value;
		}
	}
	public int Money
	{
		get
		{
			if (ID == 0)
			{
				// Decodes iMoneyReal: for a value of 100, the setter stored -1026, and -(-1026 +
				// 826) / 2 gives 100.
				return -(iMoneyReal + 826) / 2;
			}
			else
			{
				return -(iMoneyReal + 826) / 2;
			}
		}
		set
		{
			iMoneyShow = value;
			iMoneyFalse = value;
			iMoneyDouble = value * 2;
			iMoneyNegative = -value;
			// The encoding is -2v - 826. It round-trips only while 2 × value stays inside int
			// range; for example, 1,100,000,000 wraps and decodes to -1,047,483,648.
			iMoneyReal = -value * 2 - 826;
		}
	}
	public int MoneyShow
	{
		get
		{
			return this.iMoneyShow;
		}
	}
	public int Cash
	{
		get
		{
			if (ID == 0)
			{
				return -(iCashReal + 2014) / 2;
			}
			else
			{
				return -(iCashReal + 2014) / 2;
			}
		}
		set
		{
			iCashShow = value;
			iCashFalse = value;
			iCashDouble = value * 2;
			iCashNegative = -value;
			// Same scheme with offset 2014: 50 is stored as -2114 and decoded back to 50.
			iCashReal = -value * 2 - 2014;
		}
	}
	public int CashShow
	{
		get
		{
			return this.iCashShow;
		}
	}
	public int Honor
	{
		get
		{
			return iHonor;
		}
		set
		{
			this.iHonor = value;
		}
	}

	public RoleSinge()
	{

	}

	public override void ReadJson(JsonData aData)
	{
		// Non-object input returns before any field is touched, so old values are kept.
		if (false == IsObject(aData)) return;
		Level = ReadInt("level", aData);
		Vip = ReadInt("vip", aData);
		Nation = ReadInt("nation", aData);
		FactionId = ReadInt("factionId", aData);
		FactionName = ReadString("factionName", aData);
		// Assigning through Money and Cash runs their encoding setters.
		Money = ReadInt("money", aData);
		Cash = ReadInt("cash", aData);
		Honor = ReadInt("honor", aData);
	}


	/// <summary>
	/// Emits the decoded Money and Cash values; ID, NiceName, NowDate and mType are not written.
	/// </summary>
	public override string GetJsonBody()
	{
		string iReturn = string.Empty;
		iReturn = AddAttr(iReturn, "level", Level);
		iReturn = AddAttr(iReturn, "vip", Vip);
		iReturn = AddAttr(iReturn, "nation", Nation);
		iReturn = AddAttr(iReturn, "factionId", FactionId);
		iReturn = AddAttr(iReturn, "factionName", FactionName);
		iReturn = AddAttr(iReturn, "money", Money);
		iReturn = AddAttr(iReturn, "cash", Cash);
		iReturn = AddAttr(iReturn, "honor", Honor);
		return iReturn;
	}
}
