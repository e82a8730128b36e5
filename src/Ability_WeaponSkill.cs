/*
 * Runs a character's weapon skill as one coroutine with timed phases: a cut-in or a short
 * concentrate wait, an action phase that calls UpdateSkillAction every frame, then an optional
 * hold-release wait before shared state is restored. Subclasses change the look and behaviour
 * through the virtual _OnBeginSkill, _OnActionSkill, UpdateSkillAction, _OnEndSkill and
 * OnWeaponSkillEnd hooks. While a skill runs it can force ultimate mode, turn tagging and
 * attacking off, slow time for bullet time, and pin the party while moving the active character
 * onto a hold pivot. StopWeaponSkill cancels all of this at once and restores the same party and
 * time state the coroutine would have restored at its end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//캐릭터가 가진 Weapon의 스킬..

public class Ability_WeaponSkill : DDAbility
{
	public bool m_bTagEnableSkill;

	public int m_iSkillGage = 100;

	public bool m_bCharacterUltimate = true;

	/// <summary>
	/// True for the whole run of _StartWeaponSkillAct; UseWeaponSkill refuses to start while it is
	/// true, and StopWeaponSkill does nothing while it is false.
	/// </summary>
	protected bool m_bActivateSkill = false;



    public bool m_bActiveAnotherAbility = false;

	//spline 상에서 불가능함.
	public bool m_bBulletTime = false;

	/// <summary>
	/// When true the skill also forces ultimate mode and blocks tagging (see
	/// m_bFinalCharacterUltimate), suspends the party's state-driven animation, and moves the party
	/// and active character onto the hold pivot.
	/// </summary>
	public bool m_bHoldPosition = false;

	[System.NonSerialized]
	public Transform m_trCharacterHoldPivot = null;

	/// <summary>
	/// Length in unscaled seconds of the concentrate wait when there is no cut-in, and of each
	/// hold-pivot move at the start of the skill.
	/// </summary>
	private float m_fBeginConcentrateTime = 0.3f;

	/// <summary>
	/// Length in unscaled seconds of the action phase during which UpdateSkillAction runs every
	/// frame.
	/// </summary>
	public float m_fSkillActionTime = 2f;

	//컷인..
	public bool m_bCutIn = true;//spline 에선 무조건 true..
	/// <summary>
	/// Replaced on each run by the value the cut-in launcher returns; the cut-in wait ends once
	/// more than this minus one second has been counted.
	/// </summary>
	private float m_fCutInTime = 1f;

	/// <summary>
	/// Total bullet-time length: the first 70% stays at time scale 0.15 and the last 30% ramps back
	/// up.
	/// </summary>
	public float m_fBulletTimeDuration = 2f;

	/// <summary>
	/// When false the player cannot attack while the skill runs; both the normal end and
	/// StopWeaponSkill turn attacking back on.
	/// </summary>
	public bool m_bAttackAble = true;

	/// <summary>
	/// Used both as the wait after _OnEndSkill and as the length of the hold-pivot return move.
	/// </summary>
	public float m_fEndHoldDuration = 0.3f;

	/// <summary>
	/// Indexed by the integer value of the current view mode, so it needs an entry for each view
	/// mode value that can be active during a hold.
	/// </summary>
	public Vector3[] m_vCharacteHoldOffset_Arr = new Vector3[4];

	public AudioClip m_SkillActivateSnd;

	public string m_strSkillStartEffName = "Ef_SkillUse";

	private DDEffectCaller m_SkillStartEffCaller;

	/// <summary>
	/// Parent of the active character before a hold, put back by _EndHoldPosition.
	/// </summary>
	private Transform m_CharacterParentTransform = null;

	public bool activateSkill
	{
		get { return m_bActivateSkill; }
	}

    public override void UseWeaponSkill()
    {
        if (m_bActivateSkill)
            return;

        StartCoroutine(_StartWeaponSkillAct());
    }

	//어쨌든 스킬 사용중 다른스킬 사용을 막기 위해..
	public bool m_bFinalCharacterUltimate
	{
		// A hold-position skill counts as an ultimate even when m_bCharacterUltimate is false, so
		// it also forces ultimate mode and turns tagging off.
		get { return m_bCharacterUltimate || m_bHoldPosition; }
	}

	public float m_fBeginHoldDuration
	{
		get { return m_fBeginConcentrateTime; }
	}
	
	public float m_fHoldDuration
	{
		get { return m_fSkillActionTime; }
	}

	public override void InitAbility ()
	{
		base.InitAbility ();

		// With an empty effect name no caller is made, and each later use checks for null.
		if(m_strSkillStartEffName != string.Empty)
		{
			m_SkillStartEffCaller = new DDEffectCaller();
			m_SkillStartEffCaller.InitEffectCaller(m_strSkillStartEffName, EFFECTCALLTYPE_.ATTACH_, null);
		}
	}

	protected virtual void _OnBeginSkill()
	{
		m_Player.animation.Play("com_proud");
	}

	protected virtual void _OnEndSkill()
	{
		m_Player.animation.Play("com_capturesuccess");
	}

	protected virtual void _OnActionSkill()
	{
		m_Player.animation.Play("com_bigsuccess");
	}

	protected virtual void UpdateSkillAction()
	{
	}

	protected void _CheckBulletTimePressScreen()
	{
		if(Input.GetMouseButtonDown(0))
		{
			OnBulletTimePressScreen();
		}
	}

	protected virtual void OnWeaponSkillEnd()
	{
		m_Player.animation.Play("Foward_Run");
	}

	/// <summary>
	/// Plays the activation sound in 2D and attaches the start effect to whichever character is
	/// active at that moment.
	/// </summary>
	private void OnConcentrateAct()
	{
		if(m_SkillActivateSnd != null)
		{
			SoundListener.Play2D(m_SkillActivateSnd);
		}

		if(m_SkillStartEffCaller != null)
		{
			m_SkillStartEffCaller.Play(DDPartySystem.system.activeCharacter.transform);
		}
	}

    //예약 아님~ 즉시 스킬 취소
	public virtual void StopWeaponSkill()
	{
		// Cleanup order matters: StopAllCoroutines first halts the skill, hold and bullet-time
		// coroutines, so each flag they would have reset at their end is reset here by hand.
		if(m_bActivateSkill == false)
			return;

		StopAllCoroutines();

		if(m_bFinalCharacterUltimate)
		{
			m_Player.forceUltimate = false;

			if(DDPartySystem.system != null)
			{
				DDPartySystem.system.tagEnable = true;
			}
		}

		m_bActivateSkill = false;

		// Bullet time turns controlTimeScale off and only turns it back on at its own end, which
		// never comes once it is stopped.
		if(TimeController.GetController().controlTimeScale == false)
			TimeController.GetController().controlTimeScale = true;

		if(m_bCutIn)
			TimeController.GetController().EndSkillConcentrateAct();

		if(m_bHoldPosition)
		{
			// Started on the game manager rather than this component so StopAllCoroutines above
			// does not cut it; it also restores the character's parent and the party's movement
			// flags.
			MonoSingleton<DDGameManager>.instance.StartCoroutine(_EndHoldPosition());

			DDPartySystem.system.bIsStateControlAnimation = true;
		}

		if(m_bAttackAble == false)
		{
			m_Player.attackAble = true;
		}
	}

	/// <summary>
	/// Every wait counts Time.unscaledDeltaTime, so phase lengths are real seconds even while
	/// bullet time slows the game, and no time is counted while TimeController reports a pause.
	/// </summary>
	private IEnumerator _StartWeaponSkillAct()
	{
		if(m_bAttackAble == false)
		{
			m_Player.attackAble = false;
		}
		
		m_bActivateSkill = true;
		
		if(m_bFinalCharacterUltimate)
		{
			m_Player.forceUltimate = true;

			DDPartySystem.system.tagEnable = false;
		}
		
		if(m_bCutIn)
			TimeController.GetController().StartSkillConcentrateAct();
		
		OnConcentrateAct();
		
		_OnBeginSkill();
		
		// The party's state animation is turned off before the pivot moves start;
		// _StartHoldPosition then runs alongside this coroutine.
		if(m_bHoldPosition)
		{
			DDPartySystem.system.bIsStateControlAnimation = false;
			
			StartCoroutine(_StartHoldPosition());
		}
		
		if(m_bCutIn)
		{
			m_fCutInTime = MonoSingleton<WeaponSkillCutInLauncher>.instance.Launch(DDPartySystem.system.activeCharacter.m_CharacterInfo.iconPath);

			float fCutInDTime = 0f;

			// Example: if the launcher returns 2.5, the loop ends once more than 1.5 unscaled
			// seconds have been counted.
			while(true)
			{
				if(TimeController.isPause == false)
					fCutInDTime += Time.unscaledDeltaTime;

				yield return null;

				if(fCutInDTime > m_fCutInTime - 1f)
					break;
			}

			TimeController.GetController().EndSkillConcentrateAct();
		}
		else
		{
			float fConcentrateDTime = 0f;

			while(true)
			{
				if(TimeController.isPause == false)
					fConcentrateDTime += Time.unscaledDeltaTime;
				
				yield return null;
				
				if(fConcentrateDTime > m_fBeginConcentrateTime)
					break;
			}
		}
		
		_OnActionSkill();
		
		// Bullet time runs as its own coroutine in parallel with the action phase, so it can
		// outlast it when m_fBulletTimeDuration is longer.
		if(m_bBulletTime)
			StartCoroutine(_StartBulletTime());
		
		float fDTime = 0f;
		while(true)
		{
			if(TimeController.isPause == false)
				fDTime += Time.unscaledDeltaTime;
			
			UpdateSkillAction();

			yield return null;
			
			if(fDTime > m_fSkillActionTime)
				break;
		}
		
		_OnEndSkill();
		
		// This wait lets the pivot return move, which also lasts m_fEndHoldDuration, finish before
		// the party gets its state-driven animation back below.
		if(m_bHoldPosition)
		{
			StartCoroutine(_EndHoldPosition());
			
			float fEndHoldDTime = 0f;
			
			while(true)
			{
				if(TimeController.isPause == false)
					fEndHoldDTime += Time.unscaledDeltaTime;
				
				yield return null;
				
				if(fEndHoldDTime > m_fEndHoldDuration)
					break;
			}
			
		}
		
		if(m_bHoldPosition)
		{
			DDPartySystem.system.bIsStateControlAnimation = true;
		}
		
		if(m_bFinalCharacterUltimate)
		{
			m_Player.forceUltimate = false;

			DDPartySystem.system.tagEnable = true;
		}
		
		if(m_bAttackAble == false)
		{
			m_Player.attackAble = true;
		}
		
		OnWeaponSkillEnd();
		
		// Cleared before the passive checks, so if the chained call below reaches UseWeaponSkill
		// on this ability its guard does not refuse it.
		m_bActivateSkill = false;

        foreach (DDPlayerCharacter.PassiveStartClass  p in DDPartySystem.system.activeCharacter.PassiveStartCondition)
        {
            //필살 후 충전시 패시브
            if (p.StartType == DDPlayerCharacter.PassiveStartType.BigKill)
            {
                // Range(0, 100) gives 0 to 99 and the passive applies when Probability is at least
                // the roll: a Probability of 30 succeeds on rolls 0 to 30, 31 times in 100.
                int iCriticalDice = UnityEngine.Random.Range(0, 100);
                if (p.Probability >= iCriticalDice)
                {
                    DDPartySystem.system.activeCharacter.AddPassiveStart(p.Stat);
                }
            }
        }

        // Any positive value of this passive stat starts another weapon skill on the active
        // character right after this one ends.
        float useTwoSkill = DDPartySystem.system.activeCharacter.GetPassiveState(DDSTAT_.twobigkill);
        if (useTwoSkill > 0)
        {
            DDPartySystem.system.activeCharacter.UseWeaponSkill();
        }
	}

	/// <summary>
	/// Slides the party on x to the centre point of the forward or boss state over
	/// m_fBeginHoldDuration.
	/// </summary>
	private IEnumerator _HoldPartyPivot_Forward()
	{
		float fDTime = 0f;

		float fXStart = DDPartySystem.system.transform.position.x;

		float fXEnd = 0f;

		switch(ViewModeManager.GetManager().GetCurrentViewMode())
		{
		case VIEWMODE__.FOWARD_:
			fXEnd = DDPartySystem.system.m_State_Foward.m_fXCenterPoint;
			break;
		case VIEWMODE__.BOSS_:
			fXEnd = DDPartySystem.system.m_State_Boss.m_fXCenterPoint;
			break;
		}

		while(true)
		{
			if(TimeController.isPause == false)
				fDTime += Time.unscaledDeltaTime;

			float fT =  fDTime / m_fBeginHoldDuration;

			// Pow with 0.7 eases out: at half the time the move is already about 62% done (0.5^0.7
			// ≈ 0.616).
			fT = Mathf.Pow(fT, 0.7f);

			float fX = Mathf.Lerp(fXStart, fXEnd, fT);
			
			Vector3 vPos = DDPartySystem.system.transform.position;
			vPos.x = fX;

			DDPartySystem.system.transform.position = vPos;

			yield return null;

			if(fDTime > m_fBeginHoldDuration)
				break;
		}

		// Snaps to the exact end value, since the last frame's lerp does not have to land on it.
		Vector3 vEndPos = DDPartySystem.system.transform.position;
		vEndPos.x = fXEnd;
		DDPartySystem.system.transform.position = vEndPos;
	}

	/// <summary>
	/// Stops any jump and lowers the party on y to the side or helical state's ground height over
	/// m_fBeginHoldDuration, on the same ease-out curve as the forward slide.
	/// </summary>
	private IEnumerator _HoldPartyPivot_Side()
	{
		StatePC_Side sideState = null;

		switch(ViewModeManager.GetManager().GetCurrentViewMode())
		{
		case VIEWMODE__.SIDE_:
			sideState = DDPartySystem.system.m_State_Side;
			break;
		case VIEWMODE__.HELICAL_:
			sideState = DDPartySystem.system.m_State_Helical;
			break;
		}

		sideState.StopJumpState();

		float fYStart = DDPartySystem.system.transform.position.y;

		float fYEnd = sideState.m_fGroundHeight;

		float fDTime = 0f;
		
		while(true)
		{
			if(TimeController.isPause == false)
				fDTime += Time.unscaledDeltaTime;

			float fT =  fDTime / m_fBeginHoldDuration;
			
			fT = Mathf.Pow(fT, 0.7f);

			float fY = Mathf.Lerp(fYStart, fYEnd, fT);
			
			Vector3 vPos = DDPartySystem.system.transform.position;
			vPos.y = fY;
			DDPartySystem.system.transform.position = vPos;

			yield return null;
			
			if(fDTime > m_fBeginHoldDuration)
				break;
		}

		Vector3 vEndPos = DDPartySystem.system.transform.position;
		vEndPos.y = fYEnd;
		DDPartySystem.system.transform.position = vEndPos;
	}

	/// <summary>
	/// Locks party movement on the axis the current view mode uses, starts the matching party slide
	/// and holds the jump key in side and helical modes, then eases the hold pivot from zero to the
	/// mode's offset.
	/// </summary>
	private IEnumerator _StartHoldPosition()
	{
		switch(ViewModeManager.GetManager().GetCurrentViewMode())
		{
		case VIEWMODE__.FOWARD_:
		case VIEWMODE__.BOSS_:
			DDPartySystem.system.bFowardXMoveAvailable = false;
			StartCoroutine(_HoldPartyPivot_Forward());
			break;
		case VIEWMODE__.SIDE_:
		case VIEWMODE__.HELICAL_:
			DDPartySystem.system.bSideYMoveAvailable = false;
			StartCoroutine(_HoldPartyPivot_Side());
			break;
		}

		switch(ViewModeManager.GetManager().GetCurrentViewMode())
		{
		case VIEWMODE__.SIDE_:
			DDPartySystem.system.m_State_Side.SetJumpKeyHold(true);
			break;
		case VIEWMODE__.HELICAL_:
			DDPartySystem.system.m_State_Helical.SetJumpKeyHold(true);
			break;
		}

		//hierarchy 변경..
		m_CharacterParentTransform = DDPartySystem.system.activeCharacter.transform.parent;
		m_trCharacterHoldPivot = DDPartySystem.system.m_SkillHoldPivot;

		// The old parent is saved just above so _EndHoldPosition can put the character back.
		DDPartySystem.system.activeCharacter.transform.parent = m_trCharacterHoldPivot;

		m_trCharacterHoldPivot.transform.localPosition = Vector3.zero;

		Vector3 vStartPos = Vector3.zero;

		Vector3 vEndPos = m_vCharacteHoldOffset_Arr[(int)ViewModeManager.GetManager().GetCurrentViewMode()];

		float fDTime = 0f;

		while(true)
		{
			if(TimeController.isPause == false)
				fDTime += Time.unscaledDeltaTime;

			float fT =  fDTime / m_fBeginHoldDuration;

			fT = Mathf.Pow(fT, 0.7f);

			m_trCharacterHoldPivot.transform.localPosition = Vector3.Lerp(vStartPos, vEndPos, fT);

			yield return null;

			if(fDTime > m_fBeginHoldDuration)
				break;
		}

		m_trCharacterHoldPivot.transform.localPosition = vEndPos;
	}

	/// <summary>
	/// Eases the pivot back to zero over m_fEndHoldDuration, then restores the saved parent and
	/// undoes the movement lock and jump hold, reading the view mode again at that point.
	/// </summary>
	private IEnumerator _EndHoldPosition()
	{
		Vector3 vStartPos = m_trCharacterHoldPivot.transform.localPosition;

		Vector3 vEndPos = Vector3.zero;

		float fDTime = 0f;

		while(true)
		{
			if(TimeController.isPause == false)
				fDTime += Time.unscaledDeltaTime;

			float fT =  fDTime / m_fEndHoldDuration;

			// Pow with 1.5 eases in: at half the time the pivot has covered about 35% of the way
			// (0.5^1.5 ≈ 0.354).
			fT = Mathf.Pow(fT, 1.5f);

			m_trCharacterHoldPivot.transform.localPosition = Vector3.Lerp(vStartPos, vEndPos, fT);

			yield return null;

			if(fDTime > m_fEndHoldDuration)
				break;
		}

		m_trCharacterHoldPivot.transform.localPosition = Vector3.zero;



		DDPartySystem.system.activeCharacter.transform.parent = m_CharacterParentTransform;

		switch(ViewModeManager.GetManager().GetCurrentViewMode())
		{
		case VIEWMODE__.FOWARD_:
		case VIEWMODE__.BOSS_:
			DDPartySystem.system.bFowardXMoveAvailable = true;
			break;
		case VIEWMODE__.SIDE_:
		case VIEWMODE__.HELICAL_:
			DDPartySystem.system.bSideYMoveAvailable = true;
			break;
		}

		switch(ViewModeManager.GetManager().GetCurrentViewMode())
		{
		case VIEWMODE__.SIDE_:
			DDPartySystem.system.m_State_Side.SetJumpKeyHold(false);
			break;
		case VIEWMODE__.HELICAL_:
			DDPartySystem.system.m_State_Helical.SetJumpKeyHold(false);
			break;
		}
	}

	/// <summary>
	/// Takes time scale from TimeController, holds it at 0.15, then ramps it up. With a duration of
	/// 2 it stays slow for 1.4 s, then over 0.6 s the scale is 0.15 + 0.85 × (t/0.6)^1.25, going
	/// from 0.15 to 1.
	/// </summary>
	private IEnumerator _StartBulletTime()
	{
		TimeController.GetController().controlTimeScale = false;

		Time.timeScale = 0.15f;

		float fLastBulletTime = m_fBulletTimeDuration * 0.3f;

		float fDTime = 0f;

		float fMaxTime = m_fBulletTimeDuration - fLastBulletTime;

		while(true)
		{
			if(TimeController.isPause == false)
				fDTime += Time.unscaledDeltaTime;
			
			yield return null;

			// Recomputed every frame, so a change to m_fBulletTimeDuration during the slow phase
			// still takes effect.
			fLastBulletTime = m_fBulletTimeDuration * 0.3f;

			fMaxTime = m_fBulletTimeDuration - fLastBulletTime;

			if(fDTime > fMaxTime)
				break;
		}

		fDTime = 0f;

		while(true)
		{
			if(TimeController.isPause == false)
				fDTime += Time.unscaledDeltaTime;

			float fT = fDTime / fLastBulletTime;

			fT = Mathf.Pow(fT, 1.25f);

			Time.timeScale = 0.15f + 0.85f * fT;

			yield return null;

			if(fDTime > fLastBulletTime)
				break;
		}

		TimeController.GetController().controlTimeScale = true;
	}

	protected virtual void OnBulletTimePressScreen()
	{
		if(m_SkillStartEffCaller != null)
		{
			m_SkillStartEffCaller.Play(m_Player.transform);
		}
	}

	public virtual void OnSpecialAttack(Transform tr)
	{
	}

	/// <summary>
	/// Releases the start effect loaded in InitAbility.
	/// </summary>
	protected virtual void OnDestroy()
	{
		if(m_SkillStartEffCaller != null)
		{
			m_SkillStartEffCaller.UnloadEffect();
		}
	}
}
