/*
 * Runs a panel for changing the player's nickname and redeeming a gift code over the network.
 * Start finds the input labels, the buttons and three popups by child path and hooks up the
 * clicks: erji shows name results, erji2 takes code entry and erji3 shows code results. A new name
 * is checked for length and banned words before it is sent. A code is checked for length, and its
 * outcome is read from ConstData one second after sending.
 */
using UnityEngine;
using static UI.ResourceManager;
using DeviceAdapter;

public class NetName : MonoBehaviour
{
    private UILabel RoleScore;
    private UILabel RoleScore2;
    private GameObject btn;
    private GameObject btn2;
    private GameObject btn3;
    private GameObject erji;
    private GameObject btn_ok;
    private GameObject btn_ok2;
    private UILabel tf;
    private GameObject btndhm;
    private GameObject erji2;
    private GameObject erji3;
    /// <summary>
    /// Child paths must match the prefab hierarchy exactly; for a missing child Find returns null
    /// and the next call throws.
    /// </summary>
    void Start()
    {       
        RoleScore2 = gameObject.transform.Find("obj/erji2/Input/Label").GetComponent<UILabel>();
        RoleScore = gameObject.transform.Find("obj/Input/Label").GetComponent<UILabel>();
        btn = gameObject.transform.Find("obj/AnchorCenter/BottomPos/btnExit111").gameObject;
        btndhm = gameObject.transform.Find("obj/AnchorCenter/Bottonduihuanma/btnExit111").gameObject;
        btn.GetComponent<BoxCollider>().enabled = true;
        UIEventListener.Get(btn).onClick = ChangeButOnClick;
        erji = gameObject.transform.Find("obj/erji").gameObject;
        erji2 = gameObject.transform.Find("obj/erji2").gameObject;
        erji3 = gameObject.transform.Find("obj/erji3").gameObject;
        btn_ok = gameObject.transform.Find("obj/erji/btnClose").gameObject;
        btn_ok2 = gameObject.transform.Find("obj/erji2/btn").gameObject;
        btn2 = gameObject.transform.Find("obj/erji2/btn2").gameObject;
        btn3 = gameObject.transform.Find("obj/erji3/btn3").gameObject;
        tf = gameObject.transform.Find("obj/erji/Label").gameObject.GetComponent<UILabel>();
        UIEventListener.Get(btn_ok).onClick = Closeerji;
        UIEventListener.Get(btndhm).onClick =duanhuanma;
        UIEventListener.Get(btn_ok2).onClick = duanhuanma2;
        UIEventListener.Get(btn2).onClick = duanhuanma3;
        UIEventListener.Get(btn3).onClick = duanhuanma4;
    }
	void Closeerji(GameObject btn)
    {
        erji.SetActive(false);
    }
    void duanhuanma3(GameObject btn)
    {
        erji2.SetActive(false);
    }
    /// <summary>
    /// Closing the result popup also clears the code input, so the next entry starts empty.
    /// </summary>
    void duanhuanma4(GameObject btn)
    {
        RoleScore2.text = string.Empty;
        erji3.SetActive(false);
    }
    void duanhuanma(GameObject btn)
    {
        erji2.SetActive(true);
    }
	/// <summary>
	/// The online state comes from ConstData.Net, which GameConnection sets to true after a
	/// successful reply; only a code of exactly 12 characters is sent.
	/// </summary>
	void duanhuanma2(GameObject btn)
    {
        if (ConstData.Net==false)
        {
            erji3.SetActive(true);
            erji3.transform.Find("Label").gameObject.GetComponent<UILabel>().text = "未联网！请检查网络。";
        }
        else if (RoleScore2.text.Length==12)
        {
            DRClickRanking.GetInstance().NetNewCode(RoleScore2.text);
            // The reply is not awaited; result reads ConstData.NiceCode one second later.
            Invoke("result", 1.0f);
        }
        else
        {
            erji3.SetActive(true);
            erji3.transform.Find("Label").gameObject.GetComponent<UILabel>().text = "请输入正确长度的兑换码。";
        }
    }
    /// <summary>
    /// Opens the code popup and picks its message from NiceCode; if NiceCode is neither "True" nor
    /// "False", the popup keeps its previous text. On success it also asks the main UI to grant the
    /// code package.
    /// </summary>
    void result()
    {
        erji3.SetActive(true);
        if (ConstData.NiceCode == "True")
        {
            erji3.transform.Find("Label").gameObject.GetComponent<UILabel>().text = "恭喜，兑换成功！金币x500、冲刺x1、磁铁x1。";
			UI.ResourceManager.MainUIState.CallFunc("FirstCharge_GetCDKPackage", 0);
            print("chenggong");
        }
        else if (ConstData.NiceCode == "False")
        {
            erji3.transform.Find("Label").gameObject.GetComponent<UILabel>().text = "兑换失败，错误的兑换码。";
            print("shibai");
        }
    }
    /// <summary>
    /// Accepts names of 1 to 6 characters. A name is rejected when a '*' appears after
    /// CheckKeyword, so a '*' typed by the player also counts. On rejection or a bad length the
    /// label goes back to the saved NiceName when there is one.
    /// </summary>
    void ChangeButOnClick(GameObject btn11)
    {
		print("a sdasd asd asd ");
        if (ConstData.Net==false)
        {
            erji.SetActive(true);
            tf.text = "未联网！请检查网络。";
        }
		else if(0<RoleScore.text.Length&&RoleScore.text.Length<=6)
        {
            RoleScore.text = CheckKeyword(RoleScore.text);
            if (RoleScore.text.Contains("*"))
            {
				if (ConstData.NiceName != null)
				{
					RoleScore.text = ConstData.NiceName;
				}
                erji.SetActive(true);
				tf.text = "存在敏感词，请重新输入！";
				print("存在敏感词，请重新输入！");
            }
            else
            {
                DRClickRanking.GetInstance().NetNewName(RoleScore.text);
                // NiceName is updated locally right after sending, without waiting for the server.
                ConstData.NiceName=RoleScore.text;
                erji.SetActive(true);
                tf.text = "修改成功！";
                print("修改成功");
            }
        }
        else
        {
            if (ConstData.NiceName != null)
            {
                RoleScore.text = ConstData.NiceName;
            }
            erji.SetActive(true);
            tf.text = "修改失败！";
			print("修改失败");
        }
    }
	/// <summary>
	/// Loads the word list from the Data/bad text resource, splits it on the character 'f', and
	/// replaces every occurrence of each piece except the last with four asterisks. For example,
	/// the text "abfcdf" splits into "ab", "cd" and "", which masks "ab" and "cd".
	/// </summary>
	public static string CheckKeyword(string strText)
    {
		string bs = ResourceManager1.getInstance().LoadText("Data/bad");
		string[] sr = bs.Split('f');
		for(int i = 0; i < sr.Length - 1; i++)
		{
			strText = strText.Replace(sr[i],"****");
		}
        return strText;
    }
}
