/*
 * Maps response opCodes to creator delegates and turns server JSON text into packet objects. Each
 * public method parses the text itself, looks at its "result", "error" or "id" member, and reports
 * the outcome through a status code or an exception.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class PacketFactory {

	public delegate BaseServerPacket PackegeCreateFunc(JsonData json);
	
	private Dictionary<int, PackegeCreateFunc> packetHandler;

	public PacketFactory(){
		packetHandler = new Dictionary<int, PackegeCreateFunc>();
	}

	public void AddHandler(int opCode, PackegeCreateFunc packge_func){
		packetHandler.Add(opCode, packge_func);
	}
	
	/// <summary>
	/// Returns -1 with the packets built from "error", 0 with the packets built from "result", or
	/// -2 with null when neither member exists. The list is null when no element had a registered
	/// opCode.
	/// </summary>
	public int GetPackets(string jStr, out ArrayList result){

		JsonData jData = JsonSimpleMapper.ToObject(jStr);
		if (jData["error"] != null){
			result = GetPacket(jData["error"], null);
			return -1;
		}else if (jData["result"] != null){
			result = GetPacket(jData["result"], null);
			return 0;
		}else{
			result = null;
			return -2;
		}
	}

	/// <summary>
	/// Builds the extra-id packet from "id", using only the first element when "id" is an array.
	/// Returns 0 on success, -2 when no handler for that packet is registered, and -1 when there is
	/// no "id".
	/// </summary>
	public int GetExIDPacket(string jStr, out JsonprcExIdResponsePackets ex_id_packge){
		JsonData jData = JsonSimpleMapper.ToObject(jStr);
		ex_id_packge = null;

		if (jData["id"] != null){
			JsonData exData = jData["id"];
			if (exData.IsArray && exData.Count > 0){
				exData = exData[0];
			}
			PackegeCreateFunc func;
			if(packetHandler.TryGetValue(JsonprcExIdResponsePackets.GetStaticID(), out func)){
				ex_id_packge = func(exData) as JsonprcExIdResponsePackets;
				return 0;
			}else{
				return -2;
			}	
		}else{
			return -1;
		}
	}
	
	/// <summary>
	/// Returns 0 when there is no error, otherwise the parsed errorId.
	/// </summary>
	public int GetErrorPacketID(string jStr){
		JsonData pData = JsonSimpleMapper.ToObject(jStr);
		if (pData["error"] == null){
			return 0;
		}
		JsonData erData = pData["error"];
		int opCode = int.Parse(erData["errorId"].ToString());
		return opCode;
	}
	
	/// <summary>
	/// Unlike GetPackets, the creator is picked by the caller's packetId rather than by an opCode
	/// in the JSON, and only the first element of an array result is used. Returns 0 on success, -3
	/// when packetId has no handler, and -2 when there is no result.
	/// </summary>
	public int GetPacket(string jStr, out BaseServerPacket result, int packetId){
		
			JsonData jData = JsonSimpleMapper.ToObject(jStr);
			if (jData["result"] != null){
				JsonData resData = jData["result"];
				if (resData.IsArray && resData.Count > 0){
					resData = resData[0];
				}
				PackegeCreateFunc func;
				if (packetHandler.TryGetValue(packetId, out func)){
					result = func(resData);
				}else{
					result = null;
					return -3;
				}
				return 0;
			}else{
				result = null;
				return -2;
			}
	}
	
	public JsonData GetErrorPacket(string jStr){
		JsonData pData = JsonSimpleMapper.ToObject(jStr);
		if (pData["error"] == null){
			throw new Exception("no error found");
		}
		JsonData erData = pData["error"];
		return erData;
	}
	
	public string GetErrorMessage(string jStr){
		JsonData pData = JsonSimpleMapper.ToObject(jStr);
		if (pData["error"] == null){
			throw new Exception("no error found");
		}
		JsonData erData = pData["error"];
		if (erData["message"] == null){
			throw new Exception("no error message found");
		}
		return erData["message"].ToString();
	}
	
	/// <summary>
	/// Walks nested arrays depth-first, adding one packet for each object whose opCode has a
	/// handler and skipping the rest. An empty list is returned as null, and the next call replaces
	/// it with a fresh list.
	/// </summary>
	ArrayList GetPacket(JsonData json, ArrayList resultArray){
		ArrayList result = resultArray;
		if (result == null){
			result = new ArrayList();
		}
		if (json.IsArray){
			foreach(JsonData jsonPer in json){
				result = GetPacket(jsonPer, result);
			}
		}else{
			int opCode = int.Parse(json["opCode"].ToString());

			PackegeCreateFunc func;
			if (packetHandler.TryGetValue(opCode, out func)){
				object packege = func(json);
				result.Add(packege);
			}
		}
		if (result.Count > 0){
			return result;
		}else{
			return null;
		}
	}
	
}
