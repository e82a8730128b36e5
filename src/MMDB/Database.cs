using System.Collections.Generic;

namespace MMDB
{
	/// <summary>A named set of tables.</summary>
	public class Database
	{
		public string Name;

		private Dictionary<string, Table> tables = new Dictionary<string, Table>();

		public Database(string name)
		{
			Name = name;
		}

		/// <summary>A new empty table; one already under that name is replaced.</summary>
		public Table CreateTable(string name)
		{
			Table table = new Table(name);
			tables[name] = table;
			return table;
		}

		/// <summary>The table of that name, or null.</summary>
		public Table GetTable(string name)
		{
			Table table;
			tables.TryGetValue(name, out table);
			return table;
		}

		public void RemoveTable(string name)
		{
			tables.Remove(name);
		}
	}
}
