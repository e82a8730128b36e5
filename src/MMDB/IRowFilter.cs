namespace MMDB
{
	/// <summary>Picks rows for Table.ApplyFilter.</summary>
	public interface IRowFilter
	{
		bool Accept(Row row);
	}
}
