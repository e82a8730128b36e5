/*
 * Death state: in BeginState it plays the death sound, unregisters the minion from its master by
 * act type, marks it dead, plays a root-attached burst at its position, and force-deactivates it.
 * State and EndState do nothing.
 */
using UnityEngine;

[System.Serializable]
public class StateFamiliar_Dead : IState<Familiar, FAMILIARSTATE_>
{
    public AudioClip m_DeathSnd;

    public string m_strDeadEffName = "Ef_Poong";
    public DDEffectCaller m_DeadEffCaller = new DDEffectCaller();

    #region state
    public override FAMILIARSTATE_ StateID { get { return FAMILIARSTATE_.DEAD_; } }

    protected override void OnRegisterEntity()
    {
        base.OnRegisterEntity();
        m_DeadEffCaller.InitEffectCaller(m_strDeadEffName, EFFECTCALLTYPE_.ROOT_, null);
    }
    public override void OnDestroyEntity()
    {
        base.OnDestroyEntity();

        if (m_DeadEffCaller != null)
        {
            m_DeadEffCaller.UnloadEffect();
        }
    }

    public override void BeginState()
    {
        SoundListener.Play2D(m_DeathSnd);

        if (m_Entity.m_ActType == FAMILIAR_ACT_TYPE_.ORBIT_)
        {
            // RemoveOrbitFam clears its flag here, so the orbit removal in deactivation does
            // nothing afterwards.
            m_Entity.RemoveOrbitFam();
        }
        else if (m_Entity.m_ActType == FAMILIAR_ACT_TYPE_.SPAWN_)
        {
            m_Entity.RemoveSpawnFam();
        }
        m_Entity.SetDead(true);

        // Played before ForceDeactive, using the minion's last position.
        m_DeadEffCaller.Play(m_Entity.transform.position);

        m_Entity.ForceDeactive();
    }

    public override void State()
    {

    }
    public override void EndState()
    { }
    #endregion
}
