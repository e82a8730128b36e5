using System;
using System.Text.Json;

// DDUtility: turns a saved record (such as the account info kept in
// PlayerPrefs) into one string and back. The string carries the record's type, so ByteToStruct
// needs nothing else to rebuild it.
public static class DDUtility
{
	static readonly JsonSerializerOptions st_Options = new JsonSerializerOptions { IncludeFields = true };

	public static string StructToString<T>(T value)
	{
		return typeof(T).AssemblyQualifiedName + "\n" + JsonSerializer.Serialize(value, typeof(T), st_Options);
	}

	public static object ByteToStruct(string strValue)
	{
		int iSplit = strValue.IndexOf('\n');
		Type type = Type.GetType(strValue.Substring(0, iSplit), true);
		return JsonSerializer.Deserialize(strValue.Substring(iSplit + 1), type, st_Options);
	}
}
