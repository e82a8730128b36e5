/*
 * Pauses the game, blocks input and dims the screen while all dialog entries play on unscaled
 * timers with the portrait set to one fixed sprite. It then re-enables input, shows the drag skill
 * UI, takes the target monster out of zombie mode, allows the weapon skill and starts two hint
 * animations. Still paused, it polls each frame until the active character's weapon skill reports
 * activated. It then hides the shadow and drag UI, unpauses, starts the next sequence and records
 * two statistics events.
 */
using System.Collections;

[System.Serializable]
public class TS_10_UseWeaponSkill : TutorialSequence
{
	public override IEnumerator Flow(NPCDialogControl[] dialog_Arr)
	{
		// sprite name change
		MonoSingleton<NPCDialog>.instance.m_TalkSprite.spriteName = "banshen6";

		TimeController.GetController().controlTimeScale = false;
		UnityEngine.Time.timeScale = 0;
		MonoSingleton<DDGameManager>.instance.m_bInput = false;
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

		MonoSingleton<NPCDialog>.instance.DialogOff();

		MonoSingleton<DDGameManager>.instance.m_bInput = true;

		// 무기 파괴 손가락 표시하면서 애니매이션 출력
		MonoSingleton<TutorialManager>.instance.m_DragSkillUI.gameObject.SetActive(true);

		MonoSingleton<DDGameManager>.instance.m_bInput = true;

		MonoSingleton<TutorialManager>.instance.m_TutorialTargetMonster.m_bZombieMode = false;

		MonoSingleton<TutorialManager>.instance.m_bTutorialUseWeaponSkill = true;

		// The animations run as coroutines on the TutorialManager, so they play alongside the wait
		// loop below rather than blocking it.
		MonoSingleton<TutorialManager>.instance.StartCoroutine(UnityClassExtension.Play(MonoSingleton<TutorialManager>.instance.m_DragSkillUI.animation, "DragSkill", false));
		MonoSingleton<TutorialManager>.instance.StartCoroutine(UnityClassExtension.Play(MonoSingleton<TutorialManager>.instance.m_DragSkillUI2.animation, "HandTouch", false));

		// This loop yields null instead of using timed waits, so it keeps checking every frame
		// even though timeScale is still 0.
		while (DDPartySystem.system.activeCharacter.m_SpecifyWeaponSkill.activateSkill == false)
		{
			yield return null;
		}

		MonoSingleton<TutorialManager>.instance.ShadowOff();
		MonoSingleton<TutorialManager>.instance.m_DragSkillUI.gameObject.SetActive(false);
		UnityEngine.Time.timeScale = 1;
		TimeController.GetController().controlTimeScale = true;

		MonoSingleton<TutorialManager>.instance.NextSequence();

        BehaviorStatisticsManager.GetInstance().AddEvent("新手关切换地图", "新手关切换地图");

        BehaviorStatisticsManager.GetInstance().TDOnEvent("引导");
    }
}
