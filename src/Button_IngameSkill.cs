using UnityEngine;

// Button_IngameSkill: one icon of the in-run buff bar, showing an
// item or ability and the part of its cooldown still to run as a dark fill over it.
public class Button_IngameSkill : MonoBehaviour
{
	public UISprite m_IconSprite;
	public UISprite m_CoolDownSprite;

	public void UpdateIcon(string strSpriteName)
	{
		m_IconSprite.spriteName = strSpriteName;
	}

	// fElapsed of fCoolTime seconds have passed.
	public void SetCoolDown(float fCoolTime, float fElapsed)
	{
		m_CoolDownSprite.fillAmount = fCoolTime <= 0f ? 0f : 1f - Mathf.Clamp01(fElapsed / fCoolTime);
	}
}
