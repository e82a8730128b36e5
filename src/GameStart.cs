/*
 * Scene-entry helpers. startTutorial and GotoBattle both reset the effect pool if it exists, store
 * the target level name in DDGame.m_strLoadLevelName and then open "LoadScene". The tutorial loads
 * it additively, and battle replaces the current scene. startgame loads "game" directly while
 * LoadGame is true. _CreateTutorialCharacter builds a grade-6 character wearing tutorial-only
 * equipment prefabs, and SetWeaponSkill_Tutorial attaches a skill to a character.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameStart : UnityEngine.MonoBehaviour {
    public bool TestBattle = false;

    public static bool LoadGame = true;

    void Start () {
    }

    /// <summary>
    /// strAnotherEquip needs at least three prefab names: index 0 for the head, 1 for the upper
    /// body and 2 for the weapon. Each name is appended to the tutorial equipment folder path.
    /// </summary>
    DDPlayerCharacter _CreateTutorialCharacter(DDPlayer.MakeCharData charData, int iMaxLevel, string[] strAnotherEquip)
    {
        DDPlayerCharacter player = Singleton<DDGameDataParser>.instance.CreatePlayerCharacter((uint)charData.ID, iMaxLevel, 0);
        player.m_CharacterInfo.grade = (ObscuredInt)6;
        MonoSingleton<DDPlayer>.instance.characterList.Add((uint)charData.ID, player);
        player.Purchase(); //리스트에 캐릭터 추가까지 되서 레벨업 업적이 풀리면 안되므로 이쪽으로 옮김
        player.ApplyStat_LevelRate();     //! 장비 장착시 스탯에서 이미 accrue_EquipAbility를 UpdateStats_EquipRate로 렙 올림.
        player.UpdateStats_OnlyCharacter();

        string strPrefabEquipPath = "prefabs/TutorialEquip/";   // 아바타 모드에서는 입을 수 없는 튜토리얼 캐릭터 전용 장비

        IEquip weapon = Singleton<DDGameDataParser>.instance.CreateEquipment(charData.WeaponID, 1, 0, 0, 0, strPrefabEquipPath + strAnotherEquip[2]);
        weapon.Mount(player);
        IEquip head = Singleton<DDGameDataParser>.instance.CreateEquipment(charData.HeadID, 1, 0, 0, 0, strPrefabEquipPath + strAnotherEquip[0]);
        head.Mount(player);
        IEquip upperBody = Singleton<DDGameDataParser>.instance.CreateEquipment(charData.BodyID, 1, 0, 0, 0, strPrefabEquipPath + strAnotherEquip[1]);
        upperBody.Mount(player);
        // This repeats the earlier stat steps after the three Mount calls, so the stats are
        // recalculated with the equipment on.
        player.ApplyStat_LevelRate();     //! 장비 장착시 스탯에서 이미 accrue_EquipAbility를 UpdateStats_EquipRate로 렙 올림.
        player.UpdateStats_OnlyCharacter();

        return player;
    }

    //튜토리얼에서 배운 무기 스킬 강제 장착(인맥 스킬 사용때문에 밑에 코드는 사용 X)
    void SetWeaponSkill_Tutorial(DDPlayerCharacter character, int iSkillID)
    {
        DDAbility skill = Singleton<DDGameDataParser>.instance.CreateAbility(iSkillID, 1, false);
        // The skill object is moved under the character's transform in the scene hierarchy.
        skill.transform.parent = character.transform;

        character.SetSkill(skill);

        // Only a weapon skill also becomes the character's specified weapon skill and sets the
        // maximum gauge from m_iSkillGage; any other ability gets just the SetSkill call.
        Ability_WeaponSkill weaponSkill = skill as Ability_WeaponSkill;
        if (weaponSkill != null)
        {
            character.m_SpecifyWeaponSkill = weaponSkill;
            character.m_SpecifyWeaponSkill.m_Player = character;
            character.m_EquipSystem.m_SpecifyWeaponAbility = weaponSkill;

            character.SetSkill(skill);
            weaponSkill.m_Player = character;
            character.SetMaxGage(character.m_SpecifyWeaponSkill.m_iSkillGage);
        }
    }

    void Update()
    {
    }

    public void startTutorial()
    {
        // The start-screen root is destroyed before the loading scene is added on top of the
        // current one.
        Destroy(GameObject.Find("StartRoot"));

        if (DDEffectPool.isCreate)
        {
            DDEffectPool.GetEffectPool().SceneChange();
        }

        DDGame.m_strLoadLevelName = "Tutorial";

        // 현재 scene : none 을 명시적으로 삭제 시켜줌
        LoadingScene.st_strpreLevelName = Application.loadedLevelName;
        // An additive load keeps the current scene loaded alongside LoadScene.
        Application.LoadLevelAdditive("LoadScene");
    }

    public void startgame()
    {
        if (LoadGame == true)
        {
            Application.LoadLevel("game");
        }
    }

    public void GotoBattle()
    {
        {   // 여기서도 한번 해야한다
            // Stage mode is started with the argument 20 before any level load.
            MonoSingleton<DDGame>.instance.GameStart(DDGAMEMODE.STAGE_, 20);
        }
           
        if (DDEffectPool.isCreate)
        {
            DDEffectPool.GetEffectPool().SceneChange();
        }

        // Static lists outlive scene loads, so these active-object lists are emptied before the
        // next level loads.
        Monster.ActiveMonsterList.Clear();
        Baricate.activeBaricateList.Clear();
        DDItem.activeItemList.Clear();
        DDObject.baricateFallTriggerList.Clear();
        D_Trap.ClearTrapList();

        DDGame.m_strLoadLevelName = "MainGame";
        // Unlike startTutorial, this load replaces the current scene with LoadScene.
        Application.LoadLevel("LoadScene");
    }
}
