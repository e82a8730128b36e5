/*
 * Wraps one SQLiteDB handle: a Load method opens a database file and can apply a key cut from an
 * obscured string, and queries then run on that handle. A Load call has to come before GetQuary or
 * ExcuteNonQuary, because the handle starts as null.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class DBConnection
{
	private SQLiteDB m_DBConnection			= null;

	private readonly ObscuredString m_strAttachCommand		= "00DB_KEY_PLACEHOLDER_000000";
	private readonly ObscuredString m_strDataCount			= "217";

	public DBConnection()
	{
	}

	public SQLiteQuery GetQuary(string strQuary)
	{
		return new SQLiteQuery(m_DBConnection, strQuary);
	}

	protected int minDataCount
	{
		get
		{
			return int.Parse(((string)m_strDataCount).Substring(0, 1));
		}
	}

	protected int maxDataCount
	{
		get
		{
			return int.Parse(((string)m_strDataCount).Substring(1));
		}
	}

	/// <summary>
	/// The first character of m_strDataCount is the start index and the remaining characters are
	/// the length of the slice. For example, a value of "35" would take 5 characters starting at
	/// index 3.
	/// </summary>
	ObscuredString blob
	{
		get
		{
			return ((string)m_strAttachCommand).Substring(minDataCount, maxDataCount);
		}
	}

	public string GetBlob()
	{
		// 테스트 하기 쉽게 하기위해
		return blob;
	}

	/// <summary>
	/// Passing false calls Key on the newly opened handle, and passing true calls Rekey instead.
	/// Every Load method calls this with no argument.
	/// </summary>
	void AddBlob(bool bTrace = false)
	{
		if (bTrace == false)
		{
			m_DBConnection.Key(blob);
		}
		else
		{
			m_DBConnection.Rekey(blob);
		}
	}

	public void LoadDirect(string strFileName, bool bEncrypt = true)
	{
		string strPath = GString.Append("/Resources/Binary/DB/{0}.bytes", strFileName);
		string strFinalPath = Application.dataPath + strPath;

		m_DBConnection		= new SQLiteDB();
		m_DBConnection.Open(strFinalPath);

		if (bEncrypt == true)
		{
			AddBlob();
		}
	}

	public void LoadDirect_AbsolutePath(string strFileName, bool bEncrypt = true)
	{
		m_DBConnection		= new SQLiteDB();
		m_DBConnection.Open(strFileName);

		if (bEncrypt == true)
		{
			AddBlob();
		}
	}

	/// <summary>
	/// bOverWrite chooses which FileAccessManager lookup resolves the path under Binary/DB.
	/// </summary>
	public void Load(string strFileName, bool bOverWrite = false, bool bEncrypt = true)
	{
		string strPath	= GString.Append("Binary/DB/{0}", strFileName);
		string strFinalPath = string.Empty;

		if (bOverWrite == true)
		{
			strFinalPath = FileAccessManager.GetFileAccessPath(strPath);
		}
		else
		{
			strFinalPath = FileAccessManager.GetFileAccessPath_DontOverWrite(strPath);
		}

		m_DBConnection	= new SQLiteDB();
		m_DBConnection.Open(strFinalPath);

		if (bEncrypt == true)
		{
			AddBlob();
		}
	}

	/// <summary>
	/// Steps the query only once, so it fits statements that return no rows. The query is released
	/// right afterwards.
	/// </summary>
	public void ExcuteNonQuary(string strMessage)
	{
		SQLiteQuery query		= new SQLiteQuery(m_DBConnection, strMessage);

		query.Step();

		query.Release();

		query					= null;
	}

	public void Close()
	{
		// Skips the call when no Load has run.
		if (null != m_DBConnection)
		{
			m_DBConnection.Close();
		}
	}
}
