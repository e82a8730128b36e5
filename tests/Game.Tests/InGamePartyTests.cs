using UnityEngine;
using Xunit;

/// <summary>
/// The party in a run started as the player starts the game: the jump of the forward run, the
/// weapon skill of a party made from the Lua lobby, and a first start's tutorial with its own party.
/// </summary>
public class InGamePartyTests : EngineTest
{
	/// <summary>The Lua lobby hands over the Crusader, puts it in the party and starts stage 3; the mission window closes.</summary>
	static DDGameManager EnterStage()
	{
		DDGameManager stage = InGameHost.EnterFromTheLobby(3, 10);
		stage.UIResumeGame();
		RunSeconds(0.5f);
		return stage;
	}

	[Fact]
	public void ASwipeUpJumpsTheHeroOffTheRoadAndItLandsWhileTheRunGoesOnAtItsPace()
	{
		using (Program.Start())
		{
			EnterStage();
			Transform party = DDPartySystem.system.transform;
			Assert.Equal(0f, party.position.y);

			// A press, then the finger moves up 40 pixels.
			Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
			Input.MouseDown.Add(0);
			Input.MouseHeld.Add(0);
			Engine.Frame();
			Input.ClearFrame();
			Input.mousePosition += new Vector3(0, 40, 0);
			Engine.Frame();
			Input.MouseHeld.Clear();

			// Up at 15 against a gravity of 50: at the top, nine frames on, 2.5 high, while the
			// party runs 8 a second forward, as on the road; down again nine frames later.
			float fZ = party.position.z;
			Engine.RunFrames(9);
			Assert.Equal(2.5f, party.position.y, 3);
			Assert.Equal(fZ + 8f * 9 * Engine.FrameStep, party.position.z, 3);
			Engine.RunFrames(10);
			Assert.Equal(0f, party.position.y);
			Assert.True(DDPartySystem.system.m_State_Foward.IsGround());
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void APartyMadeFromTheLuaLobbyHasItsWeaponSkillWhichTheSkillButtonFiresOnceTheGaugeIsFull()
	{
		using (Program.Start())
		{
			EnterStage();
			DDPlayerCharacter hero = DDPartySystem.system.activeCharacter;
			Assert.Equal(10101, hero.m_SpecifyWeaponSkill.m_AbilityInfo.id);
			UI_SkillGage gage = Object.FindObjectOfType<UI_SkillGage>();
			Assert.Equal("Skill_HolySlash", gage.m_UniqueSkillIcon.spriteName);

			// Not full: the button does nothing.
			gage.skillButton.SendMessage("OnClick");
			Assert.False(hero.m_SpecifyWeaponSkill.activateSkill);

			hero.SkillGageFull();
			Assert.Equal(1f, gage.m_Gage.fillAmount);
			gage.skillButton.SendMessage("OnClick");
			Assert.True(hero.m_SpecifyWeaponSkill.activateSkill);
			Assert.Equal(0, hero.skillGage);
			RunSeconds(6f);
			Assert.False(hero.m_SpecifyWeaponSkill.activateSkill);
			Assert.Empty(Engine.Errors);
		}
	}

	/// <summary>
	/// What the player does in a frame of the tutorial: taps where the hand shows, clicks the tag
	/// button when the tag hint shows, and the skill button once the gauge is full.
	/// </summary>
	static void PlayTutorialFrame(TutorialManager tutorial, UI_SkillGage gage)
	{
		Input.ClearFrame();
		if (UserInputGuide.instance.m_TouchGuide.activeSelf)
			Input.MouseDown.Add(0);
		if (tutorial.m_DragTagUI.activeSelf)
			tutorial.m_TagUI.GetComponentInChildren<UIButton>().SendMessage("OnClick");
		if (DDPartySystem.system.activeCharacter.isSkillGageFull)
			gage.skillButton.SendMessage("OnClick");
		InGameHost.Frame();
	}

	[Fact]
	public void AFirstStartsTutorialPlaysWithItsOwnPartyThroughItsStepsAsThePlayerFollowsItsHints()
	{
		using (Program.Start())
		{
			Assert.Empty(MonoSingleton<DDPlayer>.instance.m_charSlotNumber);
			new GameObject("GameStart").AddComponent<GameStart>().startTutorial();
			for (int i = 0; i < 300 && Object.FindObjectOfType<TutorialManager>() == null; i++)
				Engine.Frame();
			TutorialManager tutorial = Object.FindObjectOfType<TutorialManager>();
			Assert.NotNull(tutorial);

			// The tutorial's party: the Crusader, the Rogue and the Hunter at level 90 in their
			// fixed gear, each with its weapon skill.
			DDPartySystem party = DDPartySystem.system;
			Assert.Equal(new uint[] { 501, 502, 503 }, MonoSingleton<DDPlayer>.instance.m_charSlotNumber.ToArray());
			DDPlayerCharacter hero = party.activeCharacter;
			Assert.Equal(501u, hero.m_iCharID);
			Assert.Equal(90, (int)hero.m_iLevel);
			Assert.Equal(35131, hero.m_EquipSystem.m_Weapon.m_EquipInfo.id);
			Assert.Equal(10101, hero.m_SpecifyWeaponSkill.m_AbilityInfo.id);

			// The forward run's steps: the skeletons, the items, the wanted skeleton the weapon
			// skill fells, after which time runs again; the bridge, the side view's jumps and tags,
			// and its gargoyle, which the ballistas' spears fell; then the next bridge into the spiral.
			UI_SkillGage gage = Object.FindObjectOfType<UI_SkillGage>();
			Assert.True(InGameHost.RunUntil(() => { PlayTutorialFrame(tutorial, gage); return tutorial.sequenceIndex == 8; }, 60f));
			Assert.True(tutorial.m_TutorialTargetMonster is Monster_Wanted);
			Assert.Equal(1f, Time.timeScale);
			Assert.True(InGameHost.RunUntil(() => { PlayTutorialFrame(tutorial, gage); return tutorial.sequenceIndex == 11; }, 30f));
			DarkMage gargoyle = (DarkMage)tutorial.m_TutorialTargetMonster;
			Assert.Equal(VIEWMODE__.SIDE_, ViewModeManager.GetManager().GetCurrentViewMode());
			Assert.True(InGameHost.RunUntil(() => { PlayTutorialFrame(tutorial, gage); return tutorial.sequenceIndex == 15; }, 60f));
			Assert.True(gargoyle.IsDead());
			Assert.NotSame(hero, party.activeCharacter);
			Assert.True(InGameHost.RunUntil(() => { PlayTutorialFrame(tutorial, gage); return ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.HELICAL_; }, 10f));

			// The spiral turns; its first piece brings the ghost, which flees round it. The hero
			// catches it (its attack trigger touching it, as the engine reports it) until it falls.
			Assert.True(LevelSpawner.GetLevelSpawner().m_bHelicalRotate);
			Burglar ghost = null;
			Assert.True(InGameHost.RunUntil(() => { PlayTutorialFrame(tutorial, gage); return (ghost = Object.FindObjectOfType<Burglar>()) != null; }, 5f));
			Assert.Equal(110016, ghost.m_MonsterInfo.id);
			Assert.True(ghost.bRotateHelical);
			for (int i = 0; i < 5 && !ghost.IsDead(); i++)
			{
				Assert.True(InGameHost.RunUntil(() => { PlayTutorialFrame(tutorial, gage); return ghost.bHitAvailable; }, 5f));
				party.m_AttackCollider.SendMessage("OnTriggerEnter", ghost.collider);
			}
			Assert.True(ghost.IsDead());

			// The spiral stops at the way out and a bridge takes the party into the boss view, where
			// the last step brings the tutorial's last boss.
			Assert.True(InGameHost.RunUntil(() => { PlayTutorialFrame(tutorial, gage); return ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.BOSS_; }, 40f));
			Assert.False(LevelSpawner.GetLevelSpawner().m_bHelicalRotate);
			Assert.Equal(16, tutorial.sequenceIndex);
			Assert.True(InGameHost.RunUntil(() => { PlayTutorialFrame(tutorial, gage); return tutorial.m_bTutorialLastBoss; }, 20f));
			Boss_Spector spector = Boss_Spector.st_Boss;
			Assert.True(spector.gameObject.activeSelf);
			// Its ice burst lays its blocks on the road ahead of the party.
			Assert.True(InGameHost.RunUntil(() => { PlayTutorialFrame(tutorial, gage); return spector.FSM.currentStateFlag == BOSSSPECTORSTATE_.IceBurst; }, 15f));
			Assert.True(InGameHost.RunUntil(() => { PlayTutorialFrame(tutorial, gage); return System.Array.FindAll(Object.FindObjectsOfType<Baricate_Boss>(), b => b.transform.position.z > party.transform.position.z).Length >= 5; }, 1f));
			Assert.Empty(Engine.Errors);
		}
	}
}
