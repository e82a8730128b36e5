using System.Collections.Generic;

namespace MMDB
{
	/// <summary>Columns in the order they were added, and rows whose values line up with them.</summary>
	public class Table
	{
		public string Name;

		private List<Column> columns = new List<Column>();
		private List<Row> rows = new List<Row>();

		public Table(string name)
		{
			Name = name;
		}

		public int RowCount
		{
			get { return rows.Count; }
		}

		public int ColumnCount
		{
			get { return columns.Count; }
		}

		public void AddColumn(Column column)
		{
			columns.Add(column);
		}

		public Column GetColumn(int position)
		{
			return columns[position];
		}

		/// <summary>The position of the column of that name, or -1.</summary>
		public int GetColumnPosition(string name)
		{
			return columns.FindIndex(c => c.Name == name);
		}

		/// <summary>Adds a row holding values in column order.</summary>
		public Row AddRow(object[] values)
		{
			Row row = new Row(this, values);
			rows.Add(row);
			return row;
		}

		/// <summary>The row at index, counted from 0.</summary>
		public Row GetRow(int index)
		{
			return rows[index];
		}

		public List<Row> GetRows()
		{
			return rows;
		}

		/// <summary>The rows the filter accepts, in table order.</summary>
		public RowList ApplyFilter(IRowFilter filter)
		{
			RowList list = new RowList();
			foreach (Row row in rows)
			{
				if (filter.Accept(row))
				{
					list.Add(row);
				}
			}
			return list;
		}

		public void RemoveRow(int index)
		{
			rows.RemoveAt(index);
		}

		public void RemoveRow(Row row)
		{
			rows.Remove(row);
		}
	}
}
