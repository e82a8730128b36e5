/*
 * Entry state for the mage. It plays the appear clip with super armor on, and a coroutine moves
 * the FSM to idle after the clip's length. Leaving the state makes the mage a live combatant:
 * armor off, added to the side-mode monster list, boss HP bar opened, reparented under
 * MainBattleObject, and movement and main collider enabled.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class StateDarkMage_Appear : IState<DarkMage, DARKMAGESTATE_>
{
    #region state
    public override DARKMAGESTATE_ StateID { get { return DARKMAGESTATE_.APPEAR_; } }
    public override void BeginState()
    {
        // Rewinds the clip so a repeated entry starts from the beginning.
        m_Entity.animation["Appear"].time = 0;
        m_Entity.animation["Appear"].speed = 1.0f;
        m_Entity.animation.Play("Appear");
        m_Entity.StartCoroutine(_EndState_Appear());
        m_Entity.SetSuperArmor(true);
    }

    IEnumerator _EndState_Appear()
    {
        yield return new WaitForSeconds(m_Entity.animation["Appear"].length);
        m_Entity.GetFSM().ChangeState(DARKMAGESTATE_.IDLE_);
    }

    public override void State()
    {

    }
    public override void EndState()
    {
        m_Entity.SetSuperArmor(false);
        ViewModeManager.GetManager().m_State_Side.AddSideModeMonster_List(m_Entity);
        HUD_BossStatePanel.instance.OpenHPBar_BossMode(null, m_Entity);
        // Requires a scene object named exactly MainBattleObject, since the next line uses its
        // transform.
        GameObject MainBattleObject = GameObject.Find("MainBattleObject");
        m_Entity.transform.parent = MainBattleObject.transform;
        m_Entity.m_bMoveAvailable = true;
        m_Entity.m_MainCollider.enabled = true;
    }
    #endregion
}
