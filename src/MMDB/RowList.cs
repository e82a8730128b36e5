using System.Collections.Generic;

namespace MMDB
{
	/// <summary>The rows a filter picked out of a table.</summary>
	public class RowList : List<Row>
	{
	}
}
