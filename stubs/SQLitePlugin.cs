// Stand-in for the game's SQLite plugin (SQLiteDB, SQLiteQuery), handed on to Microsoft.Data.Sqlite.
// Only the members src/ calls: SQLiteDB.Open/Key/Rekey/Close and SQLiteQuery Bind/Step/GetOrdinal/
// GetString/GetInt32/GetInt64/GetFloat/Release/Close. Column reads follow SQLite's own conversions
// (sqlite3_column_*): a NULL value, or no current row, reads as null / 0.
using System;
using Microsoft.Data.Sqlite;

public class SQLiteDB
{
	SqliteConnection m_Connection;

	internal SqliteConnection connection { get { return m_Connection; } }

	// Opens (or creates) the database file at strPath. A file that cannot be opened throws.
	public void Open(string strPath)
	{
		Close();

		SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
		builder.DataSource = strPath;
		builder.Pooling = false;

		m_Connection = new SqliteConnection(builder.ToString());
		m_Connection.Open();
	}

	// Passed to the library as PRAGMA key. Plain SQLite (no encryption built in) ignores it, so the
	// database stays readable as it is.
	public void Key(string strKey)
	{
		_Pragma("key", strKey);
	}

	// Passed on as PRAGMA rekey; plain SQLite ignores it as well.
	public void Rekey(string strKey)
	{
		_Pragma("rekey", strKey);
	}

	void _Pragma(string strName, string strValue)
	{
		using (SqliteCommand cmd = m_Connection.CreateCommand())
		{
			// A PRAGMA takes no parameters, so SQLite quotes the bound value for it.
			cmd.CommandText = "SELECT quote($value)";
			cmd.Parameters.AddWithValue("$value", strValue ?? string.Empty);
			cmd.CommandText = "PRAGMA " + strName + " = " + (string)cmd.ExecuteScalar();
			cmd.Parameters.Clear();
			cmd.ExecuteNonQuery();
		}
	}

	// Safe to call more than once.
	public void Close()
	{
		if (m_Connection != null)
		{
			m_Connection.Close();
			m_Connection.Dispose();
			m_Connection = null;
		}
	}
}

public class SQLiteQuery
{
	SqliteCommand m_Command;
	SqliteDataReader m_Reader;
	bool m_bHasRow;

	// Compiles the statement at once, so bad SQL or a missing table throws here.
	public SQLiteQuery(SQLiteDB db, string strQuery)
	{
		if (db == null || db.connection == null)
			throw new InvalidOperationException("SQLiteQuery: the database is not open.");

		m_Command = db.connection.CreateCommand();
		m_Command.CommandText = strQuery;
		m_Command.Prepare();
	}

	// Binds the statement's next parameter, ?1 first, then ?2 ...; called before the first Step.
	public void Bind(int iValue)
	{
		m_Command.Parameters.AddWithValue("?" + (m_Command.Parameters.Count + 1), iValue);
	}

	// Runs the statement on the first call; each call moves to the next row. Returns false when no
	// row is left (and for statements that return no rows).
	public bool Step()
	{
		_Execute();
		m_bHasRow = m_Reader.Read();
		return m_bHasRow;
	}

	void _Execute()
	{
		if (m_Command == null)
			throw new InvalidOperationException("SQLiteQuery: the query was released.");

		if (m_Reader == null)
			m_Reader = m_Command.ExecuteReader();
	}

	// Index of the named column in the result; an unknown name throws.
	public int GetOrdinal(string strName)
	{
		_Execute();
		return m_Reader.GetOrdinal(strName);
	}

	bool _IsNull(int iIndex)
	{
		return m_Reader == null || !m_bHasRow || m_Reader.IsDBNull(iIndex);
	}

	public string GetString(int iIndex)
	{
		return _IsNull(iIndex) ? null : m_Reader.GetString(iIndex);
	}

	public string GetString(string strName)
	{
		return GetString(GetOrdinal(strName));
	}

	public long GetInt64(int iIndex)
	{
		return _IsNull(iIndex) ? 0L : m_Reader.GetInt64(iIndex);
	}

	// Like sqlite3_column_int: the low 32 bits of the 64-bit value.
	public int GetInt32(int iIndex)
	{
		return unchecked((int)GetInt64(iIndex));
	}

	public int GetInt32(string strName)
	{
		return GetInt32(GetOrdinal(strName));
	}

	public float GetFloat(int iIndex)
	{
		return _IsNull(iIndex) ? 0f : (float)m_Reader.GetDouble(iIndex);
	}

	public float GetFloat(string strName)
	{
		return GetFloat(GetOrdinal(strName));
	}

	// Frees the statement. Safe to call more than once.
	public void Release()
	{
		if (m_Reader != null)
		{
			m_Reader.Dispose();
			m_Reader = null;
		}
		if (m_Command != null)
		{
			m_Command.Dispose();
			m_Command = null;
		}
		m_bHasRow = false;
	}

	public void Close()
	{
		Release();
	}
}
