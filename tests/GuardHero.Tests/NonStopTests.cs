/*
 * Drives the non-stop mode end to end through the harness: it writes a save, opens the popup from
 * the lobby, buys upgrades, pays the entry fee and plays the chained road with Autoplay and Until.
 * It then reads the result screen, the saved prefs and the ShowTime stage that follows a spelled
 * word. Lobby must run before Start, and Start before any Autoplay, Until or Die, because each
 * step works on the scene the one before it loaded. The Harness statics (Gm, Show, Pref, Run)
 * carry all state between these steps.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;
using static Harness;

// The non-stop popup (upgrades, entry fee), the non-stop road (one chart of each list chained), its result, the pet's
// letters and the ShowTime stage (charts showtime_1..5: thieves below floor 4, coin boxes above).
public class NonStopTests
{
	/// <summary>
	/// The live road manager of the current game. The chart-chaining tests read its chart lists,
	/// join times and note list through this property.
	/// </summary>
	static NonStopMain Road { get { return Gm.GetNonStopManager(); } }

	// a level-5 save (tutorial done) with these upgrades, coins and cash; if asked, Shield Guard at level 8 (heals on each
	// perfect, which a whole run's draining health needs) and the pet Buzz at level 8 (a letter every 15 s)
	static void Lobby(string upgrade = "001001001", int coin = 14000, int cash = 100, int exp = 450, bool guard = false, bool pet = false)
	{
		// The first lobby start gives a save to write into. The records below are set on it, and
		// the StartToLobby(false) at the end brings the lobby up again so it reads them.
		StartToLobby();
		ObscuredPrefs.SetInt("Tutorial", 31);
		ObscuredPrefs.SetInt("PlayerLv", 5);
		ObscuredPrefs.SetInt("PlayerExp", exp);
		// Each upgrade is a three-digit level. The popup test shows "003001012" as LV.3, LV.1 and
		// LV.12, so the default "001001001" puts every upgrade at level 1.
		ObscuredPrefs.SetString("MyUpgrade", upgrade);
		ObscuredPrefs.SetInt("GameCoin", coin);
		ObscuredPrefs.SetInt("MyCash", cash);
		if (guard)
		{
			ObscuredPrefs.SetInt("SelectedFigureID", 1);
			ObscuredPrefs.SetString("MyFigures", "180000");
		}
		if (pet)
		{
			ObscuredPrefs.SetInt("SelectedPetID", 6);
			ObscuredPrefs.SetString("MyPets", "0000008000000000000000000");
		}
		StartToLobby(false);
		Run("click TopMenu/NonStop");
	}

	// from the popup onto the road, through the count-in
	static void Start()
	{
		Random.seed = 7;
		// The 1.7 s wait covers the scene change from the popup. The 4 s wait below is the
		// count-in, after which the state is Play.
		Run("click NonStopPopup/Start", "wait 1.7");
		Assert.Equal("NonStop", Application.loadedLevelName);
		Run("wait 4");
	}

	static void Die()
	{
		// With health cut to 1, the next loss ends the run. Frames are stepped, at most 600 of
		// them, until the non-stop result screen shows.
		Gm.playerController.health = 1f;
		for (int i = 0; i < 600 && !UIManager.Instance.IsShowUI(UIManager.eUI.UI_NonStopResult); i++) Engine.Frame();
	}

	[Fact]
	public void PopupShowsEachUpgradesLevelAndTheChosenOnesNameIconAndPriceThenCloses()
	{
		// The first item is the chosen one when the popup opens. The name, level and price rows
		// describe its next level, so Defense at LV.3 shows LV.4 for 2,000 coins.
		Lobby("003001012");
		Assert.Equal("MyUpgrade0 active, text \"LV.3\"\nMyUpgrade1 active, text \"LV.1\"\nMyUpgrade2 active, text \"LV.12\"\n"
			+ "_UpgradeName active, text \"Defense\"\n_UpgradeIcon active, sprite Defense_Icon, fill 1\n_UpgradeLv active, text \"LV.4\"\n"
			+ "_UPgradePrice active, text \"2,000\"\n_ItemDisc active, text \"A Non-Stop run costs 2 cash.\"",
			Show("MyUpgrade0", "MyUpgrade1", "MyUpgrade2", "_UpgradeName", "_UpgradeIcon", "_UpgradeLv", "_UPgradePrice", "_ItemDisc"));
		Run("click NonStopPopup/Item2");
		Assert.Equal("Item1 active, value False\n_UpgradeName active, text \"Critical\"\n_UpgradeIcon active, sprite Critical_Icon, fill 1\n"
			+ "_UpgradeLv active, text \"LV.2\"\n_UPgradePrice active, text \"1,200\"",
			Show("NonStopPopup/Item1", "_UpgradeName", "_UpgradeIcon", "_UpgradeLv", "_UPgradePrice"));
		// Level 12 is the top. The third upgrade at LV.12 shows LV.MAX and an empty price.
		Run("click NonStopPopup/Item3");
		Assert.Equal("_UpgradeIcon active, sprite ShowTime_Icon, fill 1\n_UpgradeLv active, text \"LV.MAX\"\n_UPgradePrice active, text \"\"",
			Show("_UpgradeIcon", "_UpgradeLv", "_UPgradePrice"));
		// The popup closes on an animation. It is still active 0.7 s after Close and inactive 0.2
		// s later.
		Run("click NonStopPopup/Close", "wait 0.7");
		Assert.Contains("NonStopPopup active", Show("TopMenu/NonStopPopup"));
		Run("wait 0.2");
		Assert.Contains("NonStopPopup inactive", Show("TopMenu/NonStopPopup"));
		NoErrors();
	}

	[Fact]
	public void UpgradeSpendsCoinsRaisesTheLevelAndSavesIt()
	{
		Lobby();
		// Critical goes from level 1 to 2 for the 1,200 coins shown before, so 14000 becomes
		// 12800. The next level is then priced at 1,800.
		Run("click NonStopPopup/Item2", "click NonStopPopup/Upgrade");
		Assert.Equal("MyUpgrade1 active, text \"LV.2\"\n_UpgradeLv active, text \"LV.3\"\n_UPgradePrice active, text \"1,800\"",
			Show("MyUpgrade1", "_UpgradeLv", "_UPgradePrice"));
		Assert.Equal("001002001", ObscuredPrefs.GetString("MyUpgrade"));
		Assert.Equal(12800, Pref("GameCoin"));
		// The lobby is reloaded, and the popup reopened, to show that the new level came from the
		// save.
		StartToLobby(false);
		Run("click TopMenu/NonStop");
		Assert.Contains("\"LV.2\"", Show("MyUpgrade1"));
		NoErrors();
	}

	[Fact]
	public void StartTakesTheFeeAndRunsTheRoadWithTheUpgradesUntilDeath()
	{
		// Upgrade levels 5 and 9 become defence 9 and critical 17 on the player. The fee takes
		// cash from 100 to 98.
		Lobby("005009001");
		Start();
		Assert.Equal(98, Pref("MyCash"));
		Assert.True(GameDefine.bISNonStopMode);
		Assert.Equal(eGameState.Play, Gm.GameState);
		Assert.Equal("ShowTimeTitle active\nMarker inactive", Show("Game/ShowTimeTitle", "HUD/Marker"));
		Assert.Equal(new[] { 9f, 17f }, new[] { Gm.playerController.defence, Gm.playerController.critical });
		// Ten seconds of perfect play on this road give a combo of 8.
		Autoplay(0, 10f);
		Assert.Contains("text \"8\"", Show("Combo/Count"));
		Die();
		Assert.True(GameDefine.bPlayerDie);
		Assert.Contains("NonStopResult active", Show("UI/NonStopResult"));
		NoErrors();
	}

	[Fact]
	public void ResultShowsBonusedScoreAndJudgementsSavesExpLevelAndCoinsThenOkGoesToLobby()
	{
		// At level 5 the exp starts at 655. The run adds one exp per whole second of music played,
		// which the test expects to raise the level to 6.
		Lobby(exp: 655);
		Start();
		Autoplay(0, 10f);
		Die();
		float raw = Gm.result.score;
		// The level bonus of 4% is added before truncation, so a raw score of 2000 gives 2000 + 80
		// = 2080.
		int score = (int)(raw + raw * 0.04f);
		int exp = 655 + (int)Gm.GetBGMManager().GetCurMusicTime();
		// Eight perfects on this road pay 32 coins.
		Assert.Equal("Bonus active, text \"Level Bonus 4%\"\nCombo active, text \"8\"\nPerfect active, text \"8\"\n"
			+ "Miss active, text \"" + Gm.result.eval_count[(int)EVALUATION.MISS] + "\"\nGold active, text \"32\"",
			Show("NonStopResult/Bonus", "NonStopResult/Combo", "NonStopResult/Perfect", "NonStopResult/Miss", "NonStopResult/Gold"));
		Run("wait 1.1");
		// The score counts up on screen and has its final value after 1.1 s. The same score is the
		// single entry sent to the non-stop score list.
		Assert.Contains("text \"" + string.Format("{0:n0}", score) + "\"", Show("NonStopResult/Score"));
		Assert.Equal(score, GPGSManager.Instance._nonStopScoreList.Single());
		Assert.Equal(new[] { exp, 6 }, new[] { Pref("PlayerExp"), Pref("PlayerLv") });
		Assert.Contains("LevelUpEffect(Clone) active", Show("UI/LevelUpEffect(Clone)"));
		Run("click NonStopResult/OK", "wait 0.1");
		Assert.Equal("WaitingRoom", Application.loadedLevelName);
		Assert.False(GameDefine.bISNonStopMode);
		NoErrors();
	}

	// every note played and a double jump for each letter: the word is whole when the run ends after its last chart
	[Fact]
	public void PetLettersTakenOverTheWholeRoadSpellTheWordAndTheResultGoesToShowTime()
	{
		// Shield Guard keeps the player alive over the whole road, and Buzz drops the letters.
		Lobby(guard: true, pet: true);
		Start();
		GameObject[] hud = UIManager.Instance.GetUIComponent<UIGame>()._AlphabetObject;
		// The third Autoplay argument makes each letter be taken. After 30 s only one letter is
		// lit and the ShowTime flag is still off.
		Autoplay(0, 30f, true);
		Assert.Single(hud, letter => letter.activeSelf);
		Assert.False(GameDefine.goShowTime);
		Autoplay(30f, Road.GetLastTime(), true);
		foreach (GameObject letter in hud)
			Assert.True(letter.activeSelf, letter.name);
		Assert.True(GameDefine.goShowTime);
		// Five seconds past the last chart the result is up with the player alive. This is the end
		// of the road, not a death.
		Until(Road.GetLastTime() + 5f);
		Assert.False(GameDefine.bPlayerDie);
		Assert.Contains("NonStopResult active", Show("UI/NonStopResult"));
		Run("wait 1.1", "click NonStopResult/OK", "wait 0.1");
		Assert.Equal("ShowTime", Application.loadedLevelName);
		// ShowTime is stage number StageMexCount + 1, one past the last counted stage.
		Assert.Equal(GameDefine.StageMexCount + 1, (int)GameDefine.nCurStageNumber);
		Run("wait 4");
		Assert.Equal(eGameState.Play, Gm.GameState);
		NoErrors();
	}

	[Fact]
	public void ShowTimeFromTheInvitationPaysCoinsForHitThievesAndRewardsThem()
	{
		StartToLobby();
		// The invitation box is forced open here rather than reached through play.
		UIManager.Instance.GetNoticeBox().gameObject.SetActive(true);
		UIManager.Instance.GetNoticeBox().ShowEventZoneBox();
		Assert.Contains("\"Enter the ShowTime zone?\"", Show("NoticeBox/Event/NoticeText"));
		// With seed 3 the ShowTime stage picks the showtime_2 chart, as checked after the
		// count-in.
		Random.seed = 3;
		Run("click NoticeBox/Event/OK", "wait 1.1");
		Assert.Equal("ShowTime", Application.loadedLevelName);
		Run("wait 4");
		Assert.Equal("showtime_2", Gm.GetMainManager()._szMusicName);
		Assert.Equal("Fever inactive, value 0\nShowTimeTitle inactive", Show("HUD/Fever", "Game/ShowTimeTitle"));
		// By 2.8 s of music the first four enemy groups stand on the road. Their names and heights
		// are sorted so the check does not depend on spawn order.
		Until(2.8f);
		// floors 4 and 5 bring coin boxes, floors 1 to 3 thieves
		Assert.Equal(new[] { "CoinBox 0.6", "Thief 0", "Thief 0", "Thief 0.2" }, Engine.Roots().Where(g => g.GetComponent<EnemyGroupControl>())
			.Select(g => g.name + " " + g.transform.position.y.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture)).OrderBy(n => n));
		Autoplay(0);
		// Four perfects on hit thieves make 16 coins. The reward box pays them out, taking 14000
		// to 14016.
		Assert.Equal(4, Gm.result.eval_count[(int)EVALUATION.PERFECT]);
		Assert.Contains("text \"16\"", Show("HUD/Gold"));
		Run("wait 3");
		Assert.Equal("Reward active\nCount active, text \"+ 16\"", Show("NoticeBox/Reward", "Reward/Content/Count"));
		Assert.Equal(14016, Pref("GameCoin"));
		Run("click NoticeBox/Reward/Close", "wait 1.1");
		Assert.Equal("WaitingRoom", Application.loadedLevelName);
		NoErrors();
	}

	[Fact]
	public void UpgradeIsRefusedWhenShortOfCoinsAndStopsAtTheTopLevel()
	{
		// The first upgrade is at level 11, and 5999 coins is one short of the 6000 that level 12
		// costs.
		Lobby("011001001", 5999);
		Run("click NonStopPopup/Upgrade", "wait 0.1");
		Assert.Contains("\"Not enough coins.\"", Show("NoticeBox/Confirm/NoticeText"));
		Assert.Equal(5999, Pref("GameCoin"));
		Assert.Equal("011001001", ObscuredPrefs.GetString("MyUpgrade"));
		ObscuredPrefs.SetInt("GameCoin", 6000);
		// Only the first Upgrade click pays: 6000 becomes 0 and the level becomes 12. The second
		// click at the top level changes neither.
		Run("click NoticeBox/Confirm/Close", "click NonStopPopup/Upgrade", "click NonStopPopup/Upgrade");
		Assert.Equal("MyUpgrade0 active, text \"LV.12\"\n_UpgradeLv active, text \"LV.MAX\"\n_UPgradePrice active, text \"\"",
			Show("MyUpgrade0", "_UpgradeLv", "_UPgradePrice"));
		Assert.Equal(0, Pref("GameCoin"));
		Assert.Equal("012001001", ObscuredPrefs.GetString("MyUpgrade"));
		NoErrors();
	}

	[Fact]
	public void EntryFeeIsRefusedWhenShortOfCash()
	{
		// One cash is less than the two the run costs, so the fee is refused and the scene stays
		// in the lobby.
		Lobby(cash: 1);
		Run("click NonStopPopup/Start", "wait 2");
		Assert.Contains("\"Not enough cash.\"", Show("NoticeBox/Confirm/NoticeText"));
		Assert.Equal("WaitingRoom", Application.loadedLevelName);
		Assert.Equal(1, Pref("MyCash"));
		Assert.False(GameDefine.bISNonStopMode);
		NoErrors();
	}

	// each chart's seconds follow the previous chart's last (read as written, on a device with a decimal comma too); the
	// music switches the level at each join, and the run, played to the end, ends with the last chart
	[Fact]
	public void ChainedChartsFollowOneAnotherAndTheRunEndsWithTheLast()
	{
		// Only the save and the start run under the comma culture, because that is where the road
		// reads its charts.
		InCommaCulture(() =>
		{
			Lobby(guard: true);
			Start();
		});
		NonStopMain road = Road;
		// These are the join points: the road's start, the switch to hard, the switch to extra
		// hard, and the last note. Chart i covers the seconds between ends[i] and ends[i + 1].
		float[] ends = { 0f, road._HardChangeTime, road._HardChangeTime + road._EXHardChangeTime, road.GetLastTime() };
		float[][][] parts = { Secs(road._NonStopNomal), Secs(road._NonStopHard), Secs(road._NonStopEXHard) };
		for (int i = 0; i < 3; i++)
		{
			// Each note time in a part is shifted back by that part's start. The result must
			// equal, within 0.001 s, the seconds of one chart of that list, and the part's last
			// note must fall on the next join.
			float[] secs = road._noteInfoList.SelectMany(l => l).Select(n => n._fSec).Where(t => t > ends[i] && t <= ends[i + 1]).Select(t => t - ends[i]).OrderBy(t => t).ToArray();
			Assert.Contains(parts[i], p => p.Length == secs.Length && p.Zip(secs, (a, b) => Mathf.Abs(a - b) < 0.001f).All(x => x));
			Assert.Equal(secs.Max(), ends[i + 1] - ends[i], 3);
		}
		for (int i = 1; i < 3; i++)
		{
			// Around each join the stage level moves from i - 1 to i. Times 0.02 s before and
			// after the join are checked.
			Autoplay(ends[i - 1], ends[i] - 0.1f);
			Until(ends[i] - 0.02f);
			Assert.Equal(i - 1, (int)GameDefine.nCurStageLevel);
			Until(ends[i] + 0.02f);
			Assert.Equal(i, (int)GameDefine.nCurStageLevel);
		}
		// After the last chart the state leaves Play with the player alive and the non-stop result
		// showing.
		Autoplay(ends[2], ends[3]);
		Until(ends[3] + 5f);
		Assert.NotEqual(eGameState.Play, Gm.GameState);
		Assert.False(GameDefine.bPlayerDie);
		Assert.Contains("NonStopResult active", Show("UI/NonStopResult"));
		NoErrors();
	}

	/// <summary>
	/// Turns each chart of a list into its note seconds, one array per chart, using
	/// Harness.ChartSeconds.
	/// </summary>
	static float[][] Secs(TextAsset[] charts)
	{
		return charts.Select(ChartSeconds).ToArray();
	}
}
