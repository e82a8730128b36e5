namespace MMDB
{
	/// <summary>A table column, known by its name.</summary>
	public class Column
	{
		public string Name;

		public Column(string name)
		{
			Name = name;
		}
	}
}
