/*
 * Base for pickups. An item is collected when it enters a PC_ITEMTRIGGER trigger, collides with
 * PC_TRIGGER while bouncing, or finishes a magnet flight, and each path runs through
 * _ProcessGetItem into the subclass's _OnGetItem. PlaceObj resets state and, with
 * m_bUseGlobalItemList set, adds the item to a shared static list; _OnDeactive removes it, and
 * OnViewCompleteAct scans the list. Update runs the magnet check and flight, then either a helical
 * drag or the gravity bounce started by SetBounce. While launched upward or dragged, the item is
 * not obtainable.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class DDItem : DDObject
{
	public	AudioClip	m_ItemGetSnd = null ;
	
	/// <summary>
	/// Shared by every DDItem subclass; holds the items placed with m_bUseGlobalItemList set.
	/// </summary>
	static	List<DDItem>	st_ActiveItemList = new List<DDItem>();
	public	static	List<DDItem>	activeItemList
	{
		get
		{
			return st_ActiveItemList ;
		}
	}

	
	public	bool	m_bUseGlobalItemList	= true ;
		
	/// <summary>
	/// Prevents a second pickup. _ProcessGetItem sets it before _OnGetItem runs, and PlaceObj
	/// clears it.
	/// </summary>
	protected	
	bool	m_bUsed	= false;
	
	bool	_bMagnetEffect = false ;
	/// <summary>
	/// Setting true starts a magnet flight from the current position. The flight lasts 0.2 s per
	/// unit of distance to the party, capped at 0.75 s: 2 units gives 0.4 s and 5 units gives 0.75
	/// s. Setting false only clears the flag.
	/// </summary>
	protected	bool	m_bMagnetEffect
	{
		get
		{
			return _bMagnetEffect ;			
		}
		set
		{
			_bMagnetEffect = value ;
			if( _bMagnetEffect == true )
			{
				Vector3	vDistance = DDPartySystem.system.transform.position - transform.position  ;
				float	fDistance = vDistance.magnitude ;
				
				m_fMagnetMaxTime = fDistance * 0.2f ;
				if( m_fMagnetMaxTime > 0.75f )
				{
					m_fMagnetMaxTime = 0.75f ;					
				}
				m_fMagnetTime = 0 ;
				
				m_vStartMagnetPos = transform.position ;
			}
		}
	}	
		
	/// <summary>
	/// The public setter ignores every value while m_bMagnetAvailable is false, which SetBounce
	/// causes until the item starts to fall.
	/// </summary>
	public	bool	bMagnetEffect
	{
		get
		{
			return m_bMagnetEffect ;
		}
		set
		{
			if(m_bMagnetAvailable == false)
			{
				return ;
			}
			
			m_bMagnetEffect = value ;					
		}
	}
	
	public	bool	m_bBounce	= false ;
	
	float	m_fMagnetMaxTime	= 1.0f ;
	float	m_fMagnetTime		= 0 ;
	
	protected	bool	m_bIsGround = false ;
	
	public		bool	m_bGet_Deactive	= true ;
	
	/// <summary>
	/// Current bounce velocity in units per second; t_vMoveAmount is this frame's step.
	/// </summary>
	Vector3	m_vForce = Vector3.zero ;
	Vector3	t_vMoveAmount = Vector3.zero ;
	
	int		m_iBounceCount = 0 ;
	int		m_iMaxBounce = 2 ;
	
	/// <summary>
	/// When set, a bouncing item switches to magnet flight as soon as it begins to fall.
	/// </summary>
	bool	m_bFallToMagnet	= false ;
	Vector3 t_vMaxPos = Vector3.zero ;
	
	public	bool	m_bMagnetAvailable = true ;
	public	bool 	m_bMagnetAvailableItem = true ;
	
	
	/// <summary>
	/// Gravity in units per second squared. Each SetBounce call replaces the ground height.
	/// </summary>
	float	m_fGravityForce = 20.0f ;
	float	m_fGroundHeight = 1.35f ;
	
	Vector3	m_vStartMagnetPos = Vector3.zero ;
	
	/// <summary>
	/// Launch velocity saved by SetBounce and restored by _ReBounce.
	/// </summary>
	Vector3 m_vStartForce = Vector3.zero ;

	/// <summary>
	/// False while an item rises after launch or is being dragged; pickup and magnet checks refuse
	/// the item then.
	/// </summary>
	bool	m_bObtainable = true ;
	
	/// <summary>
	/// X corridor for forward and boss bounces: the item reflects off m_fXCenter ±
	/// m_fSideMaxDistance.
	/// </summary>
	float	m_fXCenter 			= 0.0f ;
	float	m_fSideMaxDistance	= 0.0f ;
	
	public	bool	m_bBossScale	= true ;
	
	
	
	public	void	OnTriggerEnter(Collider refColl)
	{	
		
		if( m_bUsed == true )
			return ;
		
	 	if( refColl.CompareTag("PC_ITEMTRIGGER") )
	 	{
	 		_ProcessGetItem() ;
	 	}
	 	else if(refColl.CompareTag("BARICATE") )
	 	{
	 		// The Baricate component may sit on the collider itself or be reached through a
	 		// Baricate_Trigger. An unbroken barricade relaunches the item with its launch velocity
	 		// and resets its bounce count.
	 		Baricate refBaricate = refColl.gameObject.GetComponent<Baricate>() ;
			
			if( null == refBaricate )
			{
				refBaricate = refColl.gameObject.GetComponent<Baricate_Trigger>().m_Baricate ;				
			}
			
	 		if( refBaricate.m_bBaricateBreak == false )
	 		{
	 			_ReBounce() ;
	 		}
	 	}
	}
	

	void _ReBounce()
	{
		
		m_vForce = m_vStartForce ;
		m_iBounceCount = 0 ;
	}
	
	/// <summary>
	/// Acts only while bouncing. Touching PC_TRIGGER collects the item; any other collision stops
	/// it and marks it grounded, which ends _UpdateBounce.
	/// </summary>
	void OnCollisionEnter(Collision collision)
	{
		if( m_bBounce == false )
			return ;
		
		if( collision.gameObject.CompareTag("PC_TRIGGER") )
		{
			_ProcessGetItem() ;
		}
		else
		{
	 		m_vForce = Vector3.zero ;
	 		m_bIsGround = true ;
		} 
	}
	
	
	void	_ProcessGetItem()
	{
		if( m_bObtainable == false )
			return ;
	
		if( m_bUsed == true )
			return ;
		
		SoundListener.Play2D(m_ItemGetSnd) ;
		// Set before _OnGetItem so a trigger firing during the pickup is ignored. A subclass may
		// clear it again to stay hittable.
		m_bUsed = true ;
		_OnGetItem() ;
		
		if( m_bGet_Deactive == true )
	 		_OnDeactive() ;
	}
	
	protected	abstract void _OnGetItem() ;
	
	protected	override	void _OnDeactive()
	{
		base._OnDeactive() ;
		
		if( m_bUseGlobalItemList == true )
		{
			st_ActiveItemList.Remove(this) ;
		}
	}	
	
	
	
	/// <summary>
	/// The magnet check and flight run every frame. An active drag returns before bouncing. The
	/// bounce runs only for an item that is bouncing, airborne and not under magnet pull.
	/// </summary>
	protected override void Update ()
	{
		base.Update () ;	
		
		
		// Tutorial step 14 applies only on stage 2000 with a Raid_Ogre. It fires once the item is
		// below 0.7 of the viewport height and the PlayerPrefs key for that step is still unset
		// (-1). The task UI is then reset and reopened, pointing at Collect_Ore and the item's
		// position.
		if (MonoSingleton<DDGame>.instance.m_iStageID == 2000 && m_MonsterType == DDMONSTER_TYPE_.Raid_Ogre)
		{
			Vector3 vItemPosOnScreen = MainCamera.st_MainCam.WorldToViewportPoint (this.transform.position);
			int tutorialID = 14;
			int requestStep = PlayerPrefs.GetInt( "NewTaskStep_" + tutorialID, -1);
			if( vItemPosOnScreen.y < 0.7 && requestStep == -1) 
			{	
				// 강제 태스크 닫기
				UI.ResourceManager.MainUIState.PushArg( tutorialID );
				UI.ResourceManager.MainUIState.PushArg( -1 );
				UI.ResourceManager.MainUIState.PushArg( false );
				UI.ResourceManager.MainUIState.CallFunc( "NewTask_CloseNewTaskEffectNoLmt", 0);
				
				// 강제 태스크 열기 
				UI.ResourceManager.MainUIState.PushArg( tutorialID );
				UI.ResourceManager.MainUIState.PushArg( 0 );

				GameObject btn = MonoSingleton<NewDDGameManager>.instance.Collect_Ore;
				UI.ResourceManager.MainUIState.PushArg( btn, btn.name );

				UI.ResourceManager.MainUIState.PushArg( string.Empty );
				
				UICamera refUICam = UICamera.FindCameraForLayer(LayerMask.NameToLayer("UI")) ;
				Camera cam2D = refUICam.camera ;
				
				// The world position becomes screen pixels through the main camera, then a point
				// in the UI camera's world space. The x and y passed on are scaled by half the UI
				// screen size.
				Vector3	vScreenPos = MainCamera.st_MainCam.WorldToScreenPoint (this.transform.position) ;
				Vector3	vUIPos = cam2D.ScreenToWorldPoint(vScreenPos) ;

				UI.ResourceManager.MainUIState.PushArg(vUIPos.x * Game.UIManager.ScreenWidth / 2);
				UI.ResourceManager.MainUIState.PushArg(vUIPos.y * Game.UIManager.ScreenHeight / 2);
				UI.ResourceManager.MainUIState.PushArg(LayerMask.NameToLayer("UI"));

				UI.ResourceManager.MainUIState.CallFunc( "NewTask_SetNewTask2in1_CS14", 0);

				// 광석에 도달하면 멈추도록 상태 설정
				TimeController.GetController().isStop = true;
			}
		}
	
		if( m_bMagnetAvailableItem == true )
		{
			_CheckMagnetEffect() ;	
			UpdateMagnetEffectMove() ;
		}
		
		if( m_bDrag == true )
		{
			_UpdateDrag() ;
			return ;
		}

		if( m_bBounce == false )
		{
			return ;
		}
		
		if( m_bIsGround == true )
		{
			return ;
		}

		if( m_bMagnetEffect == true )
		{
			return ;
		}
		
		_UpdateBounce() ;
	}
	
	/// <summary>
	/// Applies gravity to m_vForce. On the frame the vertical velocity turns negative, the item
	/// becomes obtainable and magnetizable again. With m_bFallToMagnet set, it then switches to
	/// magnet flight instead of moving.
	/// </summary>
	void _UpdateBounce()
	{
		m_vForce.y -= m_fGravityForce * Time.deltaTime ;
		if( m_vForce.y < 0 )
		{
			m_bObtainable 		= true ;
			m_bMagnetAvailable 	= true ;
			
			if( m_bFallToMagnet == true )
			{
				m_bMagnetEffect = true ;
				return ;
			}
		}
		
		bool	bMaxRotate = false ;
		// In forward and boss views, the x velocity is reflected once the item passes the corridor
		// edge it is heading toward.
		if(m_DeactiveMode == VIEWMODE__.FOWARD_ || m_DeactiveMode == VIEWMODE__.BOSS_)
		{
			if( m_vForce.x > 0 )
			{
				if( transform.position.x > (m_fXCenter + m_fSideMaxDistance) )
				{
					m_vForce.x = -m_vForce.x ;
					bMaxRotate = true ;
				}
			}
			else
			{
				if( transform.position.x < (m_fXCenter - m_fSideMaxDistance) )
				{
					m_vForce.x = -m_vForce.x ;
					bMaxRotate = true ;
				}
			}
		}
		
		t_vMoveAmount = m_vForce * Time.deltaTime ;
		
		// A step that would drop below the ground height is not applied. Instead the velocity is
		// damped (×0.65, or ×0.85 in side view, which also allows two extra bounces), y is
		// reflected and the bounce is counted. For example, in forward view a fall at −10 leaves
		// upward at 6.5, and with m_iMaxBounce at 2 the second ground hit grounds the item.
		if( transform.position.y + t_vMoveAmount.y < m_fGroundHeight )
		{
			int iMaxBounce = m_iMaxBounce ;
			if( m_DeactiveMode == VIEWMODE__.SIDE_ )
			{
				iMaxBounce += 2 ;
				m_vForce *= 0.85f ;
			}
			else
			{
				m_vForce *= 0.65f ;
			}
			
			m_vForce.y = -m_vForce.y ;
			t_vMoveAmount.y = m_fGroundHeight - transform.position.y ;
			m_iBounceCount++ ;
			
			if( m_iBounceCount >= iMaxBounce )
			{
				m_bIsGround = true ;
			}
			return ;
		}
		
		transform.Translate(t_vMoveAmount, Space.World) ;
		
		
		// After a reflection, the position is snapped onto the corridor edge on the item's side.
		if( bMaxRotate == true )
		{		
			t_vMaxPos = transform.position ;
			if( t_vMaxPos.x > m_fXCenter )
			{
				t_vMaxPos.x = m_fXCenter + m_fSideMaxDistance ;
			}
			else
			{
				t_vMaxPos.x = m_fXCenter - m_fSideMaxDistance ;
			}
			transform.position = t_vMaxPos ;
		}
		
		
	}
	
	
	/// <summary>
	/// Magnet flight. The clock runs faster as the flight progresses, at rate 1 + 1.5 × progress,
	/// so at the halfway point it advances 1.75 times real time. Progress is eased by ^1.25 and
	/// lerped toward the party position raised by 0.2. That target is re-read every frame, so a
	/// moving party is followed. Once eased progress passes 1, ForceGetItem is called. A
	/// non-obtainable item cancels the flight.
	/// </summary>
	void	UpdateMagnetEffectMove()
	{
		if( m_bObtainable == false )
		{
			m_bMagnetEffect = false ;
			return ;
		}
		
		if( DDPartySystem.system == null )
			return ;
		
		
		if( m_bMagnetEffect == false )
			return ;
		
		float	fT = m_fMagnetTime / m_fMagnetMaxTime ;
		m_fMagnetTime += Time.deltaTime * ( 1.0f + ( fT * 1.5f ) ) ;
		
		fT = m_fMagnetTime / m_fMagnetMaxTime ;
		fT = Mathf.Pow(fT, 1.25f);
		
		Vector3 vTargetPos = DDPartySystem.system.transform.position ;
		vTargetPos.y += 0.2f ;
		transform.position = Vector3.Lerp(m_vStartMagnetPos, vTargetPos, fT) ;
		
		if( fT > 1.0f )
		{
			ForceGetItem() ;
		}
	}
	
	public	bool	obtainable
	{
		get
		{
			return m_bObtainable ;
		}
	}
	
	/// <summary>
	/// Resets every flag so the item starts grounded, not bouncing, obtainable and outside magnet
	/// flight. Boss view scales it by 1.5 when m_bBossScale is set.
	/// </summary>
	public override void PlaceObj (Transform refTransform, Vector3 vOffset, VIEWMODE__ DeactiveMode)
	{
		base.PlaceObj (refTransform, vOffset, DeactiveMode) ;

		m_bBounce 			= false;
		m_bIsGround 		= true ;
		m_bUsed				= false ;
		m_bMagnetEffect		= false ;
		m_bFallToMagnet		= false ;
		m_bMagnetAvailable	= true ;
		m_bObtainable		= true ;
		
		m_bDrag				= false; 

		if( m_bBossScale == true && m_DeactiveMode == VIEWMODE__.BOSS_ )
		{
			transform.localScale = Vector3.one * 1.5f ;
		}
		else
		{
			transform.localScale = Vector3.one ;
		}
		
		if( m_bUseGlobalItemList == true )
		{
			st_ActiveItemList.Add(this) ;
		}
	}
	
	/// <summary>
	/// Scales only the live z velocity. m_vStartForce keeps the unscaled launch, so a _ReBounce
	/// restores that value.
	/// </summary>
	public void SetBounce_ZForceUp(float fGroundHeight, float fUpPower, bool bFallToMagnet, float fZPower)
	{
		SetBounce(fGroundHeight, fUpPower, bFallToMagnet) ;
		
		m_vForce.z *= fZPower ;
	}
	
	float 	m_fDragSpeed = 0 ;
	bool	m_bDrag = false ;
	float	m_fDragResistance = 3.2f ;
	Vector3 m_vRotatePivot = Vector3.zero ;
	
	/// <summary>
	/// Starts a drag, 15% faster while the active character dashes; the item stays unobtainable
	/// until the drag ends. In helical view it is parented to the last helical piece, whose
	/// position becomes the orbit pivot.
	/// </summary>
	public	void	SetDrag_ForHelical(float fDrag)
	{
		m_bDrag = true ;
		m_fDragSpeed = fDrag ;
		if( DDPartySystem.system.activeCharacter.isActiveDash == true )
		{
			m_fDragSpeed *= 1.15f ;
		}
		
		m_bObtainable = false; 
		
		if( m_DeactiveMode == VIEWMODE__.HELICAL_ )
		{
			m_vRotatePivot = LevelSpawner.GetLevelSpawner().GetLastHelicalTransform().position ;
			transform.parent = LevelSpawner.GetLevelSpawner().GetLastHelicalTransform() ;
		}
	}
	
	/// <summary>
	/// Drag speed falls by 3.2 per second, so a drag of 1.6 lasts 0.5 s. Each frame the item rises
	/// by a share of LevelData.st_fDistanceY and orbits the pivot's vertical axis at −90° per
	/// second times the speed. It becomes obtainable again once the speed drops below zero.
	/// </summary>
	void	_UpdateDrag()
	{
		m_fDragSpeed -= Time.deltaTime * m_fDragResistance ;
		float fMoveAmount = LevelData.st_fDistanceY * 0.25f * Time.smoothDeltaTime * m_fDragSpeed ;
		transform.Translate(Vector3.up * fMoveAmount) ;
		
		m_vRotatePivot.y = transform.position.y ;
		transform.RotateAround(m_vRotatePivot, Vector3.up, -90.0f * Time.smoothDeltaTime * m_fDragSpeed) ;
		
		
		if( m_fDragSpeed < 0 )
		{
			m_bDrag = false ;
			m_bObtainable = true ;
		}
		
	}
	
	public void FallToMagnet()
	{
		m_bFallToMagnet = true ;
	}
	
	/// <summary>
	/// Launches the item. In forward and boss modes (the item's own mode), it gets a unit
	/// horizontal vector at a random yaw. Vertical speed is fUpPower × 10, and a backward z is
	/// mirrored and scaled by a random 0 to 1. Forward speed from the current view's run or move
	/// speed is then added. For example, fUpPower 1 gives y = 10, which gravity 20 turns negative
	/// after 0.5 s, when the item becomes obtainable.
	/// </summary>
	public	void SetBounce(float fGroundHeight, float fUpPower, bool bFallToMagnet)
	{ 
		m_bObtainable = false ;
		
		m_fGroundHeight	= fGroundHeight ;
		m_bIsGround = false ;
		m_bBounce = true ;

		Vector3 vForce = Vector3.zero ;
		float	fRnd = 0 ;
		
		switch(m_DeactiveMode)
		{
		case VIEWMODE__.FOWARD_ : 
		case VIEWMODE__.BOSS_ :
			vForce.x = 1.0f ;
			
			fRnd = Random.Range(0.0f, 360.0f) ;	
			
			vForce = Quaternion.Euler(0, fRnd, 0) * vForce ;
			break ;
		}		
		
		vForce.y = fUpPower * 10.0f ;
		
		if( vForce.z < 0.0f )
		{
			vForce.z = -vForce.z * Random.Range(0.0f, 1.0f) ;
		}
		
		
		// A dash launches harder (×1.75, or ×1.25 in side view) and sets the bounce limit. Without
		// a dash, m_iMaxBounce keeps its last value.
		float	fDashPowerWeight = 1.0f ;
		if( DDPartySystem.system.activeCharacter.isActiveDash == true )
		{
			fDashPowerWeight = 1.75f ;
			
			if( ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.SIDE_ )
			{
				fDashPowerWeight = 1.25f ;
				m_iMaxBounce = 1 ;
			}
			else
			{
				m_iMaxBounce = 2 ;
			}
		}
		
		switch( ViewModeManager.GetManager().GetCurrentViewMode() )
		{
		case VIEWMODE__.FOWARD_ :
			vForce.z += DDPartySystem.system.m_State_Foward.m_fRunSpeed * Random.Range(1.25f, 1.75f) * fDashPowerWeight ;
			break ;
		case VIEWMODE__.BOSS_ :
			vForce.z += DDPartySystem.system.m_State_Boss.m_fRunSpeed * Random.Range(1.25f, 1.75f) * fDashPowerWeight ;
			break ;
		
		case VIEWMODE__.SIDE_ :
			vForce.y *= Random.Range(0.8f, 1.2f) ;
			vForce.z += DDPartySystem.system.m_State_Side.m_fMoveSpeed * Random.Range(0.75f, 1) * fDashPowerWeight ;
			break ;
		}
		
		m_vForce = vForce ;	
		
		
		
		
		m_vStartForce = vForce ;	
		
		m_iBounceCount = 0 ;
		
		m_bFallToMagnet = bFallToMagnet ;
		
		m_bMagnetAvailable = false ;
		
		// The x corridor is refreshed only in forward and boss views.
		switch(ViewModeManager.GetManager().GetCurrentViewMode())
		{
		case VIEWMODE__.FOWARD_ :
			m_fXCenter 			= DDPartySystem.system.m_State_Foward.m_fXCenterPoint ;
			m_fSideMaxDistance	= DDPartySystem.system.m_fFowardSideMaxDistance ;
			break ;
		case VIEWMODE__.BOSS_ :
			m_fXCenter			= DDPartySystem.system.m_State_Boss.m_fXCenterPoint ;
			m_fSideMaxDistance	= DDPartySystem.system.m_fBossSideMaxDistance ;
			break ;
		}
		
	}
	
	/// <summary>
	/// Collects through the normal pickup path unless m_bForceGetItemAvailable is off.
	/// </summary>
	public void ForceGetItem()
	{
		if( m_bForceGetItemAvailable == false )
			return ;
		
		
		_ProcessGetItem() ;
	}
	
	public  bool m_bForceGetItemAvailable = true ;
	
	/// <summary>
	/// Coin overrides this to return true.
	/// </summary>
	protected virtual bool	m_bGoldItemType
	{
		get
		{
			return false ;
		}
	}

	/// <summary>
	/// Starts magnet flight when the distance between the item's collider centre and the
	/// character's item-trigger centre is under GetMagnetRange × 1.2 × 0.01. Forward view
	/// multiplies that by a further 0.85. For example, a range of 250 gives 3.0 units, or 2.55 in
	/// forward view.
	/// </summary>
	void	_CheckMagnetEffect()
	{
		if( m_bObtainable == false )
		{
			return ;
		}
		
		if( m_bMagnetAvailable == false )
		{
			return ;
		}
	
		if( m_bMagnetEffect == true )
			return ;
		
	
		
		if( DDPartySystem.system == null )
			return ;
		
		
		Vector3 vItemBounds = collider.bounds.center ;
		
		Vector3 vMagnetPos = DDPartySystem.system.activeCharacter.m_ItemTrigger.bounds.center ;
		
		
		Vector3	vDistance = vMagnetPos - vItemBounds ;
		
		float	fMagnetDistance = vDistance.magnitude ;
		float 	fMagnetRange = DDPartySystem.system.activeCharacter.GetMagnetRange() ;
		
		fMagnetRange = fMagnetRange * 1.2f * 0.01f ;
		
		if( m_DeactiveMode == VIEWMODE__.FOWARD_ )
		{
			fMagnetRange *= 0.85f ;
		}
		
		if( fMagnetDistance < fMagnetRange )
		{
			m_bMagnetEffect = true ;
			m_fMagnetTime = 0 ;
		}
		
	}
	
	/// <summary>
	/// Forces the pull even on an item still rising after launch, by marking it obtainable and
	/// magnetizable first.
	/// </summary>
	public void ForceMagnetEff()
	{
		if( m_bMagnetEffect == true )
			return ;
		
		m_bObtainable		= true ;
		m_bMagnetAvailable 	= true ;
		
		m_bMagnetEffect = true ;
		m_fMagnetTime = 0 ;
	}
	
	
	/// <summary>
	/// Pulls every listed, obtainable item within fMagnetRange of point that lies at least
	/// fMinDistance ahead in z. Squared lengths avoid a square root: a range of 4 compares against
	/// 16. In helical view the reference z is the active character's and the gap is 0.1. Helical
	/// items must also sit 0.3 to 5.5 above the chase node and not left of it in x.
	/// </summary>
	public static void	OnViewCompleteAct(float fMagnetRange, Transform point, float fMinDistance)
	{
		List<DDItem>	refItemList = st_ActiveItemList ;
		float fMagnetRangeSqr = fMagnetRange * fMagnetRange ;
		Vector3 vPosition = point.position ;
		
		VIEWMODE__ viewMode = ViewModeManager.GetManager().GetCurrentViewMode() ;
		if( viewMode == VIEWMODE__.HELICAL_ )
		{
			vPosition.z = DDPartySystem.system.activeCharacter.transform.position.z ;

			fMinDistance = 0.1f ;
		}
		
		Vector3	vBoundPos = ChaseXZNode.GetChaseNode().transform.position ;
		
		for(int i=0; i<refItemList.Count; i++)
		{
			Vector3 vItemPosition = refItemList[i].transform.position ;
			
			
			if( refItemList[i].obtainable == false )
				continue ;
			if( vItemPosition.z < vPosition.z + fMinDistance )
				continue ;
			
			if( viewMode == VIEWMODE__.HELICAL_ )
			{
				float fMaxHeight = vBoundPos.y + 5.5f ;
				float fMinHeight = vBoundPos.y + 0.3f ;
				
				
				if( fMaxHeight < vItemPosition.y || fMinHeight > vItemPosition.y || vBoundPos.x  > vItemPosition.x )
				{
					continue ;
				}
			}
			
			
			Vector3	vDistance = vItemPosition - vPosition ;
			float fDistance = vDistance.sqrMagnitude ;
			
			if( fMagnetRangeSqr > fDistance )
			{
				refItemList[i].ForceMagnetEff() ;
			}
		}
	}
		
}
