/*
 * Drives a slide-out ranking panel. Start looks up child objects and wires click handlers, Gengx
 * and Update keep requesting ranks until ConstData.Net is set, and yanchi builds 50 rows from a
 * hidden template. The tab handlers and Open ask DRClickRanking for ranks with NetRank(0) or
 * NetRank(1), and 2 s later yanching rewrites the rows and item1111 from DRClickRanking's rank
 * array. Entry 0 of that array always goes to item1111, and the rows take entries from 1 onward.
 */
using UnityEngine;

public class UpdateRanking : MonoBehaviour {
	
	private GameObject item;
	private GameObject itemparetent;
	private GameObject Op_CL;
	private GameObject imgBgCollise;

	private GameObject Btn_wj;
	private GameObject Btn_gq;

	void Start () {
		// These lookups assume the children exist; item is the first UIDragScrollView child and
		// serves as the row template that yanchi clones.
		Op_CL = gameObject.transform.Find("OPEN_CLOSE").gameObject;
		item = gameObject.transform.GetComponentInChildren<UIDragScrollView>().gameObject;
		itemparetent = gameObject.transform.GetComponentInChildren<UIGrid>().gameObject;
		imgBgCollise = gameObject.transform.Find("imgBgCollise").gameObject;
		Btn_wj = gameObject.transform.Find("imgTop/btn_wujin").gameObject;
		Btn_gq = gameObject.transform.Find("imgTop/btn_guanqia").gameObject;
		// Gengx only schedules yanchi, which runs 2 s later, after the LabBestlevel hiding below,
		// so the cloned rows inherit a hidden level label.
		Gengx();
		UIEventListener.Get(Op_CL).onClick = Open;
		UIEventListener.Get(Btn_gq).onClick = guanqia;
		UIEventListener.Get(Btn_wj).onClick = wujin;
		imgBgCollise.SetActive(false);

		item.transform.Find("LabBestlevel").gameObject.SetActive(false);
		gameObject.transform.Find("item1111/LabBestlevel").gameObject.SetActive(false);
	}

	void guanqia(GameObject btn)
	{
		Btn_gq.transform.Find("Background").gameObject.SetActive(true);
		Btn_wj.transform.Find("Background").gameObject.SetActive(false);

		// Asks for rank type 1 and shows the LabBestlevel column; yanching copies rank data into
		// the rows 2 s later, and that delay is the only wait for the response.
		DRClickRanking.GetInstance().NetRank(1);
		Invoke("yanching", 2f);
		for (int i = 0; i < 50; i++)
		{
			Transform row = itemparetent.transform.Find("item" + i.ToString());
			// Rows exist only after yanchi has run, so missing ones are skipped.
			if (row == null) continue;
			row.Find("LabBestlevel").gameObject.SetActive(true);
		}
		gameObject.transform.Find("item1111/LabBestlevel").gameObject.SetActive(true);
		
	}

	void wujin(GameObject btn)
	{
		Btn_gq.transform.Find("Background").gameObject.SetActive(false);
		Btn_wj.transform.Find("Background").gameObject.SetActive(true);
		// Mirror of guanqia for type 0, which hides the level column again.
		DRClickRanking.GetInstance().NetRank(0);
		Invoke("yanching", 2f);
		for (int i = 0; i < 50; i++)
		{
			Transform row = itemparetent.transform.Find("item" + i.ToString());
			if (row == null) continue;
			row.Find("LabBestlevel").gameObject.SetActive(false);
		}
		gameObject.transform.Find("item1111/LabBestlevel").gameObject.SetActive(false);
	}


	void Open(GameObject btn)
	{
		// The overlay's active flag is the open or closed state. Opening requests type 1, slides
		// the panel in, fades the overlay in and schedules ShowMyself after 1 s.
		if (!imgBgCollise.activeSelf)
		{
			DRClickRanking.GetInstance().NetRank(1);
			Invoke("yanching", 2f);
			gameObject.GetComponent<TweenPosition>().PlayForward();
			imgBgCollise.SetActive(true);
			imgBgCollise.GetComponent<TweenAlpha>().PlayForward();
			btn.transform.Find("Background").GetComponent<UISprite>().spriteName = "phb_anniu_lachuzhuangtai";

			UI.ResourceManager.MainUIState.CallFunc("ChallengeMode_hidephb", 0);

			Invoke("ShowMyself", 1f);
		}
		else
		{
			// Closing reverses both tweens. The overlay stays active until closezz runs 0.8 s
			// later so the fade-out stays visible, and a click within that window takes this
			// branch again.
			gameObject.GetComponent<TweenPosition>().PlayReverse();
			imgBgCollise.GetComponent<TweenAlpha>().PlayReverse();
			Invoke("closezz", 0.8f);
			btn.transform.Find("Background").GetComponent<UISprite>().spriteName = "phb_anniu_suojingzhuangtai";
			UI.ResourceManager.MainUIState.CallFunc("ChallengeMode_hidephb1", 0);
		}

		
	}

	public void ShowMyself()
	{
		// Runs only when PlayerPrefs has no "NewTaskStep_27" entry, which reads as -1. Each group
		// of PushArg calls sits right before the CallFunc it goes with.
		int TargetStepID = 27;
		int step = PlayerPrefs.GetInt("NewTaskStep_" + TargetStepID,-1);
		if (step == -1)
		{
			UI.ResourceManager.MainUIState.PushArg(TargetStepID);

			UI.ResourceManager.MainUIState.PushArg(-1);
			UI.ResourceManager.MainUIState.PushArg(false);
			UI.ResourceManager.MainUIState.CallFunc("NewTask_CloseNewTaskEffectNoLmt", 0);

			UI.ResourceManager.MainUIState.PushArg(TargetStepID);
			UI.ResourceManager.MainUIState.PushArg(0);
			// Needs the RankingUI/item1111/Position object in the scene; GameObject.Find returns
			// null otherwise.
			UI.ResourceManager.MainUIState.PushArg(GameObject.Find("RankingUI/item1111/Position"), "Position");
			UI.ResourceManager.MainUIState.PushArg(LayerMask.NameToLayer("UI"));
			UI.ResourceManager.MainUIState.CallFunc("NewTask_ChallengeMode_ShowMyself", 0);
		}
	}

	void closezz()
	{
		imgBgCollise.SetActive(false);
	}

	void Update () {
		// Polls every frame while the template label shows the offline text that Gengx writes;
		// once Gengx sees ConstData.Net, it changes that text and the polling stops.
		if (item.transform.Find("imgNameBg/LabName").gameObject.GetComponent<UILabel>().text =="待联网！")
		{
			Gengx();
		}
	}

	void Gengx()
	{
		// Online, it requests type 0 and builds the rows in 2 s. Offline, it shows the template
		// with a placeholder name and score so that Update retries.
		if (ConstData.Net)
		{
			DRClickRanking.GetInstance().NetRank(0);
			item.transform.Find("imgNameBg/LabName").gameObject.GetComponent<UILabel>().text = "联网中！";
			Invoke("yanchi", 2f);
		}
		else
		{
			item.SetActive(true);
			item.transform.Find("imgNameBg/LabName").gameObject.GetComponent<UILabel>().text ="待联网！";
			item.transform.Find("labBestScore/LabBestScoreValue").gameObject.GetComponent<UILabel>().text ="000";
		}
		
	}

	void yanchi()
	{
		// Reads rank[0] unconditionally, so rank must hold at least one entry when this runs.
		item.SetActive(false);
		gameObject.transform.Find("item1111/imgNameBg/LabName").gameObject.GetComponent<UILabel>().text
			=DRClickRanking.GetInstance().rank[0].Name;
		gameObject.transform.Find("item1111/labBestScore/LabBestScoreValue").gameObject.GetComponent<UILabel>().text
			=DRClickRanking.GetInstance().rank[0].Score;
		gameObject.transform.Find("Down/RankBg/LabSelfRankingValue").gameObject.GetComponent<UILabel>().text
			=DRClickRanking.GetInstance().rank[0].Rank;
		for (int i = 0; i < 50; i++)
		{
			// Clones are named from item.name plus i, so yanching's lookup of "item" + i finds
			// them only if the template is named "item"; each clone sits 100 units below the last.
			GameObject obj = Instantiate(item) as GameObject;
			obj.name = item.name + i;
			obj.transform.parent = itemparetent.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = new Vector3(0, i * -100, 0);
			obj.SetActive(true);
			obj.transform.Find("LabLevel").gameObject.GetComponent<UILabel>().text =(i+1).ToString();

			if (i<3)
			{
				obj.transform.Find("BigLab").gameObject.SetActive(true);
				obj.transform.Find("BigLab").gameObject.GetComponent<UILabel>().text = (i + 1).ToString();
			}
			else
			{
				obj.transform.Find("BigLab").gameObject.SetActive(false);
			}

			

			// Row i shows rank[i + 1]; with rank.Length 4, rows 0–2 get entries 1–3 and rows 3–49
			// get placeholders.
			if (i < DRClickRanking.GetInstance().rank.Length-1)
			{
				obj.transform.Find("imgNameBg/LabName").gameObject.GetComponent<UILabel>().text =
					DRClickRanking.GetInstance().rank[i+1].Name;
				obj.transform.Find("labBestScore/LabBestScoreValue").gameObject.GetComponent<UILabel>().text =
					DRClickRanking.GetInstance().rank[i+1].Score;
				obj.transform.Find("LabBestlevel/LabBestnum").gameObject.GetComponent<UILabel>().text =
					DRClickRanking.GetInstance().rank[i+1].MapLevel.ToString();
			}
			else
			{
				obj.transform.Find("imgNameBg/LabName").gameObject.GetComponent<UILabel>().text ="待定";
				obj.transform.Find("labBestScore/LabBestScoreValue").gameObject.GetComponent<UILabel>().text ="000";
				obj.transform.Find("LabBestlevel/LabBestnum").gameObject.GetComponent<UILabel>().text = "0";
			
			}
		}
	}

	void yanching()
	{
		if (ConstData.Net)
		{
			// Only the level column's visibility decides whether item1111's map level is written.
			if (gameObject.transform.Find("item1111/LabBestlevel").gameObject.activeSelf)
			{
				gameObject.transform.Find("item1111/LabBestlevel/LabBestnum").gameObject.GetComponent<UILabel>().text
					= DRClickRanking.GetInstance().rank[0].MapLevel.ToString();
			}
			gameObject.transform.Find("item1111/imgNameBg/LabName").gameObject.GetComponent<UILabel>().text
				= DRClickRanking.GetInstance().rank[0].Name;
			gameObject.transform.Find("item1111/labBestScore/LabBestScoreValue").gameObject.GetComponent<UILabel>().text
				= DRClickRanking.GetInstance().rank[0].Score;
		
			for (int i = 0; i < 50; i++)
			{
				// There is no null check here: all 50 rows from yanchi must already exist, or this
				// throws.
				GameObject obj = itemparetent.transform.Find("item" + i.ToString()).gameObject;
				if (i < DRClickRanking.GetInstance().rank.Length-1)
				{
					obj.transform.Find("imgNameBg/LabName").gameObject.GetComponent<UILabel>().text =
						DRClickRanking.GetInstance().rank[i+1].Name;
					obj.transform.Find("labBestScore/LabBestScoreValue").gameObject.GetComponent<UILabel>().text =
						DRClickRanking.GetInstance().rank[i+1].Score;
					obj.transform.Find("LabBestlevel/LabBestnum").gameObject.GetComponent<UILabel>().text =
					DRClickRanking.GetInstance().rank[i+1].MapLevel.ToString();
				}
				else
				{
					obj.transform.Find("imgNameBg/LabName").gameObject.GetComponent<UILabel>().text = "待定";
					obj.transform.Find("labBestScore/LabBestScoreValue").gameObject.GetComponent<UILabel>().text = "000";
					obj.transform.Find("LabBestlevel/LabBestnum").gameObject.GetComponent<UILabel>().text = "0";
				}
			}
		}
	}
}
