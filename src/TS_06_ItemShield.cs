/*
 * Drops a shield item 1.5 units above and 5 ahead of the party with a forced magnet effect, shows
 * the shield panel and shadow, and pauses the game while all dialog entries play. Each entry's
 * waits add up unscaledDeltaTime, the clock that still advances at timeScale 0. Afterwards it
 * hides the panel, shadow and dialog, restores time scale control, waits one second of game time
 * and starts the next sequence.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class TS_06_ItemShield : TutorialSequence
{
	public override IEnumerator Flow(NPCDialogControl[] dialog_Arr)
	{
		DDItem item = Monster.DropItem(DDOBJECT_TYPE__.SHIELDITEM_, DDPartySystem.system.transform.position + new UnityEngine.Vector3(0.0f, 1.5f, 5.0f), true);
		item.ForceMagnetEff();

		MonoSingleton<NPCDialog>.instance.ShowTutorialItem(Tutorial_Item_List.Shield);

		MonoSingleton<TutorialManager>.instance.ShadowOn();

		UnityEngine.Time.timeScale = 0;
		TimeController.GetController().controlTimeScale = false;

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

				// A tap counts only from the frame its press begins and only after the 0.3 second
				// guard, so the tap that closed the previous entry cannot also skip this one.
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

		MonoSingleton<NPCDialog>.instance.ShowTutorialItem(Tutorial_Item_List.None);

		MonoSingleton<TutorialManager>.instance.ShadowOff();
		MonoSingleton<NPCDialog>.instance.DialogOff();

		UnityEngine.Time.timeScale = 1;
		TimeController.GetController().controlTimeScale = true;

		yield return new WaitForSeconds(1.0f);

		MonoSingleton<TutorialManager>.instance.NextSequence();
	}
}
