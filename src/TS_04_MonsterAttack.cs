/*
 * Waits 3.7 seconds of game time and shows the HP bar. It then freezes the game under the shadow
 * overlay while every dialog entry plays, each timed with unscaledDeltaTime because WaitForSeconds
 * would stall at timeScale 0. After a final 0.2 second unscaled pause it restores time scale
 * control and closes the dialog, then waits 10 seconds of game time before starting the next
 * sequence.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class TS_04_MonsterAttack : TutorialSequence
{
    public override IEnumerator Flow(NPCDialogControl[] dialog_Arr)
    {
		yield return new WaitForSeconds(3.7f);

		MonoSingleton<TutorialManager>.instance.m_HPBarUI.gameObject.SetActive(true);

		TimeController.GetController().controlTimeScale = false;
		UnityEngine.Time.timeScale = 0;

		MonoSingleton<TutorialManager>.instance.ShadowOn();

		for (int i = 0; i < dialog_Arr.Length; ++i)
		{
			MonoSingleton<NPCDialog>.instance.BalloonText(dialog_Arr[i].m_strText, dialog_Arr[i].m_iFontSize);
			MonoSingleton<NPCDialog>.instance.EmotionOn(dialog_Arr[i].emotionType);

			if (dialog_Arr[i].m_bAutoDialog == true)
			{
				float fAutoDialogTime = 0;
				// Uses <= so an entry with an m_fTextUpdateTime of 0 still stays up for at least
				// one frame.
				while(fAutoDialogTime <= dialog_Arr[i].m_fTextUpdateTime)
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

		float fDelayTime = 0;

		while (fDelayTime < 0.2f)
		{
			fDelayTime += UnityEngine.Time.unscaledDeltaTime;
			yield return null;
		}

		MonoSingleton<TutorialManager>.instance.ShadowOff();

		UnityEngine.Time.timeScale = 1;
		TimeController.GetController().controlTimeScale = true;

		MonoSingleton<NPCDialog>.instance.DialogOff();

		yield return new WaitForSeconds(10.0f);

		MonoSingleton<TutorialManager>.instance.NextSequence();
	}
}
