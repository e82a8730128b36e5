/*
 * Runs one tutorial step as a coroutine: it records step 3, plays the given dialog entries, then
 * spawns ten copies of the tutorial monster prefab around the party and waits until the active
 * character has made a melee attack. While it waits, it pauses the game and replays the last
 * dialog entry each time m_fCheckMonsterAttackTime seconds of game time pass. After the attack it
 * briefly clears the forward level design, places a skeleton facing the party, restores the level
 * batch, and enables monster attacks and the HP bar. It then hands control to the
 * TutorialManager's next sequence.
 */
using System.Collections;
using UnityEngine;
[System.Serializable]
public class TS_03_Attack : TutorialSequence
{
	/// <summary>
	/// Seconds of scaled game time without a melee attack before the reminder dialog appears; the
	/// counter restarts after each reminder, so with the default 15 it reappears every 15 seconds
	/// until the player attacks.
	/// </summary>
	public float m_fCheckMonsterAttackTime = 15.0f;

	public override IEnumerator Flow(NPCDialogControl[] dialog_Arr)
	{
		MonoSingleton<TutorialManager>.instance.m_TutorialStep = 3;

		yield return new WaitForSeconds(1.0f);

		for (int i = 0; i < dialog_Arr.Length; ++i)
		{
			MonoSingleton<NPCDialog>.instance.BalloonText(dialog_Arr[i].m_strText, dialog_Arr[i].m_iFontSize);
			MonoSingleton<NPCDialog>.instance.EmotionOn(dialog_Arr[i].emotionType);

			if (dialog_Arr[i].m_bAutoDialog == true)
			{
				yield return new WaitForSeconds(dialog_Arr[i].m_fTextUpdateTime);
			}
			else
			{
				yield return new WaitForSeconds(0.3f);

				// GetMouseButtonDown is true only in the frame a press starts, so the loop yields
				// a frame before each new check; a button held down from earlier does not count.
				bool bScreenTouch = UnityEngine.Input.GetMouseButtonDown(0);

				while (bScreenTouch == false)
				{
					yield return null;
					bScreenTouch = UnityEngine.Input.GetMouseButtonDown(0);
				}

				yield return new WaitForSeconds(0.2f);
			}
		}

		MonoSingleton<NPCDialog>.instance.DialogOff();

		yield return new WaitForSeconds(0.1f);

		LevelSpawner.GetLevelSpawner().forwardLevelDesign = MonoSingleton<TutorialManager>.instance.m_ForwardLevelBatch;

		// Each monster is parented to the party so its localPosition is relative to the party,
		// then unparented after 0.01 s so it stays at that world spot instead of moving with the
		// party. The first one always goes straight ahead at z 3.5.
		for (int i = 0; i < 10; ++i)
		{
			if (i == 0)
			{
				var monster = UnityEngine.Object.Instantiate(MonoSingleton<TutorialManager>.instance.monsterPrefab) as UnityEngine.GameObject;
				var newDDObj = monster.GetComponent<DDObject>();
				newDDObj.InitObject();
				monster.transform.parent = MonoSingleton<DDGameManager>.instance.m_Party.transform;
				monster.transform.localPosition = new UnityEngine.Vector3(0.0f, 0.0f, 3.5f);
				yield return new WaitForSeconds(0.01f);
				monster.transform.parent = null;
			}
			else
			{
				var monster = UnityEngine.Object.Instantiate(MonoSingleton<TutorialManager>.instance.monsterPrefab) as UnityEngine.GameObject;
				var newDDObj = monster.GetComponent<DDObject>();
				newDDObj.InitObject();
				monster.transform.parent = MonoSingleton<DDGameManager>.instance.m_Party.transform;
				// Range on ints excludes the upper bound, so after dividing by 100 x runs from
				// -2.00 to 1.99 and z from 3.00 to 29.99; a draw of x = 150, z = 1200 gives local
				// (1.5, 0, 12).
				int x = UnityEngine.Random.Range(-200, 200);
				int z = UnityEngine.Random.Range(300, 3000);
				monster.transform.localPosition = new UnityEngine.Vector3(x / 100.0f, 0.0f, z / 100.0f);
				yield return new WaitForSeconds(0.01f);
				monster.transform.parent = null;
			}
		}

		UnityEngine.Debug.Log("在这里随机实例化的怪~！直到真正的怪出现！");
		UnityEngine.Debug.Log("打击怪物会必出爆击，掉血瓶！");

		MonoSingleton<TutorialManager>.instance.ShadowOff();

		float fTime = 0;
		while (DDPartySystem.system.activeCharacter.meleeAttackCount == 0)
		{
			fTime += UnityEngine.Time.deltaTime;
			yield return null;

			#region 플레이어가 공격버튼을 누르지 않았을때 다이얼로그 표시(어떤 이유때문에 안눌렀을수도 있음)
			// Sets timeScale to 0 and takes it away from TimeController, so the reminder waits
			// below count unscaledDeltaTime; WaitForSeconds would not advance while paused. The
			// last dialog entry is shown, so the array needs at least one.
			if ( fTime >= m_fCheckMonsterAttackTime)
			{
				TimeController.GetController().controlTimeScale = false;
				UnityEngine.Time.timeScale = 0;
				fTime = 0;

				int i = dialog_Arr.Length - 1;

				MonoSingleton<NPCDialog>.instance.BalloonText(dialog_Arr[i].m_strText, dialog_Arr[i].m_iFontSize);
				MonoSingleton<NPCDialog>.instance.EmotionOn(dialog_Arr[i].emotionType);

				if (dialog_Arr[i].m_bAutoDialog == true)
				{
					float fAutoDialogTime = 0;
					while(fAutoDialogTime <= dialog_Arr[i].m_fTextUpdateTime)
					{
						fAutoDialogTime += UnityEngine.Time.unscaledDeltaTime;
						yield return null;
					}
					MonoSingleton<NPCDialog>.instance.DialogOff();
					TimeController.GetController().controlTimeScale = true;
					UnityEngine.Time.timeScale = 1;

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

					MonoSingleton<NPCDialog>.instance.DialogOff();
					TimeController.GetController().controlTimeScale = true;
					UnityEngine.Time.timeScale = 1;
				}
			}
			#endregion 
		}

		yield return new WaitForSeconds(0.1f);

		LevelSpawner.GetLevelSpawner().forwardLevelDesign = null;

		yield return new WaitForSeconds(0.1f);

		MonoSingleton<NPCDialog>.instance.DialogOff();

		yield return new WaitForSeconds(0.1f);

		// 해골 몬스터 거꾸로 세워서 플레이어 방향으로
		UnityEngine.Vector3 vOffset = new UnityEngine.Vector3(-DDPartySystem.system.transform.position.x, 0, 40.0f);
		// The offset's x is the party's x negated and its z is 40; the placed object is cast to
		// Monster_Normal, put in attack mode and turned 180 degrees about y.
		var mon = DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.SKELETON_, DDPartySystem.system.transform, vOffset, VIEWMODE__.FOWARD_) as Monster_Normal;
		mon.m_bAttackMode = true;
		mon.transform.rotation = UnityEngine.Quaternion.Euler(0, 180.0f, 0);

		LevelSpawner.GetLevelSpawner().forwardLevelDesign = MonoSingleton<TutorialManager>.instance.m_ForwardLevelBatch;

		MonoSingleton<DDGameManager>.instance.m_bTutorialMonsterAttackEnable = true;
		MonoSingleton<TutorialManager>.instance.m_HPBarUI.gameObject.SetActive(true);

		UnityEngine.Debug.Log("刷药水！");

		MonoSingleton<TutorialManager>.instance.NextSequence();
	}
}
