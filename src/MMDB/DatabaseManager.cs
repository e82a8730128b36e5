using System.Collections.Generic;

namespace MMDB
{
	/// <summary>The in-memory databases by name; LuaGame's MMDB functions all go through Current.</summary>
	public class DatabaseManager
	{
		private static DatabaseManager current;

		public static DatabaseManager Current
		{
			get
			{
				if (current == null)
				{
					current = new DatabaseManager();
				}
				return current;
			}
		}

		private Dictionary<string, Database> databases = new Dictionary<string, Database>();

		/// <summary>A new empty database; one already under that name is replaced.</summary>
		public Database CreateDatabase(string name)
		{
			Database db = new Database(name);
			databases[name] = db;
			return db;
		}

		/// <summary>The database of that name, or null.</summary>
		public Database GetDatabase(string name)
		{
			Database db;
			databases.TryGetValue(name, out db);
			return db;
		}
	}
}
