/*
 * A pickup that starts the active character's shield, handing over a sound for when the shield
 * ends, and adds to the game totals. On placement it turns the visual pivot to suit the view mode.
 */
using UnityEngine;

public class ShieldItem : DDItem 
{
    public AudioClip m_ShieldEndSnd;
    public Transform m_ItemPivot;

    private Quaternion m_ForwardRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
    private Quaternion m_SideRotation = Quaternion.Euler(0.0f, -90.0f, 0.0f);

    protected override void _OnGetItem()
    {
        // 쉴드 적용
        DDPartySystem.system.activeCharacter.StartShieldItem(m_ShieldEndSnd);

        // Like the other pickups, this adds 10 to the game total and counts one shield item.
        GameManager.getInstance().AddIntegration(10);
        GameManager.getInstance().AddItemNum(GameManager.ItemType.SHIELDITEM_);
    }

    public override void PlaceObj(Transform refTransform, Vector3 vOffset, VIEWMODE__ DeactiveMode)
    {
        base.PlaceObj(refTransform, vOffset, DeactiveMode);

        // Forward and boss views keep the pivot unrotated. Side and helical views yaw it by -90°.
        // Any other mode leaves the previous rotation in place.
        switch (m_DeactiveMode)
        {
            case VIEWMODE__.FOWARD_:
            case VIEWMODE__.BOSS_:
                m_ItemPivot.transform.localRotation = m_ForwardRotation;
                break;
            case VIEWMODE__.SIDE_:
            case VIEWMODE__.HELICAL_:
                m_ItemPivot.transform.localRotation = m_SideRotation;
                break;
        }
    }

    public override void InitObject()
    {
        base.InitObject ();
    }
}
