/*
 * Waits until the view mode is no longer FOWARD_, then one second of game time, then plays every
 * dialog entry without changing the time scale. It closes the dialog and starts the next sequence.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class TS_12_Bridge : TutorialSequence
{
	public override IEnumerator Flow(NPCDialogControl[] dialog_Arr)
	{
		// Checked once per frame; if the mode already differs on the first check, the loop is
		// skipped at once.
		while (ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.FOWARD_)
		{
			yield return null;
		}

		yield return new WaitForSeconds(1.0f);

		for (int i = 0; i < dialog_Arr.Length; ++i)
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

		MonoSingleton<TutorialManager>.instance.NextSequence();
	}
}
