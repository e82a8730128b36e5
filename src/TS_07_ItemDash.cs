/*
 * Clears the forward level design, shows the dash panel and shadow, and drops a speed potion 1.5
 * units above and 5 ahead of the party with a forced magnet effect. The game is paused while all
 * dialog entries play on unscaled timers. Afterwards the panel, shadow and dialog are hidden, time
 * scale control is restored, and six seconds of game time pass before the next sequence.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class TS_07_ItemDash : TutorialSequence
{
	public override IEnumerator Flow(NPCDialogControl[] dialog_Arr)
	{
		LevelSpawner.GetLevelSpawner().forwardLevelDesign = null;

		MonoSingleton<TutorialManager>.instance.ShadowOn();

		MonoSingleton<NPCDialog>.instance.ShowTutorialItem(Tutorial_Item_List.Dash);

		DDItem item = Monster.DropItem(DDOBJECT_TYPE__.SPEEDPOTION_, DDPartySystem.system.transform.position + new UnityEngine.Vector3(0.0f, 1.5f, 5.0f), true);
		item.ForceMagnetEff();

		// TimeController gives up control of the time scale here and gets it back only after
		// timeScale is set to 1 again below.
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

		yield return new WaitForSeconds(6.0f);
		MonoSingleton<TutorialManager>.instance.NextSequence();
	}
}
