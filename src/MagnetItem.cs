/*
 * A pickup that starts the active character's magnet effect. The effect lasts a base time plus the
 * character's magnetic passive, and the pickup also adds to the game totals.
 */
using UnityEngine;

public class MagnetItem : DDItem 
{
    public float m_fMagnetActiveTime = 10.0f;	// 아이템에서 설정되는 자석 적용 시간
    
    public override void PlaceObj(Transform refTransform, Vector3 vOffset, VIEWMODE__ DeactiveMode)
    {
        base.PlaceObj(refTransform, vOffset, DeactiveMode);
    }

    protected override void _OnGetItem()
    {
        // 자석 적용
        float magneticTime = m_fMagnetActiveTime + DDPartySystem.system.activeCharacter.GetPassiveState(DDSTAT_.magnetic) / 1000.0f;
        DDPartySystem.system.activeCharacter.StartMagnetItem(magneticTime);

        GameManager.getInstance().AddIntegration(10);
        GameManager.getInstance().AddItemNum(GameManager.ItemType.MAGNETITEM_);

    }
}
