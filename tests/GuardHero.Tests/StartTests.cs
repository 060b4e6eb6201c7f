using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

// The start: from the logo through "Intro" to the lobby, on a first run and on the next one.
public class StartTests
{
	[Fact]
	public void FirstRunReachesLobbyWithDefaultsAndSecondRunReadsSaveBack()
	{
		Harness.StartToLobby();
		// first-run defaults: 14000 coins, 100 cash, the first figure owned, character 0, level 1
		Assert.Equal(14000, ObscuredPrefs.GetInt("GameCoin"));
		Assert.Equal(100, ObscuredPrefs.GetInt("MyCash"));
		Assert.StartsWith("1", ObscuredPrefs.GetString("MyFigures"));
		Assert.Equal(0, ObscuredPrefs.GetInt("LobbyCharacterID"));
		Assert.Equal(1, (int)GameDefine._playerInfo.PlayerLevel);
		Assert.Contains("text \"14,000\"", Harness.Run("show TopMenu/Money"));
		Assert.Contains("text \"100\"", Harness.Run("show TopMenu/Cash"));
		Assert.Contains("text \"1\"", Harness.Run("show TopMenu/_playerLevelLabel"));
		Assert.Contains("WaitingRoom active", Harness.Run("show UI/WaitingRoom"));
		// notice 2000 is shown on a first run, 2003 on later ones
		Assert.Contains(GameDefine.GetLocalText(2000), Harness.Run("show NoticeBox/Sido/NoticeText"));
		Assert.Equal(1, ObscuredPrefs.GetInt("Tutorial"));
		// a command without its argument is refused, and the host goes on
		Assert.Equal("usage: wait S\nusage: wait S\nusage: key NAME", Harness.Run("wait", "wait soon", "key"));
		Harness.NoErrors();

		// a value saved before the second run must be read back, not reset to the defaults
		ObscuredPrefs.SetInt("GameCoin", 777);
		Harness.StartToLobby(false);
		Assert.Contains("text \"777\"", Harness.Run("show TopMenu/Money"));
		Assert.Contains(GameDefine.GetLocalText(2003), Harness.Run("show NoticeBox/Sido/NoticeText"));
		Harness.NoErrors();
	}
}
