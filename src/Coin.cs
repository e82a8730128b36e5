/*
 * Coin pickup: on collection it plays an effect at m_EffPoint, credits m_iGetCoin to the party,
 * adds 10 to GameManager's integration and the coin item count, then flies up over the active
 * character before deactivating itself. InitObject must run before any pickup, because it creates
 * the effect caller that _OnGetItem plays.
 */
using UnityEngine;
using System.Collections;

public class Coin : DDItem
{
	DDEffectCaller	m_GetCoinEffectCaller = null ;
	public	string	m_strGetCoinEffectName = string.Empty ;
	public	Transform	m_EffPoint	= null ;
	
	public	int	m_iGetCoin	= 0 ;
	
	/// <summary>
	/// Local positions relative to the active character, used while _GetAct keeps the coin parented
	/// to it.
	/// </summary>
	Vector3 	m_vStartLocalPos	= new Vector3(0.0f, 0.70f, -0.2f ) ;
	Vector3 	m_vEndLocalPos		= new Vector3(0.0f, 1.5f, -0.2f) ;
	float		m_fGetActTime		= 0.5f ;
	
	public 	Animation	m_AniPivot	= null ;
	public	bool		m_bUseGetAniSpeed	= true ;
	
	
	public int getCoin
	{
		get{ return m_iGetCoin ; }		
	}

	protected override bool m_bGoldItemType
	{
		get
		{
			return true ;
		}
	}
	
	public override void InitObject ()
	{
		base.InitObject() ;

		m_GetCoinEffectCaller = new DDEffectCaller() ;		
		m_GetCoinEffectCaller.InitEffectCaller(m_strGetCoinEffectName, EFFECTCALLTYPE_.ROOT_ , null ) ;
	}
	
	protected	override	void	_OnGetItem()
	{		
		m_GetCoinEffectCaller.Play(m_EffPoint.transform.position) ;
		
		DDPartySystem.system.GetCoin(m_iGetCoin) ;
		
		StartCoroutine(_GetAct()) ;
		
		GameManager.getInstance().AddIntegration(10);
		GameManager.getInstance().AddItemNum( GameManager.ItemType.COIN_ );
	}
	
	/// <summary>
	/// Eases over m_fGetActTime with fT = (t / 0.5)^0.35, so the coin moves fast at first. At t =
	/// 0.25 s, fT ≈ 0.78, so local y ≈ 0.70 + 0.8 × 0.78 ≈ 1.33. When m_bUseGetAniSpeed is on, the
	/// spin has also slowed from 20 to about 4.3. Vector3.Lerp clamps fT, so an overshooting last
	/// frame stays at the end position. The coroutine calls _OnDeactive itself when it finishes.
	/// </summary>
	IEnumerator	_GetAct() 
	{
		transform.localScale = Vector3.one * 0.7f ;
		transform.parent	= DDPartySystem.system.activeCharacter.transform ;
		
		string	strDefaultAniName = m_AniPivot.clip.name ;
		if( m_bUseGetAniSpeed == true )
		{
			m_AniPivot[strDefaultAniName].speed = 8.0f ;
		}
		
		
		float	fDTime = 0 ;
		while(fDTime < m_fGetActTime)
		{
			fDTime += Time.deltaTime ;
			
			float	fT = fDTime / m_fGetActTime ;
			fT = Mathf.Pow(fT, 0.35f) ;
			
			if( m_bUseGetAniSpeed == true )
			{
				m_AniPivot[strDefaultAniName].speed = 20.0f * (1.0f- fT) ;
			}
			
			
			transform.localPosition = Vector3.Lerp(m_vStartLocalPos, m_vEndLocalPos, fT) ;
			
			yield return null ;
		}
		
		transform.parent	= null ;
		_OnDeactive() ;
	}
	
	public	override	void	PlaceObj(Transform refTransform, Vector3 vOffset, VIEWMODE__ DeactiveMode)
	{
		base.PlaceObj(refTransform, vOffset, DeactiveMode) ;
			
		string	strAni = m_AniPivot.clip.name ;
		float	fLength = m_AniPivot[strAni].length ;		
		
		// Starts the clip at a random point of its length so coins placed together do not spin in
		// step, and resets the speed that _GetAct changed.
		m_AniPivot[strAni].time = Random.Range(0, fLength) ;
		m_AniPivot[strAni].speed = 1.0f ;
		m_AniPivot.animation.Play(strAni) ;
		
		transform.localScale = Vector3.one ;
	}
	
	void OnDestroy()
	{
		if( m_GetCoinEffectCaller != null )
		{
    		m_GetCoinEffectCaller.UnloadEffect() ;
		}	
	}
}
