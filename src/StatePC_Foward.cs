/*
 * Drives the forward-running player state. LateState turns mouse or touch drags into a lane target
 * in screen space and into jumps. State turns that target into side movement, adds forward motion,
 * a bounce and jump gravity, and moves the entity's CharacterController. The two halves share
 * vScreenPos (the target screen position), vPos (the character's current screen position),
 * m_fYSpeed and m_bIsGround. Before moving, State updates a speed-scale state machine whose
 * m_fSpeedScale multiplies Z motion, and it refreshes the side limit through the overridable
 * _CalculateSideMaxDistance.
 */
using UnityEngine;
using System;

public class StatePC_Foward : IState<DDPartySystem, VIEWMODE__> {
    float _fXCenterPoint;

    public enum FOWARD_PC_ANI__
    {
        RUN_CENTER = 0,
        RUN_LEFT = 1,
        RUN_RIGHT = 2,
        RUN_JUMP = 3,
        ANI_MAX_,
    };

    public enum MOVE_AXIS__
    {
        Y_AXIS_ = 0,
        Z_AXIS_,
    };

    public enum MOVE_DIR__
    {
        POSITIVE = 0,       // +,
        NEGATIVE,           // -,
    };

    float _fFowardRunSpeed = 8.0f;
    float m_fFowardSideMoveSpeed = 4.0f;
    float m_fGravityForce = 50.0f;
    /// <summary>
    /// The character's x is kept within m_fXCenterPoint plus or minus this value; it is refreshed
    /// on every State.
    /// </summary>
    protected float m_fSideMaxDistance;                // 좌우 무브가능한 최대 거리
    private float m_fOriginalRunSpeed;
    private bool m_bOriginValueSaved = false;
    protected string[] m_strFowardAni_Arr = new string[4];
    private bool m_bSideMoveEnable = true;

    // 터치스크린 마우스 컨트롤 추가부분
    private Vector3 vPos = Vector3.zero;        // 월드좌표 -> 스크린 좌표 전환
    private Vector3 vScreenPos = Vector3.zero;     // 마우스 스크린 좌표

    /// <summary>
    /// Screen position where the current drag began; swipe distances and the angle are measured
    /// from here.
    /// </summary>
    Vector2 currentPos;

    /// <summary>
    /// Current lane as a screen x of Screen.width/4, /2 or *4/5, compared by exact integer
    /// equality; it is initialised from the screen width at construction.
    /// </summary>
    int currentPositionX = Screen.width/2;
    int currentPositionY;
    float vScreenPosX;
    /// <summary>
    /// Being static, this one drag flag is shared by every instance. It is set on press and cleared
    /// on release or once a sideways or upward swipe is handled, so each press yields at most one
    /// lane change.
    /// </summary>
    public static bool activeInput = false;


    private Vector3 t_vMoveAmount = Vector3.zero;
    //-------------------------------------------------------------------------

    public StatePC_Foward()
    {
        _InitAnimationName();
    }
    public override VIEWMODE__ StateID { get { return VIEWMODE__.FOWARD_; } }

    public virtual float m_fRunSpeed { get { return _fFowardRunSpeed; } set { _fFowardRunSpeed = value; } }
    // 캐릭터 무빙중 가운데 시작점의 X 포인트 월드 좌표
    public float m_fXCenterPoint { get { return _fXCenterPoint; } set { _fXCenterPoint = value; } }
    public virtual float m_fSideMoveSpeed { get { return m_fFowardSideMoveSpeed; } set { m_fFowardSideMoveSpeed = value; } }
    protected virtual MOVE_AXIS__ m_MoveAxis { get { return MOVE_AXIS__.Z_AXIS_; } }
    protected virtual MOVE_DIR__ m_MoveDir { get { return MOVE_DIR__.POSITIVE; } }
    public float sideMaxDistance { get { return m_fSideMaxDistance; } } 
    public bool isSidePosition { get { return !m_bSideMoveEnable; } } 

    protected virtual void _InitAnimationName()
    {
        m_strFowardAni_Arr[(int)FOWARD_PC_ANI__.RUN_CENTER] = "Foward_Run";
        m_strFowardAni_Arr[(int)FOWARD_PC_ANI__.RUN_LEFT] = "Foward_Run";
        m_strFowardAni_Arr[(int)FOWARD_PC_ANI__.RUN_RIGHT] = "Foward_Run";
        m_strFowardAni_Arr[(int)FOWARD_PC_ANI__.RUN_JUMP] = "Side_Jump";
    }

    protected string GetAnimationName(FOWARD_PC_ANI__ AniFlag)
    {
        return m_strFowardAni_Arr[(int)AniFlag];
    }

    /// <summary>
    /// Reads bIsSideDirRight before _TurnCharacter flips it, so true plays RUN_LEFT. It cross-fades
    /// over 0.2 s only when the entity lets the state drive animation and no whirlwind is active.
    /// </summary>
    private void _PlaySideDirAnimation()
    {
        string AniName;
        if (m_Entity.bIsSideDirRight)
        {
            AniName = GetAnimationName(FOWARD_PC_ANI__.RUN_LEFT);
        }
        else
        {
            AniName = GetAnimationName(FOWARD_PC_ANI__.RUN_RIGHT);
        }

        if (m_Entity.bIsStateControlAnimation && m_Entity.activeCharacter.m_bActiveWhirlWind == false)
        {
            m_Entity.animation.CrossFade(AniName, 0.2f);
        }
    }

    protected override void OnRegisterEntity()
    {
        base.OnRegisterEntity();
    }

    //-----------------------------------------------------------------------------------------

    protected virtual void _OnButtonEvent()
    {
        DDPartySystem.LaunchEvent(ABILITY_EVENT_.CHANGE_DIRECTION_);
    }

    /// <summary>
    /// Plays the side clip, launches CHANGE_DIRECTION_, then toggles bIsSideDirRight, in that
    /// order. A caller that wants a final facing sets the flag to its opposite first, as
    /// _MoveHorizontal does.
    /// </summary>
    private void _TurnCharacter()
    {
        bool bChange = true;

        if (bChange)
        {
            _PlaySideDirAnimation();
            _OnButtonEvent();
            m_Entity.bIsSideDirRight ^= true;
        }

        m_bSideMoveEnable = true;
    }

    //-----------------------------------------------------------------------------------------
    bool m_bJumpKeyHold = false;
    public void TryTern()
    {
        if (m_Entity.activeCharacter.isDead == true)
            return;

        _TurnCharacter();
    }

    /// <summary>
    /// Reads input after movement: a press records the drag origin, and once the drag moves more
    /// than 20 px it is classified. Horizontal tests come first, so a drag over 20 px sideways is
    /// never read as a jump, even when the ±45 angle test rejects it.
    /// </summary>
    private void _MoveLateUpdate()
    {
        if (m_Entity.activeCharacter.isDead == true)
            return;
        if (MonoSingleton<DDGameManager>.instance.m_bInput && !m_Entity.activeCharacter.isDead && !AutoPartyController.st_bActiveAuto)
        {
            if (UICamera.IsRayCast == false)
            {
                //터치및 마우스 이동 클릭다운
                if (Input.GetMouseButtonDown(0))
                {
                    currentPos = Input.mousePosition;
                    activeInput = true;
                }

                //터치 및 마우스클릭이동
                if (Input.GetMouseButton(0) && activeInput)
                {
                    float angle = CalculateAngle.GetAngle(currentPos, Input.mousePosition);
                    if (Input.mousePosition.x - currentPos.x > 20)
                    {
                        // A right swipe steps the lane from quarter to half to four-fifths. With
                        // Screen.width 1000, the quarter lane sets target x 520, and
                        // _MoveHorizontal stops once the character is within 20 px, near 500.
                        if (angle < 45f && angle > -45f)
                        {
                            if (currentPositionX == Screen.width / 4)
                            {
                                vScreenPos = new Vector3(Screen.width / 2+20, 0, 0);
                                currentPositionX = Screen.width / 2;
                            }
                            else if (currentPositionX == Screen.width / 2)
                            {
                                vScreenPos = new Vector3(Screen.width * 4 / 5, 0, 0);
                                currentPositionX = Screen.width * 4 / 5;  
                            }
                            else if (currentPositionX == Screen.width * 4 / 5)
                            {
                                // At the rightmost lane the target is set to the same lane again,
                                // so the swipe only turns the character.
                                vScreenPos = new Vector3(Screen.width * 4 / 5, 0, 0);
                                currentPositionX = Screen.width * 4 / 5;
                            }
                            else
                            {
                                currentPositionX = Screen.width /2;
                            }
                            activeInput = false;
                            _TurnCharacter();
                        }
                    }
                    else if (Input.mousePosition.x - currentPos.x < -20)
                    {
                        if (angle < 45f && angle > -45f)
                        {
                            // Mirrors the right swipe: from the quarter or middle lane the target
                            // is width/5, and from four-fifths it is width/2 − 20, so the stop
                            // lands near the middle.
                            if (currentPositionX == Screen.width / 4)
                            {
                                vScreenPos = new Vector3(Screen.width / 5, 0, 0);
                                currentPositionX = Screen.width / 4;
                            }
                            else if (currentPositionX == Screen.width / 2)
                            {
                                vScreenPos = new Vector3(Screen.width / 5, 0, 0);
                                currentPositionX = Screen.width / 4;
                            }
                            else if (currentPositionX == Screen.width * 4 / 5)
                            {
                                vScreenPos = new Vector3(Screen.width / 2-20, 0, 0);
                                currentPositionX = Screen.width / 2;
                            }
                            else
                            {
                                currentPositionX = Screen.width / 2;
                            }
                            activeInput = false;
                            _TurnCharacter();
                        }
                    }
                    else if (Input.mousePosition.y - currentPos.y > 20)
                    {
                        // A jump starts at 15 units/s only when grounded; the jump flag and input
                        // release happen either way.
                        if (m_bIsGround == true)
                        {
                            m_fYSpeed = 15;
                            m_bIsGround = false;
                        }
                        m_Entity.bIsSideDirJump = true;
                        activeInput = false;
                    }
                    else if (Input.mousePosition.y - currentPos.y < -20)
                    {
                        // A downward drag starts the same grounded jump but leaves activeInput
                        // set, so the rest of the drag is still classified.
                        if (m_bIsGround == true)
                        {
                            m_fYSpeed = 15;
                            m_bIsGround = false;
                        }
                    }
                }
                if (Input.GetMouseButtonUp(0))
                {
                    activeInput = false;
                }
            }

            // A target within 20 px of either screen edge skips the vPos refresh below for this
            // update.
            if (vScreenPos.x < 20)
                return;

            if (vScreenPos.x > Screen.width - 20)
                return;
        }

        // Both being zero means neither has been set, so the character's own screen position seeds
        // both and no side move follows.
        if (vScreenPos == Vector3.zero && vPos == Vector3.zero)
        {
            // 현재 캐릭터 위치 
            vScreenPos = vPos = MainCamera.st_MainCam.WorldToScreenPoint(m_Entity.transform.position);
        }
        else
        {
            vPos = MainCamera.st_MainCam.WorldToScreenPoint(m_Entity.transform.position);
        }
    }


    /// <summary>
    /// Steps toward the drag target at m_fSideMoveSpeed per second while the screen gap is over 20
    /// px. It clamps the step to the lane band, adds forward motion and applies everything in one
    /// CharacterController.Move.
    /// </summary>
    private void _MoveHorizontal()
    {
        if (m_Entity.activeCharacter.isDead == true)
            return;
        float fMoveAmount = 0;
        if (Mathf.Abs(vPos.x - vScreenPos.x) > 20.0f)
        {
            // 우측일 경우
            if (m_MoveAxis == MOVE_AXIS__.Z_AXIS_ && m_MoveDir != MOVE_DIR__.POSITIVE)
            {
                // For Z running negative, world x moves opposite to screen x: a target left of the
                // character yields a positive step.
                fMoveAmount = vPos.x > vScreenPos.x ? m_fSideMoveSpeed * Time.smoothDeltaTime : -m_fSideMoveSpeed * Time.smoothDeltaTime;  // 이동 거리 양 계산
                m_Entity.bIsSideDirRight = fMoveAmount > 0 ? true : false;  // 우측 쳐다보게
            }
            else
            {
                // Default axis trace: a target to the right gives +speed·dt and sets the flag
                // false. _TurnCharacter then plays RUN_RIGHT and flips the flag to true.
                fMoveAmount = vPos.x < vScreenPos.x ? m_fSideMoveSpeed * Time.smoothDeltaTime : -m_fSideMoveSpeed * Time.smoothDeltaTime;  // 이동 거리 양 계산
                m_Entity.bIsSideDirRight = fMoveAmount < 0 ? true : false;  // 우측 쳐다보게
            }
            // Runs on every update of a side move, so CHANGE_DIRECTION_ is launched and the clip
            // cross-faded each time until the target is reached.
            _TurnCharacter();
        }
        else // 중앙일 경우
        {
            if (m_Entity.bIsStateControlAnimation && m_Entity.activeCharacter.m_bActiveWhirlWind == false)
            {
                if ((m_Entity.animation.IsPlaying(GetAnimationName(FOWARD_PC_ANI__.RUN_LEFT)) ||
                m_Entity.animation.IsPlaying(GetAnimationName(FOWARD_PC_ANI__.RUN_RIGHT))))
                {
                    m_Entity.animation.CrossFade(GetAnimationName(FOWARD_PC_ANI__.RUN_CENTER), 0.2f);
                }
            }
        }

        Vector3 tPos = m_Entity.transform.position;
        float fNextPosition = tPos.x + fMoveAmount;

        float fXCenterPoint = m_fXCenterPoint;
        // Example: centre 0, limit 2, x 1.95 and a step of 0.1 give 2.05, so the step is cut to
        // 0.05. The target is reset to the current position, cancelling the rest of the swipe.
        if (fNextPosition > (m_fSideMaxDistance + fXCenterPoint))
        {
            fMoveAmount = m_fSideMaxDistance + fXCenterPoint - tPos.x;
            vScreenPos = vPos = MainCamera.st_MainCam.WorldToScreenPoint(m_Entity.transform.position);
        }
        else if (fNextPosition < (-m_fSideMaxDistance + fXCenterPoint))
        {
            fMoveAmount = -m_fSideMaxDistance - tPos.x + fXCenterPoint;
            vScreenPos = vPos = MainCamera.st_MainCam.WorldToScreenPoint(m_Entity.transform.position);
        }

        // 전진
        Vector3 t_vFowardMove = new Vector3(0, 0, 0);

        // When the move node reports no side-move availability, forward motion is run speed along
        // the state's axis and sign; otherwise the node supplies the whole forward vector.
        if (m_Entity.moveNode.GetSideMoveAvailable() == false)
        {
            float fFowardMove = m_fRunSpeed * Time.smoothDeltaTime * (m_MoveDir == MOVE_DIR__.POSITIVE ? 1.0f : -1.0f);
            if (m_MoveAxis == MOVE_AXIS__.Y_AXIS_)
            {
                t_vFowardMove.y = fFowardMove;
            }
            else if (m_MoveAxis == MOVE_AXIS__.Z_AXIS_)
            {
                t_vFowardMove.z = fFowardMove;
            }
        }
        else
        {
            t_vFowardMove = m_Entity.moveNode.GetForceMoveAmount();
        }

        // Drops only the side step; forward motion still applies.
        if (DDPartySystem.system.bFowardXMoveAvailable == false)
        {
            fMoveAmount = 0.0f;
            m_bSideMoveEnable = true;
        }

        
        int fDir = 1;
        if (t_vFowardMove.y < 0.0f)
        {
            fDir = -1;
        }

        // Only Z is scaled, so speed effects never change Y-axis forward motion or side speed.
        t_vFowardMove.z *= m_fSpeedScale;

        t_vFowardMove.x = fMoveAmount;
        if(m_Entity.activeCharacter.isDead == true)
        {
            t_vFowardMove.x = 0;
            t_vFowardMove.z = 0;
        }

        m_Entity.characterController.Move(t_vFowardMove);
    }

    private AudioClip m_LandingSnd { get { return m_Entity.activeCharacter.m_LandingSnd; } }

    public void SetJumpKeyHold(bool bJumpKey)
    {
        m_bJumpKeyHold = bJumpKey;
    }

    bool m_bIsGround = true;
    protected bool m_bIsForwardRun = true;
    public bool IsGround()
    {
        return m_bIsGround;
    }

    private bool m_bRangeAttack=false;
    float _fGroundHeight;
    public float m_fGroundHeight { get { return _fGroundHeight; } set { _fGroundHeight = value; } }
    float _fSideMoveSpeed = 5.0f;
    float m_fYSpeed = 0.0f;

    public virtual float m_fMoveSpeed { get { return _fSideMoveSpeed; } set { _fSideMoveSpeed = value; } }
    /// <summary>
    /// One step of the jump arc: y moves by m_fYSpeed·dt. Example: a jump at 15 with gravity 50
    /// peaks after about 0.3 s, roughly 2.25 units above the takeoff height.
    /// </summary>
    private void _AddYForce()
    {
        float fYMove = m_fYSpeed * Time.smoothDeltaTime;
        Debug.Log(m_fYSpeed + "====================================================================");
        float fZMove = (m_bIsForwardRun) ? m_fMoveSpeed * Time.smoothDeltaTime : 0.0f;
        fZMove *= m_fSpeedScale;

        if (m_bIsGround == true)
        {
            fYMove = 0.0f;
        }
        t_vMoveAmount.y = fYMove;
        t_vMoveAmount.z = fZMove;

        // 지면보다 밑에 있을 경우 착지시키기
        if ((m_Entity.transform.position.y + t_vMoveAmount.y) < m_fGroundHeight)
        {
            m_bRangeAttack = false;
            m_bIsGround = true;
            m_fYSpeed = 0.0f;
 
            // Landing restarts the run clip unless the character is dead or one of the listed
            // clips is already playing.
            if (!m_Entity.activeCharacter.isDead && !m_Entity.animation.IsPlaying("com_capturesuccess") && !m_Entity.animation.IsPlaying("Foward_Run") && !m_Entity.animation.IsPlaying("com_bigsuccess") && !m_Entity.animation.IsPlaying("BackReverse") && !m_Entity.animation.IsPlaying("Back"))
            {
                m_Entity.animation.Play("Foward_Run");
            }

            // The vertical step is replaced so the character ends exactly on m_fGroundHeight
            // instead of below it.
            t_vMoveAmount.y = m_fGroundHeight - m_Entity.transform.position.y;
            // The landing sound and LANDING_ event need state-driven animation or a Side_Fall clip
            // in progress.
            if (m_Entity.bIsStateControlAnimation || m_Entity.animation.IsPlaying("Side_Fall"))
            {
                SoundListener.Play2D(m_LandingSnd);

                DDPartySystem.LaunchEvent(ABILITY_EVENT_.LANDING_);
            }
        }

        if(m_Entity.activeCharacter.isDead == true)
        {
            t_vMoveAmount.z = 0;
        }

        m_Entity.characterController.Move(t_vMoveAmount);

        bool bRisingGravity = (m_fYSpeed >= 0) && (m_fYSpeed - (m_fGravityForce * Time.smoothDeltaTime) <= 0);

        if(m_fYSpeed == 0.0f)
        {
            bRisingGravity = false;
        }

        // Runs only while airborne; a jump overwrites the speed with 15.
        m_fYSpeed -= m_fGravityForce * Time.smoothDeltaTime;
    }

    float m_fBounceForce = 0f;
    float m_fBounceStartYPos = 0f;
    bool m_bBounce = false;
    /// <summary>
    /// Starts a bounce from the current height with fForce as its upward speed. _Bounce writes
    /// transform.position directly, outside the CharacterController.
    /// </summary>
    public void SetBounceForce(float fForce)
    {
        m_fBounceForce = fForce;
        m_fBounceStartYPos = m_Entity.transform.position.y;
        m_bBounce = true;
    }
    /// <summary>
    /// Example: a force of 10 with gravity 50 peaks near 1 unit and returns after about 0.4 s,
    /// where it snaps to the start height and stops.
    /// </summary>
    private void _Bounce()
    {
        if (m_bBounce == false)
            return;

        m_fBounceForce -= m_fGravityForce * Time.smoothDeltaTime;
        Vector3 tPos = m_Entity.transform.position;
        tPos.y += m_fBounceForce * Time.smoothDeltaTime;
        if (tPos.y < m_fBounceStartYPos)
        {
            tPos.y = m_fBounceStartYPos;
            m_bBounce = false;
        }
        m_Entity.transform.position = tPos;
    }

    /// <summary>
    /// Captures the run speed only on the first BeginState; every later entry restores it, undoing
    /// any speed set through m_fRunSpeed during the run.
    /// </summary>
    private void _OriginValueSave()
    {
        if (m_bOriginValueSaved == true)
            return;

        m_bOriginValueSaved = true;

        m_fOriginalRunSpeed = m_fRunSpeed;
    }

    private void _RestoreValue()
    {
        m_fRunSpeed = m_fOriginalRunSpeed;
    }

    /// <summary>
    /// Plays the clip for the current facing, restores the run speed, clears rotation and lets the
    /// auto controller re-check its mode if it exists.
    /// </summary>
    public override void BeginState()
    {
        _PlaySideDirAnimation();
        m_bSideMoveEnable = true;
        _OriginValueSave();
        _RestoreValue();
        // The run forward is _MoveHorizontal's; a jump adds only its rise and fall.
        m_bIsForwardRun = false;
        m_Entity.tagEnable = true;
        m_Entity.transform.rotation = Quaternion.identity; 
        if(MonoSingleton<AutoPartyController>.isCreated == true)
        {
            MonoSingleton<AutoPartyController>.instance.CheckAutoMode();
        }
    }

    /// <summary>
    /// Default limit is the entity's forward width; the boss state overrides this to ease between
    /// widths.
    /// </summary>
    protected virtual void _CalculateSideMaxDistance()
    {
        m_fSideMaxDistance = m_Entity.m_fFowardSideMaxDistance;
    }

    /// <summary>
    /// 0 normal, 1 recovering from slow, 2 held fast, 3 easing down from fast, 4 recovering after
    /// an attack; _UpdateSpeedScale dispatches on it.
    /// </summary>
    private int m_iSpeedScaleState = 0;
    private float m_fDTime = 0f;
    [HideInInspector]
    public float m_fSpeedScale = 1f;
    private float m_fMinSpeed = 0.2f;
    private float m_fMaxSpeed = 2f;
    private float m_fSpeedUpTime = 1f;
    private float m_fSlowTime = 0f;
    private float m_fOnAttackSpeedStart = 0.5f;
    private float m_fOnAttackSpeedTime = 0.5f;
    private float m_fOnAttackDTime = 0f;

    public bool IsSpeedUp
    {
        get {
            if (m_iSpeedScaleState == 2 || m_iSpeedScaleState == 3)
                return true;

            return false;
        }
    }

    public bool DeathSpeed = false;

    /// <summary>
    /// Sets the scale to 2 and holds it for fSpeedUpTime seconds. StateDecrease then lowers it by 1
    /// per second, so the boost ends about one second later.
    /// </summary>
    public void SpeedUp(float fSpeedUpTime,bool isDeadSpeed=false)
    {
        m_fSpeedUpTime = fSpeedUpTime;
        m_fSpeedScale = m_fMaxSpeed;
        m_fDTime = 0f;
        m_iSpeedScaleState = 2;
        DeathSpeed = isDeadSpeed;
    }

    /// <summary>
    /// Drops the scale to fSlowSpeed at once; StateSlow raises it linearly to 1 over fSlowTime. For
    /// example, 0.4 over 2 s rises by 0.3 per second.
    /// </summary>
    public void SpeedDown(float fSlowTime, float fSlowSpeed)
    {
        m_fSlowTime = fSlowTime;
        m_fMinSpeed = fSlowSpeed;
        m_fSpeedScale = m_fMinSpeed;
        m_iSpeedScaleState = 1;
    }

    /// <summary>
    /// Cancels any speed effect without calling SpeedEnd.
    /// </summary>
    public void ResetSpeed()
    {
        m_fSpeedScale = 1f;
        m_iSpeedScaleState = 0;
    }

    private void StateSlow()
    {
        if (m_Entity.activeCharacter.isDead == true)
            return;
        // A zero fSlowTime with fSlowSpeed below 1 makes this step infinite, so the slow ends on
        // the first update.
        m_fSpeedScale += Time.deltaTime * ((1f - m_fMinSpeed) / m_fSlowTime);
        if(m_fSpeedScale > 1f)
        {
            m_fSpeedScale = 1f;
            m_iSpeedScaleState = 0;
            SpeedEnd();
        }
    }

    private void StateNormal()
    {

    }

    private void StateFast()
    {
        m_fSpeedScale = m_fMaxSpeed;
        m_fDTime += Time.deltaTime;
        if(m_fDTime > m_fSpeedUpTime)
        {
            m_fDTime = 0f;
            m_iSpeedScaleState = 3;
        }
    }

    private void StateDecrease()
    {
        m_fSpeedScale -= Time.deltaTime * (m_fMaxSpeed - 1f);
        if(m_fSpeedScale < 1f)
        {
            SpeedEnd();
            m_iSpeedScaleState = 0;
            m_fSpeedScale = 1f;
        }
    }

    /// <summary>
    /// Called when a slow or a fast boost ends, not after an attack slowdown. A Speed-type passive
    /// fires when its Probability is at least a roll of 0 to 99, so 30 succeeds on 31 of 100 rolls.
    /// SpeedEndToDead runs regardless.
    /// </summary>
    public static void SpeedEnd()
    {
        foreach (DDPlayerCharacter.PassiveStartClass start in DDPartySystem.system.activeCharacter.PassiveStartCondition)
        {
            if (start.StartType == DDPlayerCharacter.PassiveStartType.Speed)
            {
                int P = UnityEngine.Random.Range(0, 100);
                if (start.Probability >= P)
                {
                    DDPartySystem.system.activeCharacter.AddPassiveStart(start.Stat);
                }
            }
        }
        DDPartySystem.system.activeCharacter.SpeedEndToDead();
    }

    /// <summary>
    /// Starts only from the normal state, so an attack never interrupts a slow or a boost.
    /// </summary>
    public void SpeedOnAttack()
    {
        if (m_iSpeedScaleState != 0)
            return;

        m_fSpeedScale = m_fOnAttackSpeedStart;
        m_iSpeedScaleState = 4;

        m_fOnAttackDTime = 0f;
    }

    /// <summary>
    /// Linear in elapsed time: at 0.25 s the scale is 0.75, and it reaches 1 after 0.5 s.
    /// </summary>
    private void StateOnAttack()
    {
        m_fOnAttackDTime += Time.deltaTime;
        float ratio = m_fOnAttackDTime / m_fOnAttackSpeedTime;
        if (m_fOnAttackDTime > m_fOnAttackSpeedTime)
        {
            ratio = 1f;
            m_iSpeedScaleState = 0;
        }
        m_fSpeedScale = Mathf.Lerp(m_fOnAttackSpeedStart, 1f, ratio);
    }

    private void _UpdateSpeedScale()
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
            case 4:
                StateOnAttack();
                break;
        }

        // Death forces scale 0 in the slow state; StateSlow leaves it there while the character
        // stays dead.
        if(m_Entity.activeCharacter.isDead == true)
        {
            m_iSpeedScaleState = 1;
            m_fSpeedScale = 0.0f;
        }
    }

    public override void State()
    {
        // The speed scale and side limit are refreshed before _MoveHorizontal uses them.
        _UpdateSpeedScale();
        _CalculateSideMaxDistance();
        _MoveHorizontal();
        _Bounce();
        // A jump rises and falls from the road the party ran on.
        if (m_bIsGround)
            m_fGroundHeight = m_Entity.transform.position.y;
        else
            _AddYForce();
    }

    public override void LateState()
    {
        // A swipe's target and jump speed are set here, after movement, so they take effect on the
        // next State.
        _MoveLateUpdate();
    }

    public override void EndState()
    {

    }
}
