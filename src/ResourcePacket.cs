/*
 * Describes one downloadable bundle: its version, its url (the table key) and the names of the
 * assets inside it. GetJsonBody writes ver, url and resName, the same keys ReadJson reads.
 */
using LitJson;

public class ResourcePacket : AbsJsonObject
{
    public int Ver;
    public string UrlName;
    public string[] ResName;

    public override string GetJsonBody()
    {
        string body = string.Empty;
        body = AddAttr(body, "ver", Ver);
        body = AddAttr(body, "url", UrlName);
        body = AddArrayAttr(body, "resName", ResName);
        return AddObjMark(body);
    }

    public override void ReadJson(JsonData aData)
    {
        base.ReadJson(aData);
        Ver = ReadInt("ver", aData, -1);
        UrlName = ReadString("url", aData, null);
        ResName = ReadArray<string[]>("resName", aData);
    }
};
