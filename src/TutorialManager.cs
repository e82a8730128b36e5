using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// TutorialManager: runs the in-game tutorial stage. It holds the
// steps (TS_03 .. TS_19) and plays them one after another, keeps the switches the steps turn on for
// the rest of the game (tag, weapon skill, item drops), the tutorial's UI handles and shadow, and
// at the end fades out and moves on to the download scene.
public class TutorialManager : MonoSingleton<TutorialManager>
{
	public GameObject m_Shadow;
	public UISprite m_ShadowSprite;
	public GameObject monsterPrefab;

	public GameObject m_HPBarUI;
	public GameObject m_PartyUI;
	public GameObject m_TagUI;
	public GameObject m_DragTagUI;
	public GameObject m_DragTagUI2;
	public GameObject m_DragSkillUI;
	public GameObject m_DragSkillUI2;

	[System.NonSerialized] public int m_TutorialStep = 0;
	[System.NonSerialized] public DDLevelBatch[] m_ForwardLevelBatch;
	[System.NonSerialized] public Monster m_TutorialTargetMonster;
	[System.NonSerialized] public bool m_bTagEnable = false;
	[System.NonSerialized] public bool m_bTutorialUseWeaponSkill = false;
	[System.NonSerialized] public bool m_bTutorialMonsterItemDrop = false;
	[System.NonSerialized] public bool m_bTutorialLastBoss = false;
	[System.NonSerialized] public bool m_bTutorialFinalFlag = false;
	[System.NonSerialized] public bool m_IsInitMonster = false;
	[System.NonSerialized] public bool newTaskItem = false;
	public bool testDebug = false;

	public string m_strNextScene = "DownloadAssetBundle";

	public TS_03_Attack ts_03_Attack = new TS_03_Attack();
	public TS_04_MonsterAttack ts_04_MonsterAttack = new TS_04_MonsterAttack();
	public TS_05_ItemHeal ts_05_ItemHeal = new TS_05_ItemHeal();
	public TS_06_ItemShield ts_06_ItemShield = new TS_06_ItemShield();
	public TS_07_ItemDash ts_07_ItemDash = new TS_07_ItemDash();
	public TS_08_ItemMagnet ts_08_ItemMagnet = new TS_08_ItemMagnet();
	public TS_09_Target ts_09_Target = new TS_09_Target();
	public TS_10_UseWeaponSkill ts_10_UseWeaponSkill = new TS_10_UseWeaponSkill();
	public TS_11_TargetDown ts_11_TargetDown = new TS_11_TargetDown();
	public TS_12_Bridge ts_12_Bridge = new TS_12_Bridge();
	public TS_13_SideJump ts_13_SideJump = new TS_13_SideJump();
	public TS_14_TagThief ts_14_TagThief = new TS_14_TagThief();
	public TS_15_DoubleJump ts_15_DoubleJump = new TS_15_DoubleJump();
	public TS_16_TagElf ts_16_TagElf = new TS_16_TagElf();
	public TS_17_Lucia ts_17_Lucia = new TS_17_Lucia();
	public TS_18_Helical ts_18_Helical = new TS_18_Helical();
	public TS_19_Boss ts_19_Boss = new TS_19_Boss();

	List<TutorialSequence> m_Sequence_List = new List<TutorialSequence>();
	// -1 before the first step, so the first NextSequence plays index 0.
	int m_iSequenceIndex = -1;
	bool m_bEndTutorial = false;

	public int sequenceIndex
	{
		get { return m_iSequenceIndex; }
	}

	public bool endTutorial
	{
		get { return m_bEndTutorial; }
	}

	public void ShadowOn()
	{
		m_Shadow.SetActive(true);
	}

	public void ShadowOff()
	{
		m_Shadow.SetActive(false);
	}

	public void RegisterSequence(TutorialSequence sq)
	{
		m_Sequence_List.Add(sq);
	}

	public void StartTutorial()
	{
		if (m_Sequence_List.Count == 0)
		{
			ts_03_Attack.InitSequence(this);
			ts_04_MonsterAttack.InitSequence(this);
			ts_05_ItemHeal.InitSequence(this);
			ts_06_ItemShield.InitSequence(this);
			ts_07_ItemDash.InitSequence(this);
			ts_08_ItemMagnet.InitSequence(this);
			ts_09_Target.InitSequence(this);
			ts_10_UseWeaponSkill.InitSequence(this);
			ts_11_TargetDown.InitSequence(this);
			ts_12_Bridge.InitSequence(this);
			ts_13_SideJump.InitSequence(this);
			ts_14_TagThief.InitSequence(this);
			ts_15_DoubleJump.InitSequence(this);
			ts_16_TagElf.InitSequence(this);
			ts_17_Lucia.InitSequence(this);
			ts_18_Helical.InitSequence(this);
			ts_19_Boss.InitSequence(this);
		}
		m_iSequenceIndex = -1;
		NextSequence();
	}

	// Plays the next step. Past the last one nothing plays: the tutorial ends when its last boss
	// dies (EndTutorial).
	public void NextSequence()
	{
		m_iSequenceIndex++;
		if (m_iSequenceIndex >= m_Sequence_List.Count)
		{
			return;
		}
		m_Sequence_List[m_iSequenceIndex].PlaySequence();
	}

	public void EndTutorial()
	{
		if (m_bEndTutorial)
		{
			return;
		}
		m_bEndTutorial = true;
		NextScene();
	}

	public void NextScene()
	{
		StartCoroutine(_EndTutorial());
	}

	// Fades the shadow sprite to white over 2 real seconds, holds half a second, then leaves the
	// tutorial the way its skip button does, its battle's clear ended.
	IEnumerator _EndTutorial()
	{
		m_ShadowSprite.gameObject.SetActive(true);
		Color startColor = new Color(1f, 1f, 1f, 0f);
		float fTime = 0f;
		while (fTime <= 2f)
		{
			fTime += Time.unscaledDeltaTime;
			m_ShadowSprite.color = Color.Lerp(startColor, Color.white, fTime / 2f);
			yield return null;
		}
		m_ShadowSprite.color = Color.white;

		fTime = 0f;
		while (fTime < 0.5f)
		{
			fTime += Time.unscaledDeltaTime;
			yield return null;
		}

		if (DDEffectPool.isCreate)
		{
			DDEffectPool.GetEffectPool().SceneChange();
		}
		// The clear that the last boss's fall started (DDGame, kept across loads) ends with the
		// battle that the load takes away; the party is handed back to DDPlayer, which is kept.
		if (MonoSingleton<DDGame>.isCreated)
		{
			MonoSingleton<DDGame>.instance.StopAllCoroutines();
		}
		DDPartySystem.system.SceneChange();
		Application.LoadLevel(m_strNextScene);
	}

	// Finds a child (at any depth) by name.
	public static GameObject GetChild(GameObject parent, string strName)
	{
		Transform[] children = parent.GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < children.Length; i++)
		{
			if (children[i].name == strName)
			{
				return children[i].gameObject;
			}
		}
		return null;
	}
}
