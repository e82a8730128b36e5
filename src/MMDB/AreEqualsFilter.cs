namespace MMDB
{
	/// <summary>Accepts the rows whose value in one column equals a given value.</summary>
	public class AreEqualsFilter : IRowFilter
	{
		private int position;
		private object value;

		public AreEqualsFilter(int position, object value)
		{
			this.position = position;
			this.value = value;
		}

		public bool Accept(Row row)
		{
			return object.Equals(row[position], value);
		}
	}
}
