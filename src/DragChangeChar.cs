using UnityEngine;


//드래그 방향에 따른 캐릭터 체인지
public class DragChangeChar : MonoSingleton<DragChangeChar>
{

    Vector2 m_vStartPosition;
    float m_fDragTime = 0.0f;

    bool m_bDragEventActivated = true;
    //방향별 드래그 Enable/Disable
    public bool m_bUpDragUse = true;
    public bool m_bDownDragUse = true;

    //for click event delegation
    public void toChangeCharacterDirection()
    {
        // Both click handlers act on the party system, then set m_bDragEventActivated back to
        // true.
        DDPartySystem.system.ChangeCharacterDirection(true);
        m_bDragEventActivated = true;
    }

    public void toUseWeaponSkill()
    {
        DDPartySystem.system.activeCharacter.UseWeaponSkill();
        m_bDragEventActivated = true;
    }

    //Press key To Change Character
    void Update()
    {
        if (DDPartySystem.system.activeCharacter.isDead)
            return;//케릭터 죽은 상태에서는 점프, 스킬 못함.
    }
}
