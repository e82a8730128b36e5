using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The game started as the player starts it: the first scene, the boot, and a stage entered from the lobby.</summary>
public class PlayerTests : EngineTest
{
	[Fact]
	public void TheBootOpensTheLuaStatesLoadsTheTablesAndSavesOnTheLoop()
	{
		using (Program.Start())
		{
			Assert.NotNull(UI.ResourceManager.MainUIState);
			Assert.NotNull(UI.ResourceManager.MainGameState);
			Assert.True(UI.ResourceManager.GetInstance().FindGroup("MainUI").Show);
			Assert.True(DDGameDataParser.isCreated);
			Assert.NotEmpty(Singleton<DDGameDataParser>.instance.levelThemeDataList);
			Assert.False(File.Exists(Path.Combine(PersistentDir, "save.dat")));
			RunSeconds(5.1f);
			Assert.True(File.Exists(Path.Combine(PersistentDir, "save.dat")));
			Assert.Empty(Engine.Errors);
		}
	}
}
