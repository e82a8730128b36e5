/*
 * A pickup that plays a named effect on the active character, starts its speed item and adds to
 * the game totals. The effect is set up in InitObject and unloaded when the object is destroyed.
 */
using UnityEngine;

public class SpeedPotion : DDItem
{
    public string m_strSpeedEffectName = string.Empty;
    /// <summary>
    /// The caller exists from construction, but it only gets the effect name in InitObject.
    /// InitObject must therefore run before any pickup plays it.
    /// </summary>
    DDEffectCaller m_EffectCaller = new DDEffectCaller();

    protected override void _OnGetItem()
    {
        // The effect is attached to the active character at pickup time, not to the potion.
        m_EffectCaller.Play(DDPartySystem.system.activeCharacter.transform);

        DDPartySystem.system.activeCharacter.UseSpeedItem(false);
        GameManager.getInstance().AddIntegration(10);
        GameManager.getInstance().AddItemNum(GameManager.ItemType.SPEEDPOTION_);
    }

    public override void InitObject()
    {
        base.InitObject();

        m_EffectCaller.InitEffectCaller(m_strSpeedEffectName, EFFECTCALLTYPE_.ROOT_, null);
    }

    public override void PlaceObj(Transform refTransform, Vector3 vOffset, VIEWMODE__ DeactiveMode)
    {
        base.PlaceObj(refTransform, vOffset, DeactiveMode);

    }

    private void OnDestroy()
    {
        if (m_EffectCaller != null)
        {
            // Unloading here releases the effect that InitObject loaded.
            m_EffectCaller.UnloadEffect();
        }
    }
}
