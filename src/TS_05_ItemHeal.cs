/*
 * Drops a heal potion 1.5 units above and 5 ahead of the party and pulls it in with the magnet
 * effect. It pauses the game behind the shadow overlay while the heal item panel and one dialog
 * entry are shown. Once the entry ends, by timer or by a tap after 0.3 seconds, it hides the
 * panel, unpauses, waits 3 seconds of game time and starts the next sequence, then records two
 * statistics events.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class TS_05_ItemHeal : TutorialSequence
{
	public override IEnumerator Flow(NPCDialogControl[] dialog_Arr)
	{
		MonoSingleton<TutorialManager>.instance.ShadowOn();

		DDItem item = Monster.DropItem(DDOBJECT_TYPE__.HEALPOTION_, DDPartySystem.system.transform.position + new UnityEngine.Vector3(0.0f, 1.5f, 5.0f), true);
		item.ForceMagnetEff();

		MonoSingleton<NPCDialog>.instance.ShowTutorialItem(Tutorial_Item_List.Heal);

		UnityEngine.Time.timeScale = 0;
		TimeController.GetController().controlTimeScale = false;

		// Only the last entry is shown, so the array must hold at least one.
		int i = dialog_Arr.Length - 1;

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

		MonoSingleton<NPCDialog>.instance.ShowTutorialItem(Tutorial_Item_List.None);

		MonoSingleton<TutorialManager>.instance.ShadowOff();
		MonoSingleton<NPCDialog>.instance.DialogOff();

		UnityEngine.Time.timeScale = 1;
		TimeController.GetController().controlTimeScale = true;

		yield return new WaitForSeconds(3.0f);

        MonoSingleton<TutorialManager>.instance.NextSequence();

        // These events are recorded after NextSequence has returned, still in the same frame.
        BehaviorStatisticsManager.GetInstance().AddEvent("新手关道具教程", "新手关道具教程");

        BehaviorStatisticsManager.GetInstance().TDOnEvent("引导");
    }
}
