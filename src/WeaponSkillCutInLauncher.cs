/*
 * Plays a character cut-in: Launch sets the sprite, picks a random speech line and starts the
 * "CharacterCutIn" animation, returning the clip's length so the caller can wait for it to finish.
 */
using UnityEngine;

public class WeaponSkillCutInLauncher : MonoSingleton<WeaponSkillCutInLauncher> 
{
    #region Field

    public Animation m_AnimationPivot;

    public UISprite m_CharacterSpr;

    public UILabel m_SpeechLabel;

    string[] m_SpeechText_Arr = 
    {
        "自寻死路",
        "么么哒",       
        "别犯二", 
        "大家伙", 
        "走向胜利",
        "来一发么",
        "痛扁一顿",
        "啪啪啪",
    };

    #endregion

    #region Method

	public void Start () 
    {
	
	}

    /// <summary>
    /// 발동!
    /// </summary>
    /// <param name="strSpriteName"> 주인공의 지정 Sprite를 넣어주세요.</param>
    /// <returns> 애니가 끝나는데 걸리시는 시간을 반환합니다. </returns>
    public float Launch(string strSpriteName)
    {
        m_CharacterSpr.spriteName = strSpriteName;
        // Integer Random.Range excludes the upper bound, so any of the eight lines can be picked.
        m_SpeechLabel.text = m_SpeechText_Arr[Random.Range(0, m_SpeechText_Arr.Length)];

        StartCoroutine(m_AnimationPivot.Play("CharacterCutIn", false));

        return m_AnimationPivot["CharacterCutIn"].length;
    }

    #endregion
}
