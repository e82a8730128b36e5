/*
 * Runs the party's side-view state. Each State tick updates the forward speed multiplier, reads
 * jump input, then integrates vertical speed and forward motion through the CharacterController. A
 * jump sets a positive Y speed, gravity subtracts from it every frame, and landing snaps the
 * character to m_fGroundHeight. Fall sets m_bFall, which makes State do nothing until
 * ResetPosition or BeginState clears it. Subclasses retune the virtual force and speed properties
 * and hook OnBeginState.
 */
using UnityEngine;
public class StatePC_Side : IState<DDPartySystem, VIEWMODE__>
{
    public int m_iJumpCount;
    float _fGroundHeight;
    bool _bFall;
    bool m_bRangeAttack;
    public override VIEWMODE__ StateID { get { return VIEWMODE__.SIDE_; } }
    protected GameObject m_SideAttackCollider { get { return m_Entity.m_SideAttackCollider; } }
    AudioClip m_LandingSnd { get { return m_Entity.activeCharacter.m_LandingSnd; } }
    float _fSideJumpForce = 15.0f;
    float _fSideBounceForce = 8.0f;
    float _fSideGravityForce = 50.0f;
    float _fSideMoveSpeed = 5.0f;
    public virtual float m_fJumpForce { get { return _fSideJumpForce; } set { _fSideJumpForce = value; } }
    public virtual float m_fBounceForce { get { return _fSideBounceForce; } set { _fSideBounceForce = value; } }
    public virtual float m_fGravityForce { get { return _fSideGravityForce; } set { _fSideGravityForce = value; } }
    public virtual float m_fMoveSpeed { get { return _fSideMoveSpeed; } set { _fSideMoveSpeed = value; } }
    bool m_bIsGround = true;
    protected bool m_bIsForwardRun = true;
    public float m_fGroundHeight
    {
        get { return _fGroundHeight; }
        set { _fGroundHeight = value; }
    }
    public bool m_bFall
    {
        get { return _bFall; }
        set { _bFall = value; }
    }
    Vector3 t_vMoveAmount = Vector3.zero;
    float m_fMaxSpeed = 2.0f;									// 캐릭터의 최대 가속 속도
   [HideInInspector]	public float m_fSpeedScale = 1.0f;						// 배속 처리를 위한 변수 (간격 = 이동속도)
    float m_fMinSpeed = 0.5f;
    float m_fSpeedUpTime = 1.0f;
    float m_fYSpeed;

    public float ySpeed
    {
        get { return m_fYSpeed; }
    }
    bool m_bJumpKeyHold = false;
    public void SetJumpKeyHold(bool bJumpKey)
    {
        m_bJumpKeyHold = bJumpKey;
    }
    public bool IsGround()
    {
        return m_bIsGround;
    }
    /// <summary>
    /// 0 is normal, 1 is slowed and recovering, 2 is boosted and 3 is easing back from a boost;
    /// _UpdateSpeedScale dispatches on it.
    /// </summary>
    int m_iSpeedScaleState;

    float m_fDTime;
    float m_fSlowTime;
    bool isDeadSpeed;

    /// <summary>
    /// Clears vertical speed, fall and speed-scale state on every entry. OnBeginState runs after
    /// the ground flag is set, so a subclass can replace the ground height and forward flag.
    /// </summary>
    public override void BeginState()
    {
        m_fYSpeed = 0.0f;
        m_bIsGround = true;
        if (!m_Entity.activeCharacter.m_bActiveWhirlWind)
            m_Entity.animation.CrossFade("Foward_Run", 0.15f);
        m_bJumpKeyHold = false;
        OnBeginState();
        m_Entity.transform.rotation = Quaternion.identity;
        m_Entity.tagEnable = true;
        m_bRangeAttack = false;
        m_SideAttackCollider.SetActive(true);
        m_bFall = false;
        m_fSpeedScale = 1.0f;
        m_iSpeedScaleState = 0;
    }
    public void ResetSide()
    {
		LevelSpawner.GetLevelSpawner().PlayHelicalObjectRotate();
        ResetPosition();
    }
    public void ResetPosition()
    {
        m_bFall = false;
        // Ground is left false with zero speed. On the next ticks gravity pulls the character
        // fractionally below ground, so the landing branch in _AddYForce runs and restores the run
        // animation.
        m_bIsGround = false;
        m_fYSpeed = 0;
        Vector3 v = m_Entity.transform.position;
        v.y = m_fGroundHeight;
        m_Entity.transform.position = v;
    }
    protected virtual void OnBeginState()
    {
    }
    public void Fall()
    {
        // Ignored during any ultimate, when already falling, or while the helical state's jump key
        // is held. That last flag is read from the helical instance even when this is the plain
        // side state.
        if (MonoSingleton<DDGameManager>.instance.m_bUltimate)
            return;
        if (m_Entity.activeCharacter.bUltimate)
            return;
        if (m_Entity.activeCharacter.forceUltimate)
            return;
        if (m_bFall)
            return;
        if (DDPartySystem.system.m_State_Helical.m_bJumpKeyHold)
            return;
		LevelSpawner.GetLevelSpawner().StopHelicalObjectRotate();

        if (m_Entity.activeCharacter.isDead == false && !m_Entity.activeCharacter.m_bActiveWhirlWind)
            m_Entity.animation.CrossFade("Side_Drop", 0.1f);

        m_bFall = true;
        // Marks the active character dead with true and raises DROP_; from here State skips all
        // movement.
        DDPartySystem.system.activeCharacter.Dead(true);
        DDPartySystem.LaunchEvent(ABILITY_EVENT_.DROP_);
    }
    protected override void OnRegisterEntity()
    {
        base.OnRegisterEntity();

    }
    public void Bounce()
    {
        if (m_bIsGround)
            return;
        // Only a descending or apex character is pushed up; one still rising keeps its faster
        // speed.
        if (m_fYSpeed <= 0.0f)
            m_fYSpeed = m_fBounceForce;
    }
    protected virtual void _OnDoubleJumpEvent()
    {
        DDPartySystem.LaunchEvent(ABILITY_EVENT_.DOUBLEJUMP_);
    }
    public void TryJump()
    {
        _CheckJump(true);
    }
    void _CheckJump(bool bForceButtonDown)
    {


        // The mouse is read before the forced flag overrides it, so a real click still reports
        // OnTouchAct. TryJump passes true, which bypasses the auto-play and m_bInput checks but
        // not the death, key-hold or bSideYMoveAvailable checks.
        bool bButtonDown = Input.GetMouseButtonDown(0);
        if (bButtonDown)
            MonoSingleton<DDGameManager>.instance.OnTouchAct();
        if (bForceButtonDown)
            bButtonDown = true;
        if (AutoPartyController.st_bActiveAuto && !bForceButtonDown)
            return;
        // 사망하면 점프를 할 필요가 없다
        if (m_Entity.activeCharacter.isDead)
            return;
        if (m_bJumpKeyHold)
			return;
        if (!DDPartySystem.system.bSideYMoveAvailable)
			return;
        if (MonoSingleton<DDGameManager>.instance.m_bInput == false && !bForceButtonDown)
			return;
        // Incremented on every call that reaches here, including per-frame calls with no press.
        m_iJumpCount++;
        // 공중에 있는 상황에서 터치, 더블 점프 기능 처리
        if (!m_bIsGround)
        {
            // At most one double jump per airtime, because m_bRangeAttack is cleared only on
            // landing. It also needs the character to be at apex or falling and no more than 3
            // units above ground.
            if (bButtonDown && !m_bRangeAttack && m_fYSpeed <= 0)
            {
                if ((m_Entity.transform.position.y - m_fGroundHeight) <= 3.0f)
                {
                    _OnDoubleJumpEvent();
                    SoundListener.Play2D(m_Entity.activeCharacter.m_JumpSnd);
                    Bounce();
                    // Example: side bounce force 8 with doubleJumpHeight 0.5 gives 8 × 1.5 = 12.
                    // In the helical state, 6 × (1.5 + 0.4) = 11.4; the extra 0.4 is skipped when
                    // doubleJumpHeight is 0.
                    float base_value = m_Entity.activeCharacter.m_CharacterInfo.doubleJumpHeight + 1.0f;
                    float extra = base_value;

                    // 사이드스크롤 중 헬리컬모드에서 더블점프 시 높이가 부족해, 파라상 계수를 추가
                    if (m_Entity.GetFSM().currentStateFlag == VIEWMODE__.HELICAL_ && base_value != 1.0f)
                    {
                        extra += 0.4f;
                    }
                    m_fYSpeed *= extra;
                    m_bRangeAttack = true;
                }
            }
            return;
        }

        // 지상
        if (bButtonDown)
        {
            // 점프와 더블 점프의 처리 방식이 다르다
            OnJump(m_fJumpForce);
            // A ground jump also raises the generic DOUBLEJUMP_ event, not the helical override.
            DDPartySystem.LaunchEvent(ABILITY_EVENT_.DOUBLEJUMP_);
        }
    }

    public void StopJumpState()
    {
        m_bIsGround = false;
        m_fYSpeed = 0f;
    }

    public void OnJump(float fJumpForce)
    {
		m_bIsGround = false;
        m_fYSpeed = fJumpForce;
		SoundListener.Play2D(m_Entity.activeCharacter.m_JumpSnd);

        // Despite the name, this is the time to apex, v/g. With force 15 and gravity 50 that is
        // 0.3 s, so the clip plays at length/0.3 and ends at the top of the jump.
        float frameRate = (m_fYSpeed / m_fGravityForce);
        float playSpeed = m_Entity.animation["Side_Jump"].length / frameRate;
        m_Entity.animation["Side_Jump"].speed = Mathf.Abs(playSpeed);
        m_Entity.animation.CrossFade("Side_Jump", 0.2f);

    }
    void _AddYForce()
    {

        // Movement and gravity both use smoothDeltaTime, so the jump arc follows the smoothed
        // frame time.
        float fYMove = m_fYSpeed * Time.smoothDeltaTime;
        float fForwardMove = m_bIsForwardRun ? m_fMoveSpeed * Time.smoothDeltaTime : 0;
        fForwardMove *= m_fSpeedScale;
        if (m_bIsGround)
            fYMove = 0.0f;
        t_vMoveAmount.y = fYMove;
        t_vMoveAmount.z = fForwardMove;
        // 지면과 접했을때의 처리
        if (m_Entity.transform.position.y + t_vMoveAmount.y < m_fGroundHeight)
        {
			m_bRangeAttack = false;
            m_bIsGround = true;
            m_fYSpeed = 0;

            // Foward_Run is restored only when none of the listed celebration, back or run clips
            // is playing, so those finish first.
            if (m_Entity.activeCharacter.isDead == false && !m_Entity.activeCharacter.m_bActiveWhirlWind && !m_Entity.animation.IsPlaying("com_capturesuccess") && !m_Entity.animation.IsPlaying("Foward_Run")
                && !m_Entity.animation.IsPlaying("com_bigsuccess") && !m_Entity.animation.IsPlaying("BackReverse") && !m_Entity.animation.IsPlaying("Back"))
                m_Entity.animation.Play("Foward_Run");
            t_vMoveAmount.y = m_fGroundHeight - m_Entity.transform.position.y;

            // The landing sound and LANDING_ event fire only when this state drives animation or
            // the fall clip is playing.
            if (m_Entity.bIsStateControlAnimation || m_Entity.animation.IsPlaying("Side_Fall"))
            {
                SoundListener.Play2D(m_LandingSnd);
                DDPartySystem.LaunchEvent(ABILITY_EVENT_.LANDING_);
            }
        }

        // Fall과 Death는 차이가 있다
        if (m_Entity.activeCharacter.isDead)
            t_vMoveAmount.z = 0.0f;

        m_Entity.characterController.Move(t_vMoveAmount);


        // 점프 후 최고 정점에서 비주얼을 설정하는 코드
        bool bCheckAnimationFrame = m_fYSpeed >= 0.0f && (m_fYSpeed - m_fGravityForce * Time.smoothDeltaTime) <= 0.0f;

        if (m_fYSpeed == 0.0f)
            bCheckAnimationFrame = false;

        if (bCheckAnimationFrame && m_Entity.bIsStateControlAnimation && !m_Entity.activeCharacter.m_bActiveWhirlWind)
        {
            // h=1/2(g)t²(높이, t 시간)
            float y = (m_Entity.transform.position.y - m_fGroundHeight);
            // t로 정리
            // sqrt(2h/g)
            float frameRate = Mathf.Sqrt(Mathf.Abs(2.0f * y / m_fGravityForce));
            float playSpeed = m_Entity.animation["Side_Fall"].length / frameRate;

            // 계산된 재생 속도를 적용하고, 낙하 애니메이션을 덧붙인다(큐잉한다), (최대한 자연스러운 애니메이션 이행을 위해 Fall은 시간을 계산해 재생시키도록 한다.)
            m_Entity.animation["Side_Fall"].speed = Mathf.Abs(playSpeed);
            m_Entity.animation.CrossFadeQueued("Side_Fall", 0.1f);
        }
        // Gravity keeps accumulating while grounded, but the grounded branch zeroes the vertical
        // move, and OnJump or StopJumpState overwrite the speed.
        m_fYSpeed -= m_fGravityForce * Time.smoothDeltaTime;
    }




    public bool IsSpeedUp
    {
        get
        {
            // True for both the full boost and the ease-back phase.
            if (m_iSpeedScaleState == 2 || m_iSpeedScaleState == 3)
                return true;
            return false;
        }
    }

    public void SpeedUp(float fSpeedUpTime, bool isDeathSpeed = false)
    {
        m_fSpeedUpTime = fSpeedUpTime;
        // The boost takes effect at once at m_fMaxSpeed, which is 2, and the timer restarts.
        m_fSpeedScale = m_fMaxSpeed;
        m_fDTime = 0.0f;
        m_iSpeedScaleState = 2;
        isDeadSpeed = isDeathSpeed;
    }

    public void SpeedDown(float fSlowTime, float fSlowSpeed)
    {
        //Speed Slow End -> Speed Normal
        m_fSlowTime = fSlowTime;
        m_fMinSpeed = fSlowSpeed;
        // The scale drops to fSlowSpeed at once; StateSlow then raises it linearly back to 1.
        m_fSpeedScale = m_fMinSpeed;
        m_iSpeedScaleState = 1;
    }
    public void ResetSpeed()
    {
        m_iSpeedScaleState = 0;
        m_fSpeedScale = 1;

    }
    void StateSlow()
    {
        // Example: slow speed 0.5 over 2 s adds 0.25 per second, reaching 1 after 2 s, when
        // StatePC_Foward.SpeedEnd is called.
        m_fSpeedScale += Time.deltaTime * ((1 - m_fMinSpeed) / m_fSlowTime);
        if (m_fSpeedScale > 1)
        {
            StatePC_Foward.SpeedEnd();
            m_fSpeedScale = 1.0f;
            m_iSpeedScaleState = 0;
        }
    }


    void StateNormal()
    {

    }

    void StateFast()
    {

        m_fSpeedScale = m_fMaxSpeed;
        // m_fDTime is reset when the boost runs out and when a new boost starts, so a boost cut
        // short by ResetSpeed or SpeedDown leaves no time counted toward the next one.
        m_fDTime += Time.deltaTime;
        if (m_fDTime > m_fSpeedUpTime)
        {
            m_fDTime = 0.0f;
            m_iSpeedScaleState = 3;
        }
    }

    void StateDecrease()
    {
        // Drops by (max - 1) per second, so easing from max back to 1 always takes about one
        // second.
        m_fSpeedScale -= Time.deltaTime * (m_fMaxSpeed - 1.0f);
        if (m_fSpeedScale < 1.0f)
        {
            StatePC_Foward.SpeedEnd();
            m_iSpeedScaleState = 0;
            m_fSpeedScale = 1.0f;

        }
    }

    void _UpdateSpeedScale()
    {

        switch (m_iSpeedScaleState)
        {
            case 0:
                StateNormal();
                break;
            case 1:
                StateSlow();
                break;
            case 2:
                StateFast();
                break;
            case 3:
                StateDecrease();
                break;
        }
        // While dead, the scale is forced to 0 every frame. Afterwards StateSlow ramps it back
        // using the last SpeedDown values.
        if (m_Entity.activeCharacter.isDead)
        {
            m_iSpeedScaleState = 1;
            m_fSpeedScale = 0.0f;
        }
    }



    public override void State()
    {
        // Order matters: the speed scale is updated before jump input, and both before movement,
        // so movement uses this frame's values.
        if (m_bFall)
            return;
        _UpdateSpeedScale();
        _CheckJump(false);
        _AddYForce();
    }

    public override void EndState()
    {
        // Disables the side attack collider that BeginState enabled.
        m_SideAttackCollider.SetActive(false);
    }
}
