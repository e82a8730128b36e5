/*
 * Lays a block of coins ahead of the party, shows the magnet panel and drops a magnet item near
 * the party, then plays all dialog entries under the shadow overlay. Time scale is not touched
 * here, so the game keeps running while the dialog waits on unscaled time. Afterwards it waits 3
 * seconds, turns on the tutorial monster item drop flag, waits 5 more and starts the next
 * sequence.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class TS_08_ItemMagnet : TutorialSequence
{
	/// <summary>
	/// Places 20 rows of 3 coins, 60 in all, at z from 20 to 39 relative to the party transform; x
	/// is j - 1 minus the party's x, so with the party at x = 2 the columns get -3, -2 and -1.
	/// </summary>
	private void _CreateCoin()
	{
		// 자석 -> 코인 -> 메시지 출력
		float floz = 20.0f;
		float flox = -DDPartySystem.system.transform.position.x;
		UnityEngine.Vector3 vPos = UnityEngine.Vector3.zero;
		vPos.z = floz;
		for (int i = 0; i < 20; ++i)
		{
			for (int j = 0; j < 3; ++j)
			{
				vPos.x = -1 + j + flox;
				DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.COIN_,
											DDPartySystem.system.transform,
											vPos,
											VIEWMODE__.FOWARD_);
			}
			vPos.z += 1;
		}
	}

	public override IEnumerator Flow(NPCDialogControl[] dialog_Arr)
	{
		_CreateCoin();

		MonoSingleton<NPCDialog>.instance.ShowTutorialItem(Tutorial_Item_List.Magnet);

		DDItem item = Monster.DropItem(DDOBJECT_TYPE__.MAGNETITEM_, DDPartySystem.system.transform.position + new UnityEngine.Vector3(0.0f, 1.5f, 5.0f), true);
		item.ForceMagnetEff();

		MonoSingleton<TutorialManager>.instance.ShadowOn();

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

		yield return new WaitForSeconds(3.0f);

		MonoSingleton<NPCDialog>.instance.DialogOff();

		MonoSingleton<TutorialManager>.instance.m_bTutorialMonsterItemDrop = true;

		yield return new WaitForSeconds(5.0f);
		MonoSingleton<TutorialManager>.instance.NextSequence();
	}
}
