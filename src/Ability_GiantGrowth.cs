/*
 * Weapon skill that enlarges the player and enables an attack collider during the action.
 * _OnBeginSkill gives the collider the damage rate and the player and moves this object to the
 * player. _OnActionSkill enables the collider and starts a flickering grow coroutine. _OnEndSkill
 * disables the collider and starts a shrink coroutine. StopWeaponSkill resets the scale and the
 * collider at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 라이코네이트 : 평타1
/// </summary>
public class Ability_GiantGrowth : Ability_WeaponSkill
{

	public DDPlayerAttackCollider m_GrowthAttackCollider = null;

	float m_fGrowthScale = 2.0f;
	float m_fGrowthTime = 0.55f;
	public float m_fDamageRate = 1.5f;
	public override void InitAbility()
	{
		base.InitAbility();
	}

	protected override void _OnBeginSkill()
	{
		m_GrowthAttackCollider.m_fDamageRate = m_fDamageRate;
		m_GrowthAttackCollider.targetCharacter = m_Player;
		transform.position = m_Player.transform.position;
	}

	protected override void _OnActionSkill()
	{
		m_GrowthAttackCollider.gameObject.SetActive(true);
		StartCoroutine(_StartGrowth());
	}
	IEnumerator _StartGrowth()
	{
		bool bFrame = true;

		float fTime = 0;
		bool bGrowthRight = false;
		bool bTwoFrame = false;

		CameraControll.GetCamControl().StartYShake( 0.2f, 1.0f, 8 );

		while( fTime <= m_fGrowthTime  )
		{
			fTime += Time.deltaTime;
		
			float fT = fTime / m_fGrowthTime;
			
			if( fT > 1 )
			{
				fT = 1;
			}

			// bTwoFrame flips every frame and bGrowthRight flips on every other frame. The scale
			// therefore switches between the growing size and 1 every two frames, which makes the
			// player flicker.
			bTwoFrame ^= bFrame;

			if( bTwoFrame )
			{
				bGrowthRight ^= bFrame;
				// Scale rises linearly from 1 to m_fGrowthScale; for example, halfway through with
				// a scale of 2 gives 1.5.
				Vector3 vLocalScale = Vector3.one*( 1+ fT* ( m_fGrowthScale  - 1) ) ;
				m_Player.transform.localScale = bGrowthRight ?  vLocalScale : Vector3.one;
			}

			yield return null;

		}
		// Sets exactly m_fGrowthScale whatever flicker state the last frame left.
		m_Player.transform.localScale = Vector3.one * m_fGrowthScale;
	}


	protected override void UpdateSkillAction()
	{
		
	}



	protected override void _OnEndSkill()
	{
		m_GrowthAttackCollider.gameObject.SetActive(false);
		StartCoroutine(_EndGrowth());
	}

	IEnumerator _EndGrowth()
	{
		float fTime = 0;

		
		
		// Shrinks from the current scale down to 1 over m_fEndHoldDuration, using unscaled time
		// that is frozen while paused.
		float fScale = m_Player.transform.localScale.x ;
		while( fTime <= m_fEndHoldDuration  )
		{
			if( !TimeController.isPause )
			{
				fTime += Time.unscaledDeltaTime;
			}
			float fT = fTime / m_fEndHoldDuration;

			if( fT > 1 )
			{
				fT = 1;
			}
			float fNowScale = Mathf.Lerp(fScale,1,fT );
			m_Player.transform.localScale  = Vector3.one * fNowScale;


			

			yield return null;

		}

		
	}

	public override void StopWeaponSkill()
	{
		if( m_bActivateSkill == false )
		{
			return;
		}
		base.StopWeaponSkill();
		
		// A stop resets the scale directly, without the shrink animation.
		m_Player.transform.localScale  = Vector3.one;
		m_GrowthAttackCollider.gameObject.SetActive(false);
	}

	protected override void OnWeaponSkillEnd()
	{
		
	}

}
