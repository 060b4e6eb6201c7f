/*
 * Plays single stages through the harness and checks what UIGameResult shows and saves. That
 * covers the bonused score, exp and level, coins, star records, rank scores, reward notices and
 * the Confirm, Back and Retry buttons. Lobby writes a save with earlier stages recorded through
 * Record. Go starts a stage, then Autoplay, Until and health changes shape the run. ToResult steps
 * frames until the result UI is up, and every check after that reads the screen, the prefs or the
 * popup list.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;
using static Harness;

// The stage result (UIGameResult) after stages played with the charts of NoteData: note_normal has 12 enemies, a coin
// and a star; its perfect play meets stage 1's and stage 12's three missions. Stage 12 is a "***" stage (exp x2).
public class ResultTests
{

	// a save at this level and exp with the stages before `cleared` cleared (1 star), tutorial done
	static void Lobby(int level, int exp, int cleared = 0)
	{
		// The first start gives a save to write into, and StartToLobby(false) brings the lobby up
		// again on the new records.
		StartToLobby();
		ObscuredPrefs.SetInt("Tutorial", 31);
		ObscuredPrefs.SetInt("PlayerLv", level);
		ObscuredPrefs.SetInt("PlayerExp", exp);
		// Stages 0 to cleared - 1 each get one star and a score of 100. With cleared 12, stage 12
		// is the next to play.
		for (int i = 0; i < cleared; i++) Record(i, 1, 100);
		StartToLobby(false);
	}

	static void Record(int stage, int stars, int score)
	{
		// SaveStageData writes for the current stage number, so the number has to be set first.
		GameDefine.nCurStageNumber = stage;
		GameDefine.SaveStageData(stars, score);
	}

	static void ToResult()
	{
		// Frames are stepped, at most 300 of them, until the result UI shows. The assert fails the
		// test if it never does.
		for (int i = 0; i < 300 && !UIManager.Instance.IsShowUI(UIManager.eUI.UI_GameResult); i++) Engine.Frame();
		Assert.True(UIManager.Instance.IsShowUI(UIManager.eUI.UI_GameResult));
	}

	// stage 1 until the first miss kills the player, at 3.3 s of music
	static void DieEarly()
	{
		Go(1, true);
		Gm.playerController.health = 5f;
		Until(30f);
		ToResult();
	}

	static void PlayPerfect(int stage)
	{
		Go(stage, true);
		Autoplay(0);
		ToResult();
	}

	[Fact]
	public void ClearShowsBonusedScoreExpStarsJudgementsRewardsAndSavesTheRecordThenConfirmGoesToLobby()
	{
		Lobby(2, 140, 12);
		PlayPerfect(12);
		float raw = Gm.result.score;
		// At level 2 the bonus is 1%, added before truncation, so a raw 10000 gives 10100, shown
		// as "10,100".
		string score = string.Format("{0:n0}", (int)(raw + raw * 0.01f));
		// Stage 12 doubles exp: 140 plus twice the music seconds, truncated. The test expects this
		// to reach level 3.
		int exp = 140 + (int)(Gm.GetBGMManager().GetCurMusicTime() * 2f);
		Assert.Equal("Score active, text \"0\"\nLevelBonus active, text \"Level Bonus 1%\"\nGold active, text \"60\"\n"
			+ "MaxCombo active, text \"12\"\nPerfect active, text \"12\"\nMiss active, text \"0\"\nAllPerfect active\n"
			+ "Star3 active, sprite hon_inplay_59, fill 1\nStarMission2 active, text \"Get 5 Perfects\"\nBlockBG inactive",
			Show("GameResult/Score", "LevelBonus", "GameResult/Gold", "MaxCombo", "GameResult/Perfect", "GameResult/Miss",
				"AllPerfect", "Grade/Star3", "Grade/StarMission2", "BlockBG"));
		Run("wait 1.1");
		// The score shows 0 at first and has its final value after 1.1 s, when BlockBG is also up.
		// The score is sent once to the rank list.
		Assert.Equal("Score active, text \"" + score + "\"\nBlockBG active\nExp active, sprite , fill 0.25",
			Show("GameResult/Score", "BlockBG", "GameResult/Exp"));
		Assert.Equal(score.Replace(",", ""), GPGSManager.Instance._rankScoreList.Single().ToString());
		// 60 coins are added to 14000. The star record is "300" followed by the score digits.
		Assert.Equal(new[] { exp, 3, 14060 }, new[] { Pref("PlayerExp"), Pref("PlayerLv"), Pref("GameCoin") });
		Assert.Equal("300" + score.Replace(",", ""), ObscuredPrefs.GetString("StarNum12"));

		// all-perfect cash ("***") and first 3-star cash show on the result screen and are credited as they show
		Assert.Contains("\"All Perfect bonus!\"", Show("NoticeBox/Reward/NoticeText"));
		// The all-perfect reward brings cash from 100 to 110, and the 3-star reward shown next
		// brings it to 115.
		Assert.Equal(110, Pref("MyCash"));
		Run("click NoticeBox/Reward/Close", "wait 0.1");
		Assert.Contains("\"3 stars! You got 5 cash.\"", Show("NoticeBox/Reward/NoticeText"));
		Assert.Equal(115, Pref("MyCash"));
		Run("click NoticeBox/Reward/Close", "click GameResult/ConfirmButton", "wait 3");
		Assert.Equal("WaitingRoom", Application.loadedLevelName);

		// the first clear: Sido's word and the clear message in the lobby; the top menu has the new level
		Assert.Equal("NoticeText active, text \"The Clockwork Giant is next!\"\n_playerLevelLabel active, text \"3\"\n"
			+ "_ExpSlider active, value 0.25", Show("NoticeBox/Sido/NoticeText", "_playerLevelLabel", "_ExpSlider"));
		Run("click NoticeBox/Sido/Close", "wait 0.1");
		Assert.Contains("\"Stage clear! The next stage is open.\"", Show("NoticeBox/Confirm/NoticeText"));
		Run("click NoticeBox/Confirm/Close", "click WaitingRoom/Album", "wait 3", "click WorldMap/Stage13");
		// The map's Stage13 entry shows three stars and the stage's best score, and Stage14 is
		// open.
		Assert.Equal("Star3 active, sprite hon_w_20, fill 1\n_Enable_Stage active\nBestScore active, text \"" + score + "\"",
			Show("Stage13/Star3", "Stage14/_Enable_Stage", "StartPanel/BestScore"));
		NoErrors();
	}

	[Fact]
	public void DeathShowsGameOverAddsTheCoinsSavesNoRecordAndBackGoesToLobby()
	{
		Lobby(1, 0);
		Go(1, true);
		// Ten and a half seconds of perfect play, then health 5 so the next miss ends the run,
		// give a combo of 6 and one miss.
		Autoplay(0, 10.5f);
		Gm.playerController.health = 5f;
		Until(30f);
		ToResult();
		Assert.True(GameDefine.bPlayerDie);
		Assert.Equal("Grade inactive\nGold active, text \"34\"\nMaxCombo active, text \"6\"\nMiss active, text \"1\"",
			Show("GameResult/Grade", "GameResult/Gold", "MaxCombo", "GameResult/Miss"));
		// A death still pays its 34 coins and 11 exp. It writes no star record and no rank score,
		// and opens no popups.
		Assert.Equal(new[] { 14034, 11 }, new[] { Pref("GameCoin"), Pref("PlayerExp") });
		Assert.False(ObscuredPrefs.HasKey("StarNum1"));
		Assert.Empty(GPGSManager.Instance._rankScoreList);
		Assert.Empty(UIManager.Instance._PopupList);
		Run("wait 1.1", "click GameResult/BackButton", "wait 3");
		Assert.Equal("WaitingRoom", Application.loadedLevelName);
		Assert.Contains("GameResult inactive", Show("UI/GameResult"));
		NoErrors();
	}

	[Fact]
	public void RetryReplaysTheStageFromItsCountIn()
	{
		Lobby(1, 0);
		PlayPerfect(1);
		Assert.Contains("AllPerfect active", Show("AllPerfect"));
		Run("wait 1.1", "click GameResult/RetryButton", "wait 0.1");
		// Retry reloads the stage's scene with the result hidden and the count-in at 3. After 4 s
		// the state is Play with the music near 0 and the player alive.
		Assert.Equal("Stage2", Application.loadedLevelName);
		Assert.Equal("GameResult inactive\nCounter active, text \"3\"", Show("UI/GameResult", "Game/Counter"));
		Assert.Equal(eGameState.Wait, Gm.GameState);
		Run("wait 4");
		Assert.Equal(eGameState.Play, Gm.GameState);
		Assert.InRange(Now, 0f, 0.1f);
		Assert.False(GameDefine.bPlayerDie);
		// the retried run dies at its first miss: its result starts clean
		Gm.playerController.health = 5f;
		Until(30f);
		ToResult();
		// The score starts at 0 again, all-perfect is off, and BlockBG waits 1.1 s as before.
		Assert.Equal("Score active, text \"0\"\nAllPerfect inactive\nBlockBG inactive", Show("GameResult/Score", "AllPerfect", "BlockBG"));
		Run("wait 1.1");
		Assert.Contains("BlockBG active", Show("BlockBG"));
		NoErrors();
	}

	[Fact]
	public void WorseRunNeverLowersStarsOrBestScore()
	{
		Lobby(1, 0);
		// A 3-star, 99999 record is written before a worse run that dies after 9.5 s.
		Record(1, 3, 99999);
		Go(1, true);
		Autoplay(0, 9.5f);
		Until(30f);
		ToResult();
		// The third star is hidden on screen, and the saved "30099999" stays as it was.
		Assert.Equal("Star2 active, sprite hon_inplay_59, fill 1\nStar3 active, sprite hon_inplay_59, fill 1, hidden",
			Show("Grade/Star2", "Grade/Star3"));
		Assert.Equal("30099999", ObscuredPrefs.GetString("StarNum1"));
		Assert.Empty(UIManager.Instance._PopupList);
		NoErrors();
	}

	[Fact]
	public void FirstThreeStarClearIsRewardedOnce()
	{
		Lobby(1, 0);
		// With two stars recorded, the first perfect run pays 5 cash: 100 to 105.
		Record(1, 2, 100);
		PlayPerfect(1);
		Run("wait 0.1");
		Assert.Contains("\"3 stars! You got 5 cash.\"", Show("NoticeBox/Reward/NoticeText"));
		Assert.Empty(UIManager.Instance._PopupList);
		// The retried perfect run shows no notice, so cash stays at 105.
		Run("click NoticeBox/Reward/Close", "wait 1", "click GameResult/RetryButton", "wait 4.1");
		Autoplay(0);
		ToResult();
		Run("wait 1");
		Assert.Contains("NoticeBox inactive", Show("UI/NoticeBox"));
		Assert.Equal(105, Pref("MyCash"));
		Assert.StartsWith("3", ObscuredPrefs.GetString("StarNum1"));
		NoErrors();
	}

	[Fact]
	public void LevelUpAtTheTablesExp()
	{
		// DieEarly adds 3 exp, the whole seconds of its 3.3 s run. So 1896 becomes 1899 at level
		// 9, while 1897 becomes 1900 and gives level 10.
		Lobby(9, 1896);
		DieEarly();
		Assert.Equal(new[] { 1899, 9 }, new[] { Pref("PlayerExp"), Pref("PlayerLv") });
		Assert.Empty(UIManager.Instance._PopupList);

		Lobby(9, 1897);
		DieEarly();
		Assert.Equal(new[] { 1900, 10 }, new[] { Pref("PlayerExp"), Pref("PlayerLv") });
		// The level-up notice and effect come 1.1 s into the result, and the effect is gone 3 s
		// later.
		Run("wait 1.1");
		Assert.Contains("\"Level 10! You are a veteran guard now.\"", Show("NoticeBox/Confirm/NoticeText"));
		Assert.Contains("LevelUpEffect(Clone) active", Show("UI/LevelUpEffect(Clone)"));
		Run("wait 3");
		Assert.Contains("no object", Show("UI/LevelUpEffect(Clone)"));
		NoErrors();
	}
}
