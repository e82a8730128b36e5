/*
 * Drives the menu tutorial. On Awake, MenuTutorialManager decides whether the tutorial should run,
 * waits until the daily gift stamp and the unlock popup have closed, then registers the step
 * objects and plays them one at a time. Each MenuTutorialSequence runs its Flow coroutine on the
 * manager and ends with EndSequence, which calls NextSequence. The steps therefore form a chain
 * that stops after the last registered one. The manager also owns the two shadow overlays, the
 * white fade of _EndTutorial, and ModifyButtonLayer, which lifts a single button above the shadow
 * and back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public abstract class MenuTutorialSequence
{
	MenuTutorialManager m_Manager;
	private bool m_bUseShadow = false;

	public NPCDialogControl[] m_Dialog_Arr;

	public abstract System.Collections.IEnumerator Flow( NPCDialogControl[] dialog_Arr );

	public virtual void InitSequence(MenuTutorialManager manager)
	{
		m_Manager = manager;
		m_Manager.RegisterSequence( this );
	}

	/// <summary>
	/// Needs InitSequence first, because m_Manager stays null until then. The coroutine runs on the
	/// manager's MonoBehaviour and receives this step's own m_Dialog_Arr.
	/// </summary>
	public void PlaySequance()
	{
		if( m_bUseShadow == true )
		{
			MenuTutorialManager.instance.ShadowOn();
		}

		m_Manager.StartCoroutine( Flow( m_Dialog_Arr ) );
	}

	public virtual bool CheckCompleteCondition(  )
	{
		return true;
	}
	

	//end
	public virtual void EndSequence(  )
	{
		// Every Flow must end with this call, since it is what advances the manager; a Flow that
		// stops early leaves the later steps unplayed.
		if( m_bUseShadow == true )
		{
			MenuTutorialManager.instance.ShadowOff();
			MenuTutorialManager.instance.ShadowSubOff();
		}
		
		MenuTutorialManager.instance.NextSequence();
	}
}


public class MenuTutorialManager : MonoSingleton<MenuTutorialManager> {
	public GameObject m_Shadow;
	public Camera cam;
	public UISprite NPC_Sprite;

	public GameObject m_Shadow_sub;

	public bool IsPlayMenuTutorial = false;

	List<MenuTutorialSequence> m_Sequence_List = new List<MenuTutorialSequence>();
	int m_iSequenceIndex = -1;

	public MT_MENU_01 mt_MENU_01 = new MT_MENU_01();
	public MT_MENU_02_BUY_CHARACTER mt_MENU_02_BUY_CHARACTER = new MT_MENU_02_BUY_CHARACTER();
	public MT_MENU_07_INTO_STAGE mt_MENU_07_INTO_STAGE = new MT_MENU_07_INTO_STAGE();
	public MT_MENU_08_INGAME_ITEMSHOP mt_MENU_08_INGAME_ITEMSHOP = new MT_MENU_08_INGAME_ITEMSHOP();
	public MT_MENU_09_SELECT_FRIEND mt_MENU_09_SELECT_FRIEND = new MT_MENU_09_SELECT_FRIEND();
	public MT_MENU_05_SKILL mt_MENU_05_SKILL = new MT_MENU_05_SKILL();
	
	//----------------------------------------------------------------------------
	public void ShadowOn()
	{
		// ShadowOn and ShadowOff always leave exactly one of m_Shadow and m_Shadow_sub active.
		// ShadowSubOn and ShadowSubOff switch only the second.
		m_Shadow.gameObject.SetActive(true);
		m_Shadow_sub.gameObject.SetActive(false);
	}

	public void ShadowOff()
	{
		m_Shadow.gameObject.SetActive(false);
		m_Shadow_sub.gameObject.SetActive(true);
	}

	public void ShadowSubOn()
	{
		m_Shadow_sub.gameObject.SetActive(true);
	}

	public void ShadowSubOff()
	{
		m_Shadow_sub.gameObject.SetActive(false);
	}

	//----------------------------------------------------------------------------
	
	protected override void Awake()
	{
		base.Awake();

		// 튜토리얼 플레이어 해본 유저
		if (PlayerPrefs.HasKey("IsMenuTuto"))
		{
			return;
		}

		// 이미 캐릭터 구매 했으면
		if (DDPlayer.instance.GetCharacter(502).isPurchased == true || DDPlayer.instance.GetCharacter(503).isPurchased == true)
		{
			return;
		}

		// Reaching here means neither skip test held. The IsMenuTuto key is written before the
		// first step plays, so a tutorial left part way does not start again.
		StartCoroutine(WaitStartTutorial());
	}

	IEnumerator WaitStartTutorial()
	{
		IsPlayMenuTutorial = true;

		while (!DailyGift.isCreated)
		{
			yield return null;
		}

		while (!DailyGift.instance.IsStampClose)
		{
			yield return null;
		}

		// isCreated is tested first, so instance is read only once UI_UnlockAct exists. The wait
		// ends when that popup exists and is inactive.
		while (!UI_UnlockAct.isCreated || UI_UnlockAct.instance.gameObject.activeSelf)
		{
			yield return null;
		}

		PlayerPrefs.SetString("IsMenuTuto", "true");

		ShadowSubOn();
		StartTutorial();
	}

	public void StartTutorial()
	{
		InitTutorialManager();

		// An empty list starts nothing. Otherwise the index resets to -1, so that the increment in
		// NextSequence lands on 0.
		if( m_Sequence_List.Count == 0 )
			return;

		m_iSequenceIndex = -1;

		NextSequence();
	}

	public void RegisterSequence( MenuTutorialSequence sq )
	{
		m_Sequence_List.Add( sq );
	}

	/// <summary>
	/// Each InitSequence call appends its step through RegisterSequence, so the steps play in this
	/// call order. Calling StartTutorial again appends them all again.
	/// </summary>
	void InitSequances()
	{
		mt_MENU_01.InitSequence( this );
		mt_MENU_02_BUY_CHARACTER.InitSequence( this );
		mt_MENU_05_SKILL.InitSequence( this );
		mt_MENU_07_INTO_STAGE.InitSequence( this );
		mt_MENU_08_INGAME_ITEMSHOP.InitSequence( this );
	}
	
	void InitTutorialManager()
	{
		InitSequances();
	}

	public void NextSequence()
	{
		// Worked example with five registered steps: the index runs from -1 through 0 to 4. The
		// sixth call makes it 5, which is not below Count, so the sub-shadow is hidden and nothing
		// more plays.
		m_iSequenceIndex++;

		if( m_iSequenceIndex >= m_Sequence_List.Count )
		{
			ShadowSubOff();

			CLogger.Log( "IsMenuTuto Saved", null );

			return;
		}

		m_Sequence_List[m_iSequenceIndex].PlaySequance();
	}

	bool m_bEndTutorial = false;
	public bool endTutorial
	{
		get { return m_bEndTutorial; }
	}

	public void EndTutorial()
	{
		// The flag lets EndTutorial start the fade only once; NextScene has no such guard.
		if( m_bEndTutorial == true )
			return;

		m_bEndTutorial = true;

		NextScene();
	}

	public void NextScene()
	{
		StartCoroutine( _EndTutorial() );
	}
	
	public Camera m_ShadowCam;
	public UISprite m_ShadowSprite;

	Color m_ShadowStartColor = new Color( 1f, 1f, 1f, 0f );


	/// <summary>
	/// Fades m_ShadowSprite from transparent white to opaque white over 2 s, then holds for 0.5 s.
	/// Unscaled delta time keeps both timings independent of Time.timeScale.
	/// </summary>
	IEnumerator _EndTutorial()
	{
		// 전환연출 
		m_ShadowCam.enabled = true;
		m_ShadowSprite.enabled = true;

		m_ShadowSprite.color = m_ShadowStartColor;

		float fTime = 0f;

		while( fTime <= 2f )
		{
			fTime += Time.unscaledDeltaTime;

			float fT = fTime / 2f;
			
			// At fTime 1.0, fT is 0.5, so alpha is 0.5. Color.Lerp clamps an fT above 1 on the
			// last frame, and exact white is set after the loop.
			m_ShadowSprite.color = Color.Lerp( m_ShadowStartColor, Color.white, fT  );

			yield return null;
		}

		m_ShadowSprite.color = Color.white;

		fTime = 0f;

		while( fTime < 0.5f )
		{
			fTime += Time.unscaledDeltaTime;

			yield return null;
		}
	}
	

	private const int popup2Layer = 28;

	private bool IsModify = false;
	private int m_Layer;

	private Transform old_Parent;
	public Transform new_Parent;

	public ButtonClickCheck ModifyButtonLayer(GameObject _Obj)
	{
		// Works as a toggle on shared state. The first call saves the layer and parent, moves the
		// object to layer 28 under new_Parent and returns a new ButtonClickCheck. The next call
		// restores the saved values and returns null, so calls must come in pairs on the same
		// object.
		_Obj.SetActive(false);
		if (IsModify)
		{
			IsModify = false;
			_Obj.layer = m_Layer;
			_Obj.transform.parent = old_Parent;
		}
		else
		{
			IsModify = true;

			m_Layer = _Obj.layer;
			old_Parent = _Obj.transform.parent;
			_Obj.layer = popup2Layer;
			_Obj.transform.parent = new_Parent;
		}

		_Obj.SetActive(true);

		return IsModify ? _Obj.AddComponent<ButtonClickCheck>() : null;
	}
}
