using UnityEngine;

// PC_HPBar: the active character's HP bar in a run, with the
// character's face and the tag icon. Tagging rotates the bar's pivot; the pivot's animation event
// (HPBar_RotatePivot) then switches the bar over to the new character.
public class PC_HPBar : MonoBehaviour
{
	public static PC_HPBar instance = null;

	public UISlider m_HPBar;
	public UILabel m_HPLabel;
	public UISprite m_CharIcon;
	public UISprite m_TagSprite;
	public Animation m_RotatePivot;
	public UITweener m_DamagedTween;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void UpdateHPBar(DDPlayerCharacter character)
	{
		int iMaxHp = character.GetFinalStat(DDSTAT_.Hp);
		int iHp = Mathf.Max(character.iHP, 0);
		m_HPBar.value = iMaxHp <= 0 ? 0f : Mathf.Clamp01((float)iHp / iMaxHp);
		m_HPLabel.text = iHp + "/" + iMaxHp;
	}

	public void OnCharacterChange(DDPlayerCharacter character)
	{
		m_CharIcon.spriteName = character.m_CharacterInfo.iconPath;
		UpdateHPBar(character);
	}

	public void RotatePivot()
	{
		m_RotatePivot.Play();
	}

	public void DamagedMotion()
	{
		m_DamagedTween.ResetToBeginning();
		m_DamagedTween.PlayForward();
	}
}
