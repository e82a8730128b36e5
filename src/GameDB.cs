/*
 * Singleton holding the game's database connections, indexed by DDDBLIST_ values. _Init opens one
 * connection, and OnDestroyUnManaged closes and clears all of them before the base teardown.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameDB: Singleton<GameDB>
{
	List<DBConnection> m_DBConnection_List = new List<DBConnection>();

	public GameDB()
	{
	}

	/// <summary>
	/// The index must already exist in the list. The old connection is closed before its slot is
	/// replaced, and the new file is opened with the default key step.
	/// </summary>
	public void ChangeGameDB(DDDBLIST_ db, string strPath)
	{
		m_DBConnection_List[(int)db].Close();

		m_DBConnection_List[(int)db] = new DBConnection();
		m_DBConnection_List[(int)db].LoadDirect_AbsolutePath(strPath);
	}

	void _LoadGameDB()
	{
		DBConnection type		= new DBConnection();

		// In the editor the file is read directly from the data path. Builds resolve it through
		// Load without overwrite, and neither path applies a key.
		if (Application.isEditor == true)
		{
			type.LoadDirect("clinet", false);
		}
		else
		{
			type.Load("clinet", false, false);
		}

		m_DBConnection_List.Add(type);
	}

	protected override void _Init()
	{
		_LoadGameDB();
	}

	protected override void OnDestroyUnManaged()
	{
		_CloseDB();

		base.OnDestroyUnManaged();
	}

	void _CloseDB()
	{
		for (int i = 0; i < m_DBConnection_List.Count; ++i)
		{
            m_DBConnection_List[i].Close();
		}

		m_DBConnection_List.Clear();
	}

	public DBConnection GetDBConnection(DDDBLIST_ db)
	{
		return m_DBConnection_List[(int)db];
	}
}
