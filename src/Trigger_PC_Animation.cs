/*
 * Plays m_strAnimationName on the active character when anything enters, but only once the game
 * manager exists.
 */
using UnityEngine;

public class Trigger_PC_Animation : MonoBehaviour {
	
	public string m_strAnimationName;
	public ANIMATIONMODE__ m_AnimationMode;
	public float m_fFadeTime;

	public bool m_bUseParachuteEff = false;
	public ParachuteTiming_ m_ParachuteEff;

	public enum ANIMATIONMODE__{
		CROSSFADE = 0,
		CROSSFADEQUEUE = 1,
		PLAYQUEUE = 2,
	};

	void OnTriggerEnter(Collider Coll)
	{
		if(MonoSingleton<DDGameManager>.isCreated == false)
			return;

		CLogger.Log("Animation Name: " + m_strAnimationName);

		// Item effects end and the clip rewinds to zero before it plays.
		DDPartySystem.system.activeCharacter.EndItemEffect();

		DDPartySystem.system.activeCharacter.animation[ m_strAnimationName ].time = 0.0f;

		switch(m_AnimationMode)
		{
		// CROSSFADE calls Play rather than CrossFade, so the clip starts at once without blending;
		// m_fFadeTime is used only by CROSSFADEQUEUE.
		case ANIMATIONMODE__.CROSSFADE:
		DDPartySystem.system.activeCharacter.animation.Play( m_strAnimationName );
			break;
		case ANIMATIONMODE__.CROSSFADEQUEUE:
			DDPartySystem.system.activeCharacter.animation.CrossFadeQueued( m_strAnimationName,  m_fFadeTime);
			break;
		case ANIMATIONMODE__.PLAYQUEUE:
			DDPartySystem.system.activeCharacter.animation.PlayQueued( m_strAnimationName );
			break;
		}

		// Any tilt is cleared by zeroing all local Euler angles, including Y and Z.
		if(DDPartySystem.system.activeCharacter.transform.localEulerAngles.x != 0)
		{
			DDPartySystem.system.activeCharacter.transform.localEulerAngles = Vector3.zero;
		}

		// The parachute is scheduled through DelayParachute with the chosen timing.
		if(m_bUseParachuteEff == true)
			DDPartySystem.system.activeCharacter.DelayParachute(m_ParachuteEff);
	}
	
}
