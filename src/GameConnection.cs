/*
 * Sends JSON-RPC requests to the game server through Unity's WWW and passes each reply to methods
 * the caller names on a GameObject, using SendMessage. DoRequest looks up the call in
 * NetworkSetting.URL_METHODS, builds the headers and body, and starts WaitForRequest. That
 * coroutine stores the reply text, reads the session and user ids from the body or the response
 * headers, and lowers iHttpStaut from 2 to 1. UpdateHttp then parses the reply into a packet and
 * sends it to the complete, error or net-error method. InitConnection must run first, because the
 * coroutine and UpdateHttp both use iFactory.
 */
using System;
using System.Collections;
using UnityEngine;
using LitJson;

[AddComponentMenu("NGFrame/Game/Game Connection")]
public class GameConnection : BaseConnection
{
    /// <summary>
    /// User id taken from the last reply, either from the extra-id packet in the body or from the
    /// UID response header.
    /// </summary>
    private int uId;
    /// <summary>
    /// Holds the info for the most recent DoRequest only; a later DoRequest replaces it, so
    /// dispatch always uses the last caller's object and method names.
    /// </summary>
    private HandlerHttpInfo iGameHandler;
    private GameObject iUpHandler;
    private PacketFactory iFactory;
    private string iBaseUrl;
    /// <summary>
    /// Reply text of the current request: DoRequest clears it to null, WaitForRequest fills it, and
    /// the error getters read it.
    /// </summary>
    private string iResponseStr;

    /// <summary>
    /// Pairs one URL_METHODS entry with the GameObject and the three method names that receive the
    /// result.
    /// </summary>
    private class HandlerHttpInfo
    {
        public int id;
        public string url;
        public string method;
        public int opCode;
        public GameObject hObject;
        public string hCompletFuction;
        public string hErrorFuction;
        public string hNetErrorFuction;

        public HandlerHttpInfo(NetworkSetting.UrlMethod a_method, GameObject a_object,
            string a_fuc1, string a_fuc2, string a_fuc3)
        {
            id = a_method.id;
            url = a_method.url;
            method = a_method.method;
            hObject = a_object;
            hCompletFuction = a_fuc1;
            hErrorFuction = a_fuc2;
            hNetErrorFuction = a_fuc3;
            opCode = a_method.rOpCode;
        }
    };

    public void InitConnection(PacketFactory factory, string baseUrl)
    {
        iFactory = factory;
        SetBaseUrl(baseUrl);
    }

    public void SetBaseUrl(string baseUrl)
    {
        // Null and empty both become an empty string, so the request URL is then just the service
        // path.
        if (string.IsNullOrEmpty(baseUrl))
        {
            iBaseUrl = string.Empty;
        }
        else
        {
            iBaseUrl = baseUrl;
        }
    }

    public void SetUpdateHandler(GameObject a_object)
    {
        iUpHandler = a_object;
    }

    protected override void AddRequestHeader()
    {
        // A fresh table is made for every request, so headers from the previous request do not
        // carry over.
        iHeaders = new Hashtable();
        // cVer carries the main and side versions joined by a dot, so 2 and 3 give "2.3", while
        // eId.cVer keeps only the main version "2".
        iHeaders.Add("cVer", string.Empty + ConstData.mMainVersion + "." + ConstData.mSideVersion);
        eId.cVer = string.Empty + ConstData.mMainVersion;
        // A negative uid means there is no user yet, so neither the header nor eId gets one.
        if (ConstData.mUid >= 0)
        {
            iHeaders.Add("uid", ConstData.mUid);
            eId.uid = ConstData.mUid;
        }

        base.AddRequestHeader();
        iHeaders.Add("Content-Type", "application/json");
    }

    /// <summary>
    /// Used when the body has no extra-id packet: builds one from the SVER, UPDATE-REQUIRED, SID
    /// and UID response headers, and also updates sId and uId.
    /// </summary>
    protected void GetResponseHeader(WWW nHttp, out JsonprcExIdResponsePackets ex_id_packge)
    {
        Debug.Log("GetResponseHeader");

        //with no Dictionary.Join in C#
        //so use a for to Join
        string headerPairStr = string.Empty;
        foreach (System.Collections.Generic.KeyValuePair<string, string> pair in nHttp.responseHeaders)
        {
            headerPairStr += string.Format("{0} : {1}\n", pair.Key, pair.Value);
        }
        Debug.Log("headerPairStr:" + headerPairStr);

        ex_id_packge = new JsonprcExIdResponsePackets();
        if (nHttp.responseHeaders.ContainsKey("SVER"))
        {
            ex_id_packge.cVer = nHttp.responseHeaders["SVER"];
            // UPDATE-REQUIRED is read only when SVER is present; int.Parse throws FormatException
            // if the value is not an integer, and the same holds for UID below.
            if (nHttp.responseHeaders.ContainsKey("UPDATE-REQUIRED"))
            {
                string rs = nHttp.responseHeaders["UPDATE-REQUIRED"];
                ex_id_packge.upRq = int.Parse(rs);
            }
        }
        if (nHttp.responseHeaders.ContainsKey("SID"))
        {
            sId = nHttp.responseHeaders["SID"];
            ex_id_packge.sid = sId;
        }
        if (nHttp.responseHeaders.ContainsKey("UID"))
        {
            string uidStr = nHttp.responseHeaders["UID"];
            ex_id_packge.uid = int.Parse(uidStr);
            uId = int.Parse(uidStr);
        }

    }

    /// <summary>
    /// Builds a JSON-RPC 1.1 call object with jsonrpc, method, an id member holding eId's JSON, and
    /// params as an array of the caller's arguments.
    /// </summary>
    protected override string InvokeMethod(string method, int id, params object[] a_params)
    {
        string body = string.Empty;
        body = AbsJsonObject.AddAttr(body, "jsonrpc", "1.1");
        body = AbsJsonObject.AddAttr(body, "method", method);
        body = AbsJsonObject.AddObjAttr(body, "id", eId.GetJsonBody());
        body = AbsJsonObject.AddArrayAttr(body, "params", a_params);
        return AbsJsonObject.AddObjMark(body);
    }

    public override void DoRequest(
        GameObject rHandler, string rCompletFunc, string rErrorFunc, string rNetErrorFunc,
        int requestId, params object[] a_params)
    {
        // requestId indexes URL_METHODS directly; index 0 holds null, so only ids 1 to 7 work, and
        // 0 throws inside the HandlerHttpInfo constructor.
        iGameHandler = new HandlerHttpInfo(
            NetworkSetting.URL_METHODS[requestId], rHandler,
            rCompletFunc, rErrorFunc, rNetErrorFunc);

        // eId must be new before AddRequestHeader, which writes cVer and uid into it, and before
        // InvokeMethod, which puts it into the body.
        eId = new ExtraId();
        AddRequestHeader();
        string jsonStr = InvokeMethod(iGameHandler.method, iGameHandler.id, a_params);
        byte[] sendBuffer = GetSendingBuffer(jsonStr);

        // 2 means sent and waiting for a reply; WaitForRequest lowers it to 1 on success, and
        // UpdateHttp dispatches only at 1.
        iHttpStaut = 2;
        // Cleared so that WaitForRequest fills it from this reply instead of keeping the previous
        // one.
        iResponseStr = null;
        Debug.Log("URL:" + iBaseUrl + iGameHandler.url);
        Debug.Log(iBaseUrl);
        Debug.Log(iGameHandler.url);
        Debug.Log("Net Send:" + jsonStr);
        // Passing a body makes WWW send a POST to the base url plus the service path, with
        // iHeaders as the request headers.
        WWW nHttp = new WWW(iBaseUrl + iGameHandler.url, sendBuffer, iHeaders);
        print(nHttp);
        StartCoroutine(WaitForRequest(nHttp));
    }

    /// <summary>
    /// Coroutine that resumes when the WWW completes; it stores the reply but leaves packet parsing
    /// and dispatch to UpdateHttp.
    /// </summary>
    IEnumerator WaitForRequest(WWW nHttp)
    {
        yield return nHttp;

        if (string.IsNullOrEmpty(nHttp.error))
        {
            iHttp = nHttp;
            if (iResponseStr == null)
            {
                byte[] resievedBuff = nHttp.bytes;
                iResponseStr = GetResievedString(resievedBuff);
            }
            Debug.Log("Net Response:" + iResponseStr);
	
			//when connection not error, set net state true
			ConstData.Net = true;

            JsonprcExIdResponsePackets exIdPkg;
            // Extra-id data comes from the body first; when the factory returns no packet, the
            // response headers are read instead.
            int upResult = iFactory.GetExIDPacket(iResponseStr, out exIdPkg);
            if (exIdPkg != null)
            {
                sId = exIdPkg.sid;
                uId = exIdPkg.uid;
            }
            else
            {
                GetResponseHeader(nHttp, out exIdPkg);
            }

            if (iUpHandler != null)
            {
                iUpHandler.SendMessage("OnServerUpdate", exIdPkg, SendMessageOptions.DontRequireReceiver);
            }
            // Goes from 2 to 1, which lets the next UpdateHttp parse and dispatch the reply.
            iHttpStaut--;
        }
        else
        {
            // On a transport error the headers are still read so sId and uId pick up what the
            // server sent, the net-error method gets the message, and the state drops to 0 so
            // UpdateHttp never dispatches this request.
            Debug.Log("Http error:" + nHttp.error);
            iHttp = nHttp;

            JsonprcExIdResponsePackets exIdPkg;
            GetResponseHeader(nHttp, out exIdPkg);
            if (!string.IsNullOrEmpty(iGameHandler.hNetErrorFuction))
            {
                iGameHandler.hObject.SendMessage(iGameHandler.hNetErrorFuction, "Http error:" + nHttp.error, SendMessageOptions.DontRequireReceiver);
            }
            iHttpStaut = 0;
        }
    }

    /// <summary>
    /// Returns at 0 (idle or failed) and at 2 (still waiting); at 1 it lowers the state to 0 before
    /// parsing, so a repeated call does nothing.
    /// </summary>
    protected override void UpdateHttp()
    {
        if (iHttpStaut <= 0)
        {
            return;
        }
        if (iHttpStaut > 1)
        {
            return;
        }
        iHttpStaut--;

        BaseServerPacket responsePkg;
        // Parses the reply into the packet type whose id the URL_METHODS entry gives; a negative
        // result means it could not be parsed.
        int upResult = iFactory.GetPacket(iResponseStr, out responsePkg, iGameHandler.opCode);
        if (upResult >= 0)
        {
            // NET_ERROR_NO (-1) means the server reported no error; any other ErrorID sends the
            // packet to the error method.
            if (responsePkg.ErrorID == NetworkSetting.NET_ERROR_NO)
            {
                iGameHandler.hObject.SendMessage(iGameHandler.hCompletFuction, responsePkg, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                iGameHandler.hObject.SendMessage(iGameHandler.hErrorFuction, responsePkg, SendMessageOptions.DontRequireReceiver);
            }
        }
        else if(!string.IsNullOrEmpty(iGameHandler.hNetErrorFuction))
        {
            iGameHandler.hObject.SendMessage(iGameHandler.hNetErrorFuction, "Service Error", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Returns 0 when there is no reply text yet, whereas GetErrorMessage and GetErrorPacket throw
    /// in that case.
    /// </summary>
    public int GetErrorID()
    {
        if (iResponseStr != null)
        {
            return iFactory.GetErrorPacketID(iResponseStr);
        }
        return 0;
    }

    public string GetErrorMessage()
    {
        if (iResponseStr == null)
        {
            throw new Exception("connection is null");
        }
        string errMsg = iFactory.GetErrorMessage(iResponseStr);
        return errMsg;
    }

    public JsonData GetErrorPacket()
    {
        if (iResponseStr == null)
        {
            throw new Exception("connection is null");
        }
        try
        {
            JsonData data = iFactory.GetErrorPacket(iResponseStr);
            return data;
        }
        catch (Exception e)
        {
            throw e;
        }
    }
};
