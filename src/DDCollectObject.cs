/*
 * Mission collectible. On pickup it counts toward the stage mission when its m_iID matches the
 * target ID. It then either deactivates at once or, with m_bGetAct set, flies to the party's
 * mission pivot and plays the UI collect animation.
 */
using UnityEngine;
using System.Collections;

public class DDCollectObject : DDItem
{
	float	m_fMissionCollectTime = 0.5f ;
	
	public	int	m_iID ;
	public	bool	m_bGetAct = false ;
	
	protected override void _OnGetItem() 
	{
		switch(MonoSingleton<DDGameManager>.instance.currentStageMissionType)
		{
		// Wanted and boss missions skip both the count and the fly-to-pivot act.
		case DD_Stage_Mission_Type_.Wanted_ :
		case DD_Stage_Mission_Type_.Boss_ :
			return ;
		}
		
		if( m_iID == MonoSingleton<DDGameManager>.instance.currentStageViewInfo.targetID )
		{
			MonoSingleton<DDGameManager>.instance.AddMissionCount() ;
		}
		
		if(m_bGetAct == false)
		{
			if( m_bGet_Deactive == true )
			{
				_OnDeactive() ;
			}
		}
		else
		{
			StartCoroutine(_GetAct()) ;
		}
	}
	
	IEnumerator _GetAct()
	{
		transform.parent = DDPartySystem.system.m_MissionCollectActPivot ;
		Vector3	vStartPos = transform.localPosition ;
		Vector3 vEndPos = Vector3.zero ;
		
		float	fDTime = 0 ;
		while(fDTime <= m_fMissionCollectTime)
		{
			// Uses unscaled time so the flight completes even when the time scale is slowed or
			// zero. fT = (t / 0.5)^4 starts slowly: for example, it is 0.0625 at t = 0.25 s.
			fDTime += Time.unscaledDeltaTime ;
			
			float	fT = fDTime / m_fMissionCollectTime ;
			fT = Mathf.Pow(fT, 4.0f);
			
			transform.localPosition = Vector3.Lerp(vStartPos, vEndPos, fT) ;
			
			yield return null ;
		}
		
		
		// Snaps to the pivot, because the loop can end short of fT = 1.
		transform.localPosition = vEndPos ;
		transform.parent = null ;
		
		MonoSingleton<UI_TargetMonsterIcon>.instance.m_CollectPivot.animation["GetCollect"].time = 0 ;
		MonoSingleton<UI_TargetMonsterIcon>.instance.m_CollectPivot.animation.Play("GetCollect") ;
		
		_OnDeactive() ;
	}
}
