/*
 * Burglar state that stops the run speed and plays the Jump clip stretched to last m_fInstallTime
 * seconds. After that time it places a booby trap at the burglar and returns to RUN_. EndState
 * restores the speed weight and the clip speed.
 */
using UnityEngine;

[System.Serializable]
public class StateBurglar_InstallBoobyTrap : IState<Burglar, BURGLARSTATE>
{
    float					m_fDTime				= 0f;

    [System.NonSerialized]
    public float			m_fInstallTime			= 1.0f;
    string					m_strInstallAni		= "Jump";
    
    public StateBurglar_InstallBoobyTrap()
    {
    }

    public override BURGLARSTATE	StateID
    {
        get
        {
            return BURGLARSTATE.INSTALL_BOOBYTRAP_;
        }
    }
    public override void BeginState()
    {
        m_Entity.m_fBurglarSpeedWeight = 0;

        float	fAniTime = m_Entity.animation[m_strInstallAni].length;
        // Speed is the clip length divided by the install time, so a 0.5 s clip over 1.0 s plays
        // at 0.5 and ends together with the install.
        m_Entity.animation[m_strInstallAni].speed = fAniTime / m_fInstallTime;
        m_Entity.animation.Play(m_strInstallAni);
        
        m_fDTime = 0f;
    }

    public override void State()
    {
        m_fDTime += Time.deltaTime;
        if (m_fDTime > m_fInstallTime)
        {
            // spawn booby trap
			DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.BOOBYTRAP_, m_Entity.transform, VIEWMODE__.HELICAL_);

            // change state run
            m_Entity.FSM.ChangeState(BURGLARSTATE.RUN_);
        }
    }
    public override void EndState()
    {
        m_Entity.m_fBurglarSpeedWeight                              = 1;
        m_Entity.animation[m_strInstallAni].speed                   = 1f;
    }
}
