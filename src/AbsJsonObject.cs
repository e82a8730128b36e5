/*
 * Builds JSON text by hand through string concatenation and reads values back out of LitJson
 * JsonData trees, as a base for objects that serialize themselves. Subclasses override GetJsonBody
 * to produce their members without the outer braces, usually by chaining AddAttr calls, where each
 * call appends one "name":value pair to the body built so far. AddObjMark or AddObjAttr then wraps
 * such a body into an object. The Read helpers take a member name and a JsonData node and parse
 * that member's text, or the node's own text when the name is empty, and fall back to a default
 * when the member is absent. ReadArray builds typed arrays from JSON arrays, and ParseVector2 and
 * ParseVector3 rely on it.
 */
using UnityEngine;

using System;
using System.Linq;
using System.IO.Compression;
using LitJson;

/// <summary>
/// Holds no state: everything shared is in the static helpers, and the two virtuals default to an
/// empty body and a read that does nothing.
/// </summary>
public abstract class AbsJsonObject
{
	protected AbsJsonObject(){
		
	}
	
	/// <summary>
	/// Returns the members as comma-separated pairs with no braces. GetArrayString writes this text
	/// into an array as it is, while AddAttr with an object wraps it in braces, so an empty body
	/// gives {} there.
	/// </summary>
	public virtual string GetJsonBody(){
		return string.Empty;
	}
	
	public virtual void ReadJson(JsonData aData){

	}
	
	public static string AddObjMark(string aBody){
		return "{" + aBody + "}";
	}
	
	/// <summary>
	/// Nests the body under one name without bracing the body itself, e.g. body [1] with name n
	/// gives {"n":[1]}.
	/// </summary>
	public static string AddObjMark(string aBody, string aName){
		return "{\"" + aName + "\":" + aBody + "}";
	}
	
	public static string AddArrayMark(string aBody){
		return "[" + aBody + "]";
	}
	
	/// <summary>
	/// Appends one pair to aBody, with a comma before it only when aBody already has text, so a
	/// chain starting from an empty string gives "a":1,"b":2 with no leading comma. The name is
	/// inserted without escaping. Booleans are lowercased to JSON's true and false.
	/// </summary>
	public static string AddAttr(string aBody, string aName, bool aParam){
		if (string.IsNullOrEmpty(aBody)){
			return "\"" + aName + "\":" + aParam.ToString().ToLower();
		}else{
			return aBody + ",\"" + aName + "\":" + aParam.ToString().ToLower();
		}
	}

	
	public static string AddAttr(string aBody, string aName, int aParam){
		if (string.IsNullOrEmpty(aBody)){
			return "\"" + aName + "\":" + aParam.ToString();
		}else{
			return aBody + ",\"" + aName + "\":" + aParam.ToString();
		}
	}
	
	public static string AddAttr(string aBody, string aName, float aParam){
		if (string.IsNullOrEmpty(aBody)){
			return "\"" + aName + "\":" + aParam.ToString();
		}else{
			return aBody + ",\"" + aName + "\":" + aParam.ToString();
		}
	}
	
	public static string AddAttr(string aBody, string aName, long aParam){
		if (string.IsNullOrEmpty(aBody)){
			return "\"" + aName + "\":" + aParam.ToString();
		}else{
			return aBody + ",\"" + aName + "\":" + aParam.ToString();
		}
	}
	
	/// <summary>
	/// Escapes the quote, the backslash and the line breaks, which JSON text can't hold as they are.
	/// </summary>
	static string EscapeString(string aParam){
		// The backslash is doubled first so that the backslashes added by the later replacements
		// aren't doubled again; e.g. a"b becomes a\"b.
		return aParam.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r");
	}
	
	/// <summary>
	/// A null string is written as a bare null. Any other value is put between quotes, escaped.
	/// </summary>
	public static string AddAttr(string aBody, string aName, string aParam){
		if (aParam == null){
			if (string.IsNullOrEmpty(aBody)){
				return "\"" + aName + "\":null";
			}else{
				return aBody + ",\"" + aName + "\":null";
			}
		}else{
			if (string.IsNullOrEmpty(aBody)){
				return "\"" + aName + "\":\"" + EscapeString(aParam) + "\"";
			}else{
				return aBody + ",\"" + aName + "\":\"" + EscapeString(aParam) + "\"";
			}

		}
	}
	
	/// <summary>
	/// Boxes each element into an object array so that the object overload and GetArrayString can
	/// format it. A null array throws here on Length and never reaches the null branch of that
	/// overload.
	/// </summary>
	public static string AddArrayAttr(string aBody, string aName, int[] aParam){
		object[] a = new object[aParam.Length];
		for (int i=0; i<aParam.Length; i++){
			a[i] = aParam[i];
		}
		return AddArrayAttr(aBody, aName, a);
	}
	
	public static string AddArrayAttr(string aBody, string aName, long[] aParam){
		object[] a = new object[aParam.Length];
		for (int i=0; i<aParam.Length; i++){
			a[i] = aParam[i];
		}
		return AddArrayAttr(aBody, aName, a);
	}
	
	public static string AddArrayAttr(string aBody, string aName, float[] aParam){
		object[] a = new object[aParam.Length];
		for (int i=0; i<aParam.Length; i++){
			a[i] = aParam[i];
		}
		return AddArrayAttr(aBody, aName, a);
	}
	
	public static string AddArrayAttr(string aBody, string aName, bool[] aParam){
		object[] a = new object[aParam.Length];
		for (int i=0; i<aParam.Length; i++){
			a[i] = aParam[i];
		}
		return AddArrayAttr(aBody, aName, a);
	}

	/// <summary>
	/// A null array is written as a bare null with no brackets; otherwise the elements go between
	/// brackets, so an empty array gives []. When aName is null and aBody is empty, only the value
	/// is returned, without a name.
	/// </summary>
	public static string AddArrayAttr(string aBody, string aName, object[] aParam){
		string a = GetArrayString(aParam);
		if (aParam == null){
			if (string.IsNullOrEmpty(aBody)){
				if (aName != null){
					return "\"" + aName + "\":" + a;
				}else{
					return a;
				}
			}else{
				return aBody + ",\"" + aName + "\":" + a;
			}
		}else{
			if (string.IsNullOrEmpty(aBody)){
				if(aName != null){
					return "\"" + aName + "\":" + AddArrayMark(a);
				}else{
					return AddArrayMark(a);
				}
			}else{
				return aBody + ",\"" + aName + "\":" + AddArrayMark(a);
			}
		}
	}
	
	/// <summary>
	/// Joins the formatted elements with commas and adds no outer brackets, e.g. {1, "a", true,
	/// null} gives 1,"a",true,null. Strings are quoted and escaped, and AbsJsonObject elements
	/// contribute their unbraced GetJsonBody. Nested arrays are copied into object arrays and
	/// written recursively inside their own brackets, so {1, new int[]{2,3}} gives 1,[2,3]. Any
	/// other type falls back to its ToString.
	/// </summary>
	public static string GetArrayString(object[] aParam){
		string a = string.Empty;
		if (aParam == null){
			a = "null";
		}else if (aParam.Length == 0){
			a = string.Empty;
		}else{
			for (int i=0; i<aParam.Length; i++){
				if (aParam[i] == null){
					a += "null";
				}else{
					if (aParam[i] is int){
						a += ((int)aParam[i]).ToString();
					}else if (aParam[i] is bool){
						a += ((bool)aParam[i]).ToString().ToLower();
					}else if (aParam[i] is float){
						a += ((float)aParam[i]).ToString();
					}else if (aParam[i] is long){
						a += ((long)aParam[i]).ToString();
					}else if (aParam[i] is string){
						a += "\"" + EscapeString((string)aParam[i]) + "\"";
					}else if (aParam[i] is AbsJsonObject){
						a += ((AbsJsonObject)aParam[i]).GetJsonBody();
					}else if (aParam[i] is Array){
						Array aArray = (Array)aParam[i];
						object[] aP = new object[aArray.Length];
						for (int j=0; j<aP.Length; j++){
							aP[j] = aArray.GetValue(j);
						}
						a += AddArrayMark(GetArrayString(aP));
					}else{
						a += aParam[i].ToString();
					}
				}
				
				// No comma follows the last element.
				if (i < aParam.Length-1){
					a += ",";
				}
			}
		}
		return a;
	}
	
	/// <summary>
	/// Non-null values are wrapped in braces: an AbsJsonObject around its GetJsonBody, anything
	/// else around its ToString text. A null value is written as a bare null.
	/// </summary>
	public static string AddAttr(string aBody, string aName, object aParam){
		string aP = string.Empty;
		Debug.Log (" ao:"+aParam);
		if (aParam != null){
			if (aParam is AbsJsonObject){
				aP = AddObjMark(((AbsJsonObject)aParam).GetJsonBody());
			}else{
				aP = AddObjMark(aParam.ToString());
			}
		}else{
			aP = "null";
		}
		Debug.Log (" ao:"+aP);
		if (string.IsNullOrEmpty(aBody)){
			return "\"" + aName + "\":" + aP;
		}else{
			return aBody + ",\"" + aName + "\":" + aP;
		}
	}
	
	/// <summary>
	/// The given text is treated as an object body and wrapped in braces. A null text is written as a bare null.
	/// </summary>
	public static string AddObjAttr(string aBody, string aName, string aParam){
		if (aParam == null){
			aParam = "null";
		}else{
			aParam = AddObjMark(aParam);
		}
		
		if (string.IsNullOrEmpty(aBody)){
			return "\"" + aName + "\":" + aParam;
		}else{
			return aBody + ",\"" + aName + "\":" + aParam;
		}
	}

	
	/// <summary>
	/// With an empty name the node itself is parsed, as ReadArray does for each element. Otherwise
	/// the named member is parsed, and tD is returned when the node or the member is null. Text
	/// that isn't a valid boolean makes bool.Parse throw.
	/// </summary>
	public static bool ReadBool(string aName, JsonData aData, bool tD = default(bool)){
		if (string.IsNullOrEmpty(aName) && aData != null){
			return bool.Parse(aData.ToString());
		}else{
			if (aData != null && aData[aName] != null){
				return bool.Parse(aData[aName].ToString());
			}
			return tD;
		}
	}
	
	public static byte ReadByte(string aName, JsonData aData, byte tD = default(byte) ){
		if (string.IsNullOrEmpty(aName) && aData != null){
			return byte.Parse(aData.ToString());
		}else{
			if (aData != null && aData[aName] != null){
				return byte.Parse(aData[aName].ToString());
			}
			return tD;
		}
	}
	
	/// <summary>
	/// Defaults to -1 when the member is missing, unlike ReadBool and ReadByte, which default to
	/// false and 0.
	/// </summary>
	public static int ReadInt(string aName, JsonData aData, int tD = -1){
		if (string.IsNullOrEmpty(aName) && aData != null){
			return int.Parse(aData.ToString());
		}else{
			if (aData != null && aData[aName] != null){
				return int.Parse(aData[aName].ToString());
			}
			return tD;
		}
	}
	
	public static float ReadFloat(string aName, JsonData aData, float tD = -1.0f){
		if (string.IsNullOrEmpty(aName) && aData != null){
			return float.Parse(aData.ToString());
		}else{
			if (aData != null && aData[aName] != null){
				return float.Parse(aData[aName].ToString());
			}
			return tD;
		}
	}
	
	public static long ReadLong(string aName, JsonData aData, long tD = -1){
		if (string.IsNullOrEmpty(aName) && aData != null){
			return long.Parse(aData.ToString());
		}else{
			if (aData != null && aData[aName] != null){
				return long.Parse(aData[aName].ToString());
			}
			return tD;
		}
	}
	
	/// <summary>
	/// Returns the node's text without parsing it. The default is null.
	/// </summary>
	public static string ReadString(string aName, JsonData aData, string tD = default(string)){
		if (string.IsNullOrEmpty(aName) && aData != null){
			return aData.ToString();
		}else{
			if (aData != null && aData[aName] != null){
				return aData[aName].ToString();
			}
			return tD;
		}
	}
	
	/// <summary>
	/// T must be an array type such as float[], and its element type picks the reader for each
	/// item. A missing member gives an empty array rather than null. Elements of a type not listed
	/// below are left at their default value, such as 0 or null.
	/// </summary>
	public static T ReadArray<T>(string aName, JsonData aData){	
		JsonData aJD;
		object result = null;
		if (string.IsNullOrEmpty(aName) && aData != null){
			aJD = aData;
		}else{
			if (aData != null && aData[aName] != null){
				aJD = aData[aName];
			}else{
				result = Array.CreateInstance(typeof(T).GetElementType(), 0);
				return (T)result;
			}
		}
		result = Array.CreateInstance(typeof(T).GetElementType(), aJD.Count);
		for (int i=0; i<aJD.Count; i++){
			JsonData data = aJD[i];
			if (typeof(T).GetElementType().Equals(typeof(bool))){
				((Array)result).SetValue(ReadBool(null, data), i);
			}else if (typeof(T).GetElementType().Equals(typeof(int))){
				((Array)result).SetValue(ReadInt(null, data), i);
			}else if (typeof(T).GetElementType().Equals(typeof(long))){
				((Array)result).SetValue(ReadLong(null, data), i);
			}else if (typeof(T).GetElementType().Equals(typeof(float))){
				((Array)result).SetValue(ReadFloat(null, data), i);
			}else if (typeof(T).GetElementType().Equals(typeof(string))){
				((Array)result).SetValue(ReadString(null, data), i);
			}else if (typeof(T).GetElementType().Equals(typeof(Vector2))){
				((Array)result).SetValue(ParseVector2(data), i);
			}else if (typeof(T).GetElementType().Equals(typeof(Vector3))){
				((Array)result).SetValue(ParseVector3(data), i);
			}
		}
		return (T)result;
	}
	
	/// <summary>
	/// Expects a JSON array of at least three numbers, e.g. [1,2,3] gives (1,2,3). Extra numbers
	/// are ignored, and fewer make the indexing throw. A null node gives the zero vector.
	/// </summary>
	public static Vector3 ParseVector3(JsonData aData){
		if (aData != null){
			float[] post = ReadArray<float[]>(null, aData);
			return new Vector3(post[0], post[1], post[2]);
		}
		return default(Vector3);
	}
	
	/// <summary>
	/// Works like ParseVector3 but needs only two numbers.
	/// </summary>
	public static Vector2 ParseVector2(JsonData aData){
		if (aData != null){
			float[] post = ReadArray<float[]>(null, aData);
			return new Vector2(post[0], post[1]);
		}
		return default(Vector2);
	}
	
	/// <summary>
	/// Returns false for a null node, for a node that isn't a JSON object, and for a node whose
	/// text is "null" in any letter case.
	/// </summary>
	public static bool IsObject(JsonData aData){
		if (aData == null || !aData.IsObject || string.Compare(aData.ToString(),"null", true) == 0){
			return false;
		}else{
			return true;
		}
	}
}
