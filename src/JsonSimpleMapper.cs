using System.Collections.Generic;
using System.Reflection;
using LitJson;

/// <summary>
/// Reads JSON text into LitJson data for the packet readers. Those readers ask for members that a
/// reply may not hold (data["error"] != null), so a missing member answers null here instead of
/// throwing. Empty text has nothing to map and gives null; text that is not JSON throws.
/// </summary>
public static class JsonSimpleMapper
{
	static readonly FieldInfo members = typeof(JsonData).GetField("inst_object", BindingFlags.Instance | BindingFlags.NonPublic);

	public static JsonData ToObject(string json)
	{
		if (json == null || json.Trim().Length == 0)
		{
			return null;
		}
		JsonData data = JsonMapper.ToObject(json);
		Open(data);
		return data;
	}

	static void Open(JsonData data)
	{
		if (data == null)
		{
			return;
		}
		if (data.IsObject)
		{
			Members table = new Members();
			foreach (string key in data.Keys)
			{
				table.Add(key, data[key]);
			}
			members.SetValue(data, table);
			foreach (JsonData value in table.Values)
			{
				Open(value);
			}
		}
		else if (data.IsArray)
		{
			for (int i = 0; i < data.Count; i++)
			{
				Open(data[i]);
			}
		}
	}

	/// <summary>An object's members, where asking for an absent one answers null.</summary>
	class Members : Dictionary<string, JsonData>, IDictionary<string, JsonData>
	{
		JsonData IDictionary<string, JsonData>.this[string key]
		{
			get
			{
				JsonData value;
				TryGetValue(key, out value);
				return value;
			}
			set { this[key] = value; }
		}
	}
}
