using System;

namespace MMDB
{
	/// <summary>One value per column of its table, read and set by position or column name.</summary>
	public class Row
	{
		private Table table;
		private object[] values;

		/// <summary>Values beyond the table's columns are dropped; missing ones stay null.</summary>
		public Row(Table table, object[] values)
		{
			this.table = table;
			this.values = new object[table.ColumnCount];
			Array.Copy(values, this.values, Math.Min(values.Length, this.values.Length));
		}

		public int ColumnCount
		{
			get { return values.Length; }
		}

		public Column GetColumn(int position)
		{
			return table.GetColumn(position);
		}

		public object this[int position]
		{
			get { return values[position]; }
			set { values[position] = value; }
		}

		public object this[string columnName]
		{
			get { return values[table.GetColumnPosition(columnName)]; }
			set { values[table.GetColumnPosition(columnName)] = value; }
		}
	}
}
