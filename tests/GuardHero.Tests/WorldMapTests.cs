/*
 * These tests check how saved stage records decide what the world map and the start panel show.
 * Each test writes records with Record, opens the map from the lobby with OpenMap, then reads item
 * states through Show or clicks them. Some tests restart with StartToLobby(false) so the map is
 * built from the saved records. Fee checks compare GameCoin and MyCash before and after Start, and
 * check the scene index that gets loaded.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;
using static Harness;

// Choosing a stage: the world map, its stage items, the start panel with its unlock rules and fees, the loading.
public class WorldMapTests
{
	// a record as a played stage leaves it (stage is 0-based; its item is "Stage"+(stage+1))
	static void Record(int stage, int level, int stars, int score = 100)
	{
		// SaveStageData takes only stars and score, so the current stage and level statics must be
		// set before calling it.
		GameDefine.nCurStageNumber = stage;
		GameDefine.nCurStageLevel = level;
		GameDefine.SaveStageData(stars, score);
	}

	static void ClearAll(int level)
	{
		// One star is recorded on every stage from 0 up to StageMexCount.
		for (int i = 0; i < GameDefine.StageMexCount; i++) Record(i, level, 1);
	}

	static void OpenMap()
	{
		// Album in the lobby opens the map; three seconds pass before it is checked.
		Assert.Contains("WorldMap active", Harness.Run("click WaitingRoom/Album", "wait 3", "show UI/WorldMap"));
	}

	[Fact]
	public void WorldMapPutsPlayerOnCurrentStageScrolledIntoViewAndTapOpensStartPanel()
	{
		Harness.StartToLobby();
		// Twelve cleared stages make the thirteenth current, so the mark stands on Stage13 and its
		// parent is scrolled to -256.
		for (int i = 0; i < 12; i++) Record(i, GameDefine.eStageLevel.NOMAL, 1);
		// Restarting makes the map read the records back from the save.
		Harness.StartToLobby(false);
		OpenMap();
		Transform mark = Engine.FindAny("WorldMap/_PlayerMark").transform;
		Assert.Equal(Engine.FindAny("WorldMap/Stage13").transform.position, mark.position);
		Assert.Equal(-256f, mark.parent.localPosition.x, 1);
		GameObject player = Engine.FindAny("_PlayerMark/Character_00(Clone)");
		Assert.True(player.activeInHierarchy && player.animation.IsPlaying("Run_legacy"));
		Assert.Contains("StartPanel inactive", Show("StartPanel"));
		Harness.Run("click WorldMap/Stage13");
		Assert.Contains("StartPanel active", Show("StartPanel"));
		Assert.Contains("\"" + GameDefine.dicStageInfoData[12].StageName_EN + "\"", Show("StartPanel/StageTitle"));
		// While the start panel is open, the map's character and the Stage7 boss are hidden.
		Assert.False(player.activeSelf || Engine.FindAny("Stage7/Boss").activeSelf);
		Harness.NoErrors();
	}

	[Fact]
	public void StageItemsShowStarsOfBestLevelAndOpenOnceThePreviousHasARecord()
	{
		Harness.StartToLobby();
		// Each item shows the stars of its best level, with a sprite that differs by level. Stage
		// 1's best is the last one recorded, 1 star; stage 2 shows 2; stage 3 shows 1.
		Record(0, GameDefine.eStageLevel.NOMAL, 3); Record(0, GameDefine.eStageLevel.HARD, 3); Record(0, GameDefine.eStageLevel.EXTREEME, 1);
		Record(1, GameDefine.eStageLevel.NOMAL, 3); Record(1, GameDefine.eStageLevel.HARD, 2);
		Record(2, GameDefine.eStageLevel.NOMAL, 1);
		OpenMap();
		string s = Show("Stage1/Star1", "Stage1/Star2", "Stage2/Star2", "Stage2/Star3", "Stage3/Star1", "Stage3/Star2",
			"Stage4/_Enable_Stage", "Stage4/Star1", "Stage5/_Enable_Stage", "Stage5/_Disable_Stage");
		// Stage4 opens with no stars because stage 3 has a record. Stage5 stays disabled and
		// refuses a click.
		Assert.Equal("Star1 active, sprite hon_w_04, fill 1\nStar2 inactive, sprite , fill 1\n"
			+ "Star2 active, sprite hon_w_22, fill 1\nStar3 inactive, sprite , fill 1\n"
			+ "Star1 active, sprite hon_w_20, fill 1\nStar2 inactive, sprite , fill 1\n"
			+ "_Enable_Stage active\nStar1 inactive, sprite , fill 1\n_Enable_Stage inactive\n_Disable_Stage active", s);
		Assert.Contains("cannot be touched", Harness.Run("click WorldMap/Stage5"));
		Assert.Contains("click WorldMap/Stage4", Harness.Run("click WorldMap/Stage4"));
		Assert.Contains("StartPanel active", Show("StartPanel"));
		Harness.NoErrors();
	}

	[Fact]
	public void StartPanelShowsStageLevelMissionsScoreAndStarsInChosenLanguageAndCloses()
	{
		Harness.StartToLobby();
		Record(0, GameDefine.eStageLevel.NOMAL, 2, 12345);
		OpenMap();
		Harness.Run("click WorldMap/Stage1");
		// Two recorded stars light ClearStar2 but not ClearStar3, and the best score shows a
		// thousands comma.
		Assert.Equal("StageTitle active, text \"Dream Gate\"\nMusicTitle active, text \"First Shift\"\n"
			+ "MusicLevel active, text \"*\"\nMusicPlayTime active, text \"1:24\"\n"
			+ "Mission1 active, text \"Clear the stage\"\nMission2 active, text \"Get 5 Perfects\"\n"
			+ "Mission3 active, text \"Reach a 10 combo\"\nBestScore active, text \"12,345\"\n"
			+ "ClearStar2 active, sprite hon_inplay_59, fill 1\nClearStar3 inactive, sprite hon_inplay_59, fill 1",
			Show("StageTitle", "MusicTitle", "MusicLevel", "MusicPlayTime", "Mission1", "Mission2", "Mission3", "BestScore",
				"ClearStar2", "ClearStar3"));
		// The panel is still open half a second after ExitButton and closed after a full second;
		// the map character and boss return.
		Harness.Run("click StartPanel/ExitButton", "wait 0.5");
		Assert.Contains("StartPanel active", Show("StartPanel"));
		Harness.Run("wait 0.5");
		Assert.Contains("StartPanel inactive", Show("StartPanel"));
		Assert.True(Engine.FindAny("_PlayerMark/Character_00(Clone)").activeSelf && Engine.FindAny("Stage7/Boss").activeSelf);
		Harness.NoErrors();

		// With Country set to Korean and a restart, the same panel shows Korean text.
		ObscuredPrefs.SetInt("Country", (int)SystemLanguage.Korean);
		Harness.StartToLobby(false);
		OpenMap();
		Harness.Run("click WorldMap/Stage1");
		Assert.Contains("\"꿈의 입구\"", Show("StageTitle"));
		Assert.Contains("\"스테이지 클리어\"", Show("Mission1"));
		Harness.NoErrors();
	}

	[Fact]
	public void StartHidesMapShowsLoadingAndLoadsTheStageIndexWithBossFlag()
	{
		Harness.StartToLobby();
		// Six records open Stage7, the boss stage.
		for (int i = 0; i < 6; i++) Record(i, GameDefine.eStageLevel.NOMAL, 1);
		OpenMap();
		Harness.Run("click WorldMap/Stage7", "click StartPanel/StartButton", "wait 0.6");
		// At 0.6 s after Start the map and menu are hidden but loading is not yet shown. By 1.1 s
		// loading shows in scene 2, and a second later scene 9 is loaded.
		Assert.Equal("WorldMap inactive\nTopMenu inactive\nLoading inactive", Show("UI/WorldMap", "UI/TopMenu", "UI/Loading"));
		Harness.Run("wait 0.5");
		Assert.Contains("Loading active", Show("UI/Loading"));
		Assert.Equal(2, Application.loadedLevel);
		Harness.Run("wait 1");
		Assert.Equal(9, Application.loadedLevel);
		Assert.True(GameDefine.bBoss);
		Assert.Equal(6, (int)GameDefine.nCurStageNumber);
		Assert.Equal(GameDefine.eStageLevel.NOMAL, (int)GameDefine.nCurStageLevel);
		// A level-one start spends nothing; coins stay at the fresh 14000.
		Assert.Equal(14000, ObscuredPrefs.GetInt("GameCoin"));
		Harness.NoErrors();
	}

	[Fact]
	public void HardOpensAfterAllNormalAndPreviousHardStarExAfterAllHard()
	{
		Harness.StartToLobby();
		// Twenty normal records leave both locks on. The 21st unlocks NomalButton on Stage1, whose
		// level shows "***" and a ten-perfect mission.
		for (int i = 0; i < 20; i++) Record(i, GameDefine.eStageLevel.NOMAL, 1);
		OpenMap();
		Harness.Run("click WorldMap/Stage1");
		Assert.Equal("Lock active\nLock active", Show("NomalButton/Lock", "HardButton/Lock"));
		Assert.Contains("cannot be touched", Harness.Run("click StartPanel/Level/NomalButton"));
		Assert.Contains("cannot be touched", Harness.Run("click StartPanel/Level/HardButton"));

		Record(20, GameDefine.eStageLevel.NOMAL, 1);
		Harness.Run("click WorldMap/Stage2");
		Assert.Equal("Lock active\nLock active\nMusicLevel active, text \"*\"", Show("NomalButton/Lock", "HardButton/Lock", "MusicLevel"));
		Harness.Run("click WorldMap/Stage1");
		Assert.Equal("Lock inactive\nLock active\nMusicLevel active, text \"***\"\nMission2 active, text \"Get 10 Perfects\"",
			Show("NomalButton/Lock", "HardButton/Lock", "MusicLevel", "Mission2"));
		Harness.Run("click StartPanel/Level/EasyButton");
		Assert.Contains("text \"*\"", Show("MusicLevel"));
		// Stage2's NomalButton opens only once stage 1 has a HARD record.
		Record(0, GameDefine.eStageLevel.HARD, 1);
		Harness.Run("click WorldMap/Stage2");
		Assert.Contains("Lock inactive", Show("NomalButton/Lock"));

		// With every stage cleared on HARD, HardButton opens too, and the panel shows the "*****"
		// level first.
		ClearAll(GameDefine.eStageLevel.HARD);
		Harness.Run("click WorldMap/Stage2");
		Assert.Equal("Lock inactive\nLock inactive\nMusicLevel active, text \"*****\"", Show("NomalButton/Lock", "HardButton/Lock", "MusicLevel"));
		Harness.Run("click StartPanel/Level/NomalButton");
		Assert.Contains("text \"***\"", Show("MusicLevel"));
		Harness.NoErrors();
	}

	[Fact]
	public void HardCostsCoinsAndExCostsCashWhenShortNoticeAndNothingSpent()
	{
		Harness.StartToLobby();
		ClearAll(GameDefine.eStageLevel.NOMAL);
		ClearAll(GameDefine.eStageLevel.HARD);
		ObscuredPrefs.SetInt("MyCash", 1);
		ObscuredPrefs.SetInt("GameCoin", 499);
		OpenMap();
		// The panel starts on its highest open level. With 1 cash, notice 9 appears; after
		// switching to NomalButton with 499 coins, notice 10 appears. Nothing is spent and the
		// loading scene 2 stays.
		Harness.Run("click WorldMap/Stage3", "click StartPanel/StartButton");
		Assert.Contains("\"" + GameDefine.GetLocalText(9) + "\"", Show("NoticeBox/Confirm/NoticeText"));
		Harness.Run("click NoticeBox/Confirm/Close", "click StartPanel/Level/NomalButton", "click StartPanel/StartButton", "wait 2.5");
		Assert.Contains("\"" + GameDefine.GetLocalText(10) + "\"", Show("NoticeBox/Confirm/NoticeText"));
		Assert.Equal(1, ObscuredPrefs.GetInt("MyCash"));
		Assert.Equal(499, ObscuredPrefs.GetInt("GameCoin"));
		Assert.Equal(2, Application.loadedLevel);

		// With 500 coins the start spends all of them, saves the 0-based stage 2 as LastPlayStage,
		// and loads scene 5, the 0-based stage plus 3.
		ObscuredPrefs.SetInt("GameCoin", 500);
		Harness.Run("click NoticeBox/Confirm/Close", "click StartPanel/StartButton", "wait 2.5");
		Assert.Equal(0, ObscuredPrefs.GetInt("GameCoin"));
		Assert.Equal(2, ObscuredPrefs.GetInt("LastPlayStage"));
		Assert.Equal(5, Application.loadedLevel);
		Harness.NoErrors();

		// Two cash pay for the EXTREEME level of stage 1, leaving 0, and scene 3 is loaded.
		ObscuredPrefs.SetInt("MyCash", 2);
		Harness.StartToLobby(false);
		OpenMap();
		Harness.Run("click WorldMap/Stage1", "click StartPanel/StartButton", "wait 2.5");
		Assert.Equal(0, ObscuredPrefs.GetInt("MyCash"));
		Assert.Equal(GameDefine.eStageLevel.EXTREEME, (int)GameDefine.nCurStageLevel);
		Assert.Equal(3, Application.loadedLevel);
		Harness.NoErrors();
	}
}
