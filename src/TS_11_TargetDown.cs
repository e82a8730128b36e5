/*
 * Waits until the active character's weapon skill is activated, then two seconds of game time,
 * then shows every dialog entry except the last. After closing the dialog it polls the
 * TutorialManager's target monster each frame until it is dead, clears that reference and starts
 * the next sequence.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class TS_11_TargetDown : TutorialSequence
{
	public float m_fUrgesTime = 20.0f;

	public override IEnumerator Flow(NPCDialogControl[] dialog_Arr)
	{
		while(DDPartySystem.system.activeCharacter.m_SpecifyWeaponSkill.activateSkill == false)
		{
			yield return null;
		}

		yield return new WaitForSeconds(2.0f);

		// Stops before the last index, so with three entries only the first two are shown, and
		// with one entry none are.
		for (int i = 0; i < dialog_Arr.Length - 1; ++i)
		{
			MonoSingleton<NPCDialog>.instance.BalloonText(dialog_Arr[i].m_strText, dialog_Arr[i].m_iFontSize);
			MonoSingleton<NPCDialog>.instance.EmotionOn(dialog_Arr[i].emotionType);

			if (dialog_Arr[i].m_bAutoDialog == true)
			{
				float fAutoDialogTime = 0;
				while (fAutoDialogTime <= dialog_Arr[i].m_fTextUpdateTime)
				{
					fAutoDialogTime += UnityEngine.Time.unscaledDeltaTime;
					yield return null;
				}
			}
			else
			{
				float fNextDelayTime = 0;

				while (fNextDelayTime < 0.3f)
				{
					fNextDelayTime += UnityEngine.Time.unscaledDeltaTime;
					yield return null;
				}

				bool bScreenTouch = UnityEngine.Input.GetMouseButtonDown(0);

				while (bScreenTouch == false)
				{
					yield return null;
					bScreenTouch = UnityEngine.Input.GetMouseButtonDown(0);
				}

				float fEndDelayTime = 0;

				while (fEndDelayTime < 0.2f)
				{
					fEndDelayTime += UnityEngine.Time.unscaledDeltaTime;
					yield return null;
				}
			}
		}

		MonoSingleton<NPCDialog>.instance.DialogOff();

		while (MonoSingleton<TutorialManager>.instance.m_TutorialTargetMonster.IsDead() == false)
		{
			yield return null;
		}

		MonoSingleton<TutorialManager>.instance.m_TutorialTargetMonster = null;
		MonoSingleton<TutorialManager>.instance.NextSequence();
	}
}
