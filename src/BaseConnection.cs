using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Text;
using LitJson;
using ICSharpCode.SharpZipLib.GZip;

public abstract class BaseConnection : MonoBehaviour
{
	protected WWW iHttp;
	
	/// <summary>
	/// Serializes its four fields as "sign", "uid", "sid" and "cVer" pairs in that order, with no
	/// braces.
	/// </summary>
	protected class ExtraId : AbsJsonObject
	{
		public string sign;
		public int uid;
		public string sid;
		public string cVer;

		public ExtraId(){}
		public virtual string GetJsonBody() {
			string result = string.Empty;
			result = AddAttr(result, "sign", sign);
			result = AddAttr(result, "uid", uid);
			result = AddAttr(result, "sid", sid);
			result = AddAttr(result, "cVer", cVer);
			return result;
		}
	}
	
	protected Hashtable iHeaders;
	
	protected int iHttpStaut;
	protected ExtraId eId;
	protected static string sId = string.Empty;
	
	protected abstract string InvokeMethod(string method, int id, params object[] a_params);
	public abstract void DoRequest(GameObject rHandler, string rCompletFunc,
	                               string rErrorFunc, string rNetErrorFunc, int requestId, 
	                               params object[] a_params);
	protected abstract void UpdateHttp();
	
	/// <summary>
	/// Does nothing while sId is empty. iHeaders and eId must already exist, and Hashtable.Add
	/// throws on a repeated key, so a table that already holds "sid" can't take it again.
	/// </summary>
	protected virtual void AddRequestHeader(){
		if (!string.IsNullOrEmpty(sId)){
			iHeaders.Add("sid", sId);
			eId.sid = sId;
		}
	}
	
	protected byte[] GetSendingBuffer(string content){
		byte[] data = UTF8Encoding.UTF8.GetBytes(content);
		return GetSendingBuffer(data);
	}
	
	/// <summary>
	/// Returns the bytes unchanged, so request bodies are sent as plain UTF-8 even though responses
	/// may be gzipped.
	/// </summary>
	protected byte[] GetSendingBuffer(byte[] data){
		return data;
	}
	
	/// <summary>
	/// Reads iHttp's response headers, so it can only run after a response has arrived.
	/// </summary>
	protected byte[] GetResievedBuffer(byte[] data){
		byte[] resBuffer;
		bool isGzip = false;
		
		if (iHttp.responseHeaders.ContainsKey("CONTENT-ENCODING")){
			var contentType = iHttp.responseHeaders["CONTENT-ENCODING"];
			if (contentType.Contains("gzip")){
				isGzip = true;
			}
		}	
		
		if (isGzip){
			using(MemoryStream ms = new MemoryStream(data)){
				using (GZipInputStream gZipInput = new GZipInputStream(ms)){
					using(MemoryStream oms = new MemoryStream()){
						int length = 0;
						byte[] buffer = new byte[4096];
						// Reads in 4096-byte chunks until Read returns 0 at the end of the stream.
						while ((length = gZipInput.Read(buffer, 0, buffer.Length)) != 0){
							oms.Write(buffer, 0, length);
						}
						resBuffer = oms.ToArray();
					}					
				}
				
			}
		}else{
			resBuffer = data;
		}
		return resBuffer;
	}
	
	protected string GetResievedString(byte[] data){
			
		
		byte[] resBuffer = GetResievedBuffer(data);
		if (resBuffer == null){
			return null;
		}
		return UTF8Encoding.UTF8.GetString(resBuffer);
	}
	
	public void CloseConnection(){
		iHttp.Dispose();
	}

	void Update () {
		UpdateHttp();
	}
}
