/*
 * Sets up the target monster step: restores the forward level batch, blocks the weapon skill,
 * empties the skill gauge and turns on the gauge and target icon UI. It spawns a boss in zombie
 * mode, stores it as the TutorialManager's target, and shows an arrow while each dialog entry
 * plays with its own portrait sprite. It then sets timeScale to 1, fills the gauge and waits for
 * it to read full. If that takes m_fSkillGageReadyTime seconds, it pauses to show a gauge message
 * for two unscaled seconds, fills the gauge again and moves on.
 */
using System.Collections;

[System.Serializable]
public class TS_09_Target : TutorialSequence
{
	/// <summary>
	/// Seconds of game time the gauge may take to report full before the paused message is shown.
	/// </summary>
	public float m_fSkillGageReadyTime = 1.0f;

	public UnityEngine.GameObject m_ArrowObj;

	public override IEnumerator Flow(NPCDialogControl[] dialog_Arr)
	{
		LevelSpawner.GetLevelSpawner().forwardLevelDesign = MonoSingleton<TutorialManager>.instance.m_ForwardLevelBatch;

		MonoSingleton<TutorialManager>.instance.m_bTutorialUseWeaponSkill = false;

		DDPartySystem.system.activeCharacter.SkilGageReset();

		MonoSingleton<UI_SkillGage>.instance.gameObject.SetActive(true);
		MonoSingleton<UI_TargetMonsterIcon>.instance.gameObject.SetActive(true);
		MonoSingleton<UI_TargetMonsterIcon>.instance.m_CollectPivot.gameObject.SetActive(true);

		Monster mon = MonoSingleton<DDGameManager>.instance.CallSpawnBoss(false);
		mon.m_bZombieMode = true;
		MonoSingleton<TutorialManager>.instance.m_TutorialTargetMonster = mon;
		m_ArrowObj.gameObject.SetActive(true);

		// One portrait per entry, indexed by the entry number, so dialog_Arr must not hold more
		// than three entries.
		string[] tkHead = { "banshen2", "banshen6", "banshen3" };

		for (int i = 0; i < dialog_Arr.Length; ++i)
		{
			// Reopened for every entry because entries that wait for a tap close the dialog at
			// their end.
			MonoSingleton<NPCDialog>.instance.DialogOn();
			MonoSingleton<NPCDialog>.instance.m_TalkSprite.spriteName = tkHead[i];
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

				MonoSingleton<NPCDialog>.instance.DialogOff();
			}
		}

		m_ArrowObj.gameObject.SetActive(false);
		MonoSingleton<NPCDialog>.instance.DialogOff();

		UnityEngine.Time.timeScale = 1;
		TimeController.GetController().controlTimeScale = true;

		float fDTime = 0;
		DDPartySystem.system.activeCharacter.SkillGageFull();

		while (DDPartySystem.system.activeCharacter.isSkillGageFull == false)
		{
			fDTime += UnityEngine.Time.deltaTime;

			if (fDTime >= m_fSkillGageReadyTime)
			{
				TimeController.GetController().controlTimeScale = false;
				UnityEngine.Time.timeScale = 0;
				MonoSingleton<TutorialManager>.instance.ShadowOn();

				MonoSingleton<NPCDialog>.instance.BalloonText("技能槽已满!");
				MonoSingleton<NPCDialog>.instance.EmotionOn(NPCEmotionType.Wet);

				float fDTime2 = 0;
				while (fDTime2 < 2.0f)
				{
					fDTime2 += UnityEngine.Time.unscaledDeltaTime;
					yield return null;
				}

				DDPartySystem.system.activeCharacter.SkillGageFull();

				MonoSingleton<TutorialManager>.instance.ShadowOff();
				UnityEngine.Time.timeScale = 1;
				TimeController.GetController().controlTimeScale = true;
				break;
			}

			yield return null;
		}

		MonoSingleton<TutorialManager>.instance.NextSequence();
	}
}
