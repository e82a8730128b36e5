using System.Linq;
using EquipEnum;
using GameDataEditor;
using UnityEngine;
using Xunit;

/// <summary>
/// PVP through src/'s own code on the engine loop: the lobby's party of three on its stand, the
/// match started by DDGame's PVP path, the "MainGamePVP" scene as the player builds it
/// (PvpScene), PVPGameController fielding both parties, PVPUserInput giving the player's party
/// its run. Then the rules the match rests on: the formation table's scales per place, the
/// opponent rebuilt from the characters' info, the blows between the sides, the side run between its edges.
/// </summary>
public class PvpTests : EngineTest
{
	public PvpTests()
	{
		Singleton.DisposeAllSingletonObject();
		Scenes.Register();
	}

	public override void Dispose()
	{
		Singleton.DisposeAllSingletonObject();
		base.Dispose();
	}

	/// <summary>The lobby as PVP finds it: Crusader, Rogue and Hunter (level 10) in the slots, on the character stand.</summary>
	static DDPlayerCharacter[] Lobby()
	{
		DDPlayerCharacter[] party = LobbyHost.MakeParty(501, 502, 503);
		LobbyScene.BuildCharacterRoot();
		return party;
	}

	/// <summary>The PVP scene loaded straight away, its controller having fielded the parties.</summary>
	static PVPGameController BuildMatch()
	{
		PVPGameController pvp = PvpScene.Build();
		Engine.Frame();
		return pvp;
	}

	/// <summary>The fighter a party placed at the pivot of its place (only so until the fighters start to chase).</summary>
	static DDPlayerCharacter Fighter(PVPParty party, int iOrder)
	{
		Vector3 vPivot = party.GetFormationPivots((PVPPartyOrder)iOrder).position;
		return Object.FindObjectsOfType<DDPlayerCharacter>().Single(c => (c.transform.position - vPivot).sqrMagnitude < 1e-6f);
	}

	static void Click()
	{
		Input.MouseDown.Add(0);
		Engine.Frame();
		Input.ClearFrame();
	}

	[Fact]
	public void AMatchStartedByDDGameFieldsBothPartiesRunsOnThePlayersInputAndGoesWithItsScene()
	{
		DDPlayerCharacter[] lobby = Lobby();

		MonoSingleton<DDGame>.instance.GameStart(DDGAMEMODE.PVP_, 0);
		Engine.Frame();
		Assert.Equal("LoadScene", Application.loadedLevelName);
		for (int i = 0; i < 100 && Application.loadedLevelName != "MainGamePVP"; i++)
			Engine.Frame();
		Assert.Equal("MainGamePVP", Application.loadedLevelName);
		Engine.Frame();
		PVPGameController pvp = Object.FindObjectOfType<PVPGameController>();

		// The lobby's stand is gone and its characters are hidden; each party fields fresh copies of
		// the three, the player's in the Attack formation, the opponent's in Defence.
		Assert.Null(Object.FindObjectOfType<CharacterRoot>());
		Assert.All(lobby, c => Assert.False(c.gameObject.activeSelf));
		Assert.Equal(6, Object.FindObjectsOfType<DDPlayerCharacter>().Length);
		Assert.Equal(PVPFormation.Attack, pvp.playerParty.info.formation);
		Assert.Equal("Formation2", pvp.playerParty.GetFormationPivots(PVPPartyOrder.First_).parent.name);
		Assert.Equal(PVPFormation.Defence, pvp.enemyParty.info.formation);
		Assert.Equal("Formation3", pvp.enemyParty.GetFormationPivots(PVPPartyOrder.First_).parent.name);
		foreach (PVPParty party in new[] { pvp.playerParty, pvp.enemyParty })
			for (int i = 0; i < 3; i++)
			{
				DDPlayerCharacter fighter = Fighter(party, i);
				Assert.Equal(lobby[i].m_iCharID, fighter.m_iCharID);
				Assert.DoesNotContain(fighter, lobby);
				Assert.True(fighter.pvpMode);
			}
		DDPlayerCharacter[] fighters = Object.FindObjectsOfType<DDPlayerCharacter>();
		DDPlayerCharacter leader = Fighter(pvp.playerParty, 0);

		// The input gives the party its run three seconds in: 8 a second forward, its fighters after it.
		Vector3 vStart = pvp.playerParty.transform.position;
		RunSeconds(2.8f);
		Assert.Equal(vStart, pvp.playerParty.transform.position);
		RunSeconds(1f);
		Assert.True(pvp.playerParty.transform.position.z > vStart.z + 4f);
		float fZ = pvp.playerParty.transform.position.z;
		Engine.RunFrames(30);
		Assert.Equal(fZ + 8f, pvp.playerParty.transform.position.z, 3);
		Transform pivot = pvp.playerParty.GetFormationPivots(PVPPartyOrder.First_);
		Assert.True((pivot.position - leader.transform.position).magnitude < 1f);

		// Leaving for the lobby: the scene goes, and with it the six fighters, though characters
		// outlive scene loads; the player's own characters stay.
		MonoSingleton<DDGame>.instance.ReturnLobbyScene();
		Assert.Equal("Lobby", DDGame.m_strLoadLevelName);
		Application.LoadLevel("LoadScene");
		Engine.RunFrames(2);
		Assert.All(fighters, c => Assert.True(c == null));
		Assert.All(lobby, c => Assert.True(c != null));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EachFightersScalesComeFromItsFormationsRowAtItsPlaceInTheParty()
	{
		Lobby();
		PVPGameController pvp = BuildMatch();

		// PVPMode_Formation: Attack (2) trades health for attack up front, Defence (3) the reverse;
		// the third place is unscaled in both.
		PVPCharacterMeta[] attack = pvp.playerParty.info.characterArr;
		PVPCharacterMeta[] defence = pvp.enemyParty.info.characterArr;
		Assert.Equal(new[] { 1.3f, 1.1f, 1.0f }, attack.Select(m => m.attScale));
		Assert.Equal(new[] { 0.8f, 0.9f, 1.0f }, attack.Select(m => m.hpScale));
		Assert.Equal(new[] { 0.8f, 0.9f, 1.0f }, defence.Select(m => m.attScale));
		Assert.Equal(new[] { 1.3f, 1.2f, 1.0f }, defence.Select(m => m.hpScale));

		// The scaled stats are the fighter's own, in floats cut to whole points: the Crusader copy
		// (melee attack 181, hp 1450 with its default sword) leads both parties; 1450 * 1.3 comes
		// just under 1885.
		DDPlayerCharacter lead = Fighter(pvp.playerParty, 0);
		Assert.Equal(181, lead.GetFinalStat(DDSTAT_.MeleeAttack));
		Assert.Equal(1450, lead.GetFinalStat(DDSTAT_.Hp));
		Assert.Equal(235, attack[0].finalAtt);
		Assert.Equal(1160, attack[0].finalHp);
		Assert.Equal(144, defence[0].finalAtt);
		Assert.Equal(1884, defence[0].finalHp);
	}

	[Fact]
	public void TheOpponentIsRebuiltFromTheCharactersInfoWithTheirLevelAndGearAndTheUnarmedTakeTheirDefaultWeapon()
	{
		DDPlayerCharacter[] lobby = Lobby();
		DDGameDataParser parser = Singleton<DDGameDataParser>.instance;
		// The Crusader wears its level 2 sword with the Sharp Edge effect and a level 3 helm; the
		// Rogue wears nothing.
		parser.CreateEquipment(35131, 2, 0, 50001, -1).Mount(lobby[0]);
		parser.CreateEquipment(31101, 3, 0, 0, -1).Mount(lobby[0]);

		PVPGameController pvp = BuildMatch();

		DDPlayerCharacter knight = Fighter(pvp.enemyParty, 0);
		Assert.NotSame(lobby[0], knight);
		Assert.Equal(10, (int)knight.m_iLevel);
		DDWeapon sword = knight.m_EquipSystem.m_Weapon;
		Assert.NotSame(lobby[0].m_EquipSystem.m_Weapon, sword);
		Assert.Equal(35131, sword.m_EquipInfo.id);
		Assert.Equal(2, sword.m_iLevel);
		Assert.Equal(50001, sword.m_Ability.m_AbilityInfo.id);
		Assert.Equal(31101, knight.m_EquipSystem.m_Head.m_EquipInfo.id);
		Assert.Equal(3, knight.m_EquipSystem.m_Head.m_iLevel);
		foreach (DDSTAT_ stat in new[] { DDSTAT_.MeleeAttack, DDSTAT_.Hp, DDSTAT_.Critical })
			Assert.Equal(lobby[0].GetFinalStat(stat), knight.GetFinalStat(stat));

		DDPlayerCharacter rogue = Fighter(pvp.enemyParty, 1);
		Assert.Null(lobby[1].m_EquipSystem.m_Weapon);
		Assert.Equal(30201, rogue.m_EquipSystem.m_Weapon.m_EquipInfo.id);

		// A PVP fighter strikes with its own trigger and picks up nothing.
		Assert.True(rogue.m_AttackCollider.gameObject.activeSelf);
		Assert.Same(rogue, rogue.m_AttackCollider.targetCharacter);
		Assert.False(rogue.m_ItemTrigger.gameObject.activeSelf);
	}

	[Fact]
	public void FightersStartFromTheirPvpHpAndABlowTakesTheStrikersPvpAttackFromTheOtherSideOnly()
	{
		Lobby();
		PVPGameController pvp = BuildMatch();
		DDPlayerCharacter knight = Fighter(pvp.playerParty, 0), rogue = Fighter(pvp.playerParty, 1);
		DDPlayerCharacter enemy = Fighter(pvp.enemyParty, 0);
		Assert.Equal(1160, knight.iHP);
		Assert.Equal(1884, enemy.iHP);

		// The triggers touch, as the engine reports it: each side strikes the other.
		knight.m_AttackCollider.SendMessage("OnTriggerEnter", enemy.m_AttackCollider.collider);
		Assert.Equal(1884 - 235, enemy.iHP);
		enemy.m_AttackCollider.SendMessage("OnTriggerEnter", knight.m_AttackCollider.collider);
		Assert.Equal(1160 - 144, knight.iHP);
		// A party's own fighters do not hurt each other.
		rogue.m_AttackCollider.SendMessage("OnTriggerEnter", knight.m_AttackCollider.collider);
		Assert.Equal(1160 - 144, knight.iHP);

		// Worn down, the fighter falls and strikes no more.
		for (int i = 0; i < 8; i++)
			knight.m_AttackCollider.SendMessage("OnTriggerEnter", enemy.m_AttackCollider.collider);
		Assert.Equal(0, enemy.iHP);
		Assert.True(enemy.isDead);
		enemy.m_AttackCollider.SendMessage("OnTriggerEnter", knight.m_AttackCollider.collider);
		Assert.Equal(1160 - 144, knight.iHP);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ThePartyRunsSidewaysToAnEdgeHoldsItAndATapOnceControlIsGivenSendsItToTheOther()
	{
		Lobby();
		PVPGameController pvp = BuildMatch();
		PVPParty party = pvp.playerParty;

		// A tap before the input gives control turns nothing.
		Click();
		Assert.Equal(PVPParty.SideDirection.Left, party.sideDirection);

		// It runs left at 4 a second to 2 off the middle and holds there.
		RunSeconds(3f);
		Assert.True(party.moveAvailable && party.controlAvailable);
		float fX = party.transform.position.x;
		Engine.RunFrames(3);
		Assert.Equal(fX - 0.4f, party.transform.position.x, 3);
		RunSeconds(1f);
		Assert.Equal(-2f, party.transform.position.x);

		// A tap turns it right, moving on the tap's own frame: across the middle at the same pace,
		// to the other edge.
		Click();
		Assert.Equal(PVPParty.SideDirection.Right, party.sideDirection);
		Engine.RunFrames(14);
		Assert.Equal(0f, party.transform.position.x, 3);
		RunSeconds(1f);
		Assert.Equal(2f, party.transform.position.x);
		Assert.Empty(Engine.Errors);
	}
}
