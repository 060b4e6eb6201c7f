/*
 * Drives the figure shelf through typed taps, drags and waits on a save built by OpenShelf, then
 * reads labels, sprites, tints and the ObscuredPrefs records the game writes. The MyFigures record
 * holds one digit per figure, its level, with 0 for not owned: buying figure 1 turns 100000 into
 * 110000, and a level up of figure 0 turns it into 200000. Plates are clones of one prefab, so
 * their paths carry an index after #, the same index as the figure they show. Most tests open the
 * shelf on a new save, so nothing carries over from an earlier test.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;
using static Harness;

// The figure shelf from the lobby: carousel, plates and locks, buying, selecting, the description and level up.
public class FigureTests
{
	/// <summary>
	/// Path prefix for the plates; the tests append a #n suffix to pick the plate of figure n.
	/// </summary>
	const string Plate = "Plates/figureBottom(Clone)/";

	// A save past the tutorial with the given records ("key=value"), then the lobby and the camera's walk to the shelf.
	static void OpenShelf(params string[] save)
	{
		// StartWithSave puts the tutorial past its end (31), writes the StarNum and MyFigures
		// entries as strings and the rest as ints, and then boots.
		StartWithSave(save);
		Harness.Run("click WaitingRoom/Figure", "wait 3");
	}

	[Fact]
	public void ShelfHoldsEveryFigureDragsTapsAndCloses()
	{
		// PlayerLv=3 opens figure 2 and StarNum2=1000 opens figure 1, the records the lock cases
		// below name, while figure 5 stays locked.
		OpenShelf("PlayerLv=3", "StarNum2=1000");
		Assert.Contains("FigureShelf active", Show("FigureShelf"));
		// There is no Character_06, so the shelf ends at the sixth figure.
		Assert.Contains("no object", Show("CharacterSelector/Character_06"));
		// the centred figure lit, the other open ones dim, the locked ones dark
		string tints = Show("Character_00/Body", "Character_01/Body", "Character_05/Body");
		// Bodies are tinted by state: 0.31 grey for the centred figure, 0.12 for an open one off
		// centre, and black for a locked one. The prefix is stripped so that the three lines
		// compare as one string.
		Assert.Contains("color 0.31 0.31 0.31\ncolor 0.12 0.12 0.12\ncolor 0 0 0", tints.Replace("Body active, ", ""));
		// a drag to the left brings the next figure to the centre; a tap on the centre opens it
		Harness.Run("press FigureShelf/Touch", "drag FigureShelf/Touch -300 0", "drag FigureShelf/Touch -300 0", "release FigureShelf/Touch", "wait 0.5", "click FigureShelf/Touch", "wait 0.5");
		Assert.Contains("\"Shield Guard\"", Show("FigureDescription/_nameLabel"));
		// a tap on the figure to the right scrolls to it
		Harness.Run("click FigureDescription/Back", "wait 0.5", "click FigureShelf/Touch 170 0", "wait 0.5", "click FigureShelf/Touch", "wait 0.5");
		Assert.Contains("\"Star Guard\"", Show("FigureDescription/_nameLabel"));
		Harness.Run("click FigureDescription/Back", "wait 0.5", "click TopMenu/Home", "wait 2");
		// Home closes both shelf objects and brings back the lobby after a two-second walk.
		Assert.Contains("FigureShelf inactive\nCharacterSelector inactive\nWaitingRoom active", Show("FigureShelf", "CharacterSelector", "WaitingRoom"));
		Harness.NoErrors();
	}

	[Fact]
	public void PlatesShowFigureLevelPriceAndButtons()
	{
		// This save owns figures 0 and 1, with 0 selected by default. PlayerLv 3 opens figure 2
		// and StarNum6 opens figure 3, so their plates show prices instead of locks.
		OpenShelf("MyFigures=110000", "PlayerLv=3", "StarNum2=1000", "StarNum6=0100");
		string guard = Show(Plate + "nameLabel#0", Plate + "abilityLabel#0", Plate + "healthLabel#0", Plate + "levelLabel#0",
			Plate + "expBar/Bar1#0", Plate + "expBar/Bar2#0", Plate + "selectedBtn#0", Plate + "selectBtn#0", Plate + "buyBtn#0");
		// The selected figure shows only selectedBtn. selectBtn and buyBtn are inactive, and the
		// second exp bar is hidden at Lv.1.
		Assert.Equal("nameLabel active, text \"Guard\"\nabilityLabel active, text \"+1 coins on each Perfect\"\nhealthLabel active, text \"100\"\n"
			+ "levelLabel active, text \"Lv.1\"\nBar1 active, sprite , fill 1\nBar2 inactive, sprite , fill 1\n"
			+ "selectedBtn active\nselectBtn inactive, sprite , fill 1\nbuyBtn inactive", guard);
		Assert.Contains("selectBtn active", Show(Plate + "selectBtn#1"));
		// Figure 2 costs 12,000 coins and figure 3 costs 30 cash. The icon sprite shows which
		// currency applies.
		Assert.Contains("text \"12,000\"\n_BuyIcon active, sprite char_coin\nbuyBtn active", Show(Plate + "PriceLabel#2", Plate + "_BuyIcon#2", Plate + "buyBtn#2").Replace(", fill 1", ""));
		Assert.Contains("text \"30\"\n_BuyIcon active, sprite char_cash", Show(Plate + "PriceLabel#3", Plate + "_BuyIcon#3"));
		// Figure 5 has no record in this save, so its lock and its level text stay up and it shows
		// no buy button.
		Assert.Contains("LockBG active\nLockText active, text \"Reach level 8 to unlock.\"\nbuyBtn inactive", Show(Plate + "LockBG#5", Plate + "LockBG/LockText#5", Plate + "buyBtn#5"));
		Harness.NoErrors();
	}

	[Fact]
	public void BuyingTakesCoinsOwnsAndSelectsTheFigure()
	{
		// The save starts with 14,000 coins. Figure 1's price of 5,000 leaves 9,000.
		OpenShelf("StarNum2=1000");
		Harness.Run("click FigureShelf/Touch 170 0", "wait 0.5", "click " + Plate + "buyBtn#1");
		Assert.Contains("text \"5,000\"", Show("NoticeBox/_SalePriceText"));
		// The 3.4 s wait lets the purchase finish before the records are read. The bought figure
		// also becomes the selected one.
		Harness.Run("click NoticeBox/Figure/OK", "wait 3.4");
		Assert.Equal(9000, ObscuredPrefs.GetInt("GameCoin"));
		Assert.Equal("110000", ObscuredPrefs.GetString("MyFigures"));
		Assert.Equal(1, ObscuredPrefs.GetInt("SelectedFigureID"));
		Assert.Contains(GameDefine.GetLocalText(1), Show("NoticeBox/Popup/NoticeText"));
		Assert.Contains("levelLabel active, text \"Lv.1\"\nbuyBtn inactive", Show(Plate + "levelLabel#1", Plate + "buyBtn#1"));
		Harness.NoErrors();
	}

	[Fact]
	public void SelectingChangesTheLobbyCharacterAndClosesTheShelf()
	{
		OpenShelf("MyFigures=110000", "StarNum2=1000");
		// selectBtn writes both SelectedFigureID and LobbyCharacterID. The five-second wait lets
		// the camera return to the lobby.
		Harness.Run("click FigureShelf/Touch 170 0", "wait 0.5", "click " + Plate + "selectBtn#1", "wait 5");
		Assert.Equal(1, ObscuredPrefs.GetInt("SelectedFigureID"));
		Assert.Equal(1, ObscuredPrefs.GetInt("LobbyCharacterID"));
		Assert.Contains("WaitingRoom active\nLobbyCharacter active", Show("WaitingRoom", "LobbyCharacter"));
		// A restart on the kept save checks that the choice is loaded back into _playerInfo.
		Harness.StartToLobby(false);
		Assert.Equal(1, (int)GameDefine._playerInfo.PlayerSelectFigure);
		Harness.NoErrors();
	}

	[Fact]
	public void DescriptionShowsNowAndNextLevelAndLevelsUp()
	{
		// With no records, figure 0 is at Lv.1 and there are 14,000 coins.
		OpenShelf();
		Harness.Run("click FigureShelf/Touch", "wait 0.5");
		string labels = Show("_healthLabel", "_healthLabel1", "_abilityLable1", "_levelLabel", "_SkillScript", "_FullLevelGift", "_LevelPrice");
		// The current and next level appear side by side: health goes from 100 to 110, the next
		// ability gives +2 coins, the full-level gift is +10 and the price is 500 coins.
		foreach (string text in new[] { "\"100\"", "\"110\"", "\"+2 coins on each Perfect\"", "\"Lv.1\"", "\"Collects extra coins on every Perfect.\"", "\"+10\"", "\"500\"" })
			Assert.Contains(text, labels);
		Harness.Run("click FigureDescription/LevelUp", "wait 1");
		// The coins are 14,000 less the 500 price. The first digit of MyFigures goes from 1 to 2,
		// and the next price doubles to 1,000.
		Assert.Equal(13500, ObscuredPrefs.GetInt("GameCoin"));
		Assert.Equal("200000", ObscuredPrefs.GetString("MyFigures"));
		Assert.Contains("\"Lv.2\"\n_LevelPrice active, text \"1,000\"", Show("_levelLabel", "_LevelPrice"));
		Harness.Run("click FigureDescription/Back", "wait 0.5");
		// Back refreshes the plate, which now shows Lv.2 as well.
		Assert.Contains("FigureShelf active\nFigureDescription inactive\nlevelLabel active, text \"Lv.2\"", Show("FigureShelf", "FigureDescription", Plate + "levelLabel#0"));
		Harness.NoErrors();
	}

	// each lock type: closed by a record short of it, opened by the record it names
	[Theory]
	[InlineData(1, "StarNum2", "0110", "1000")]
	[InlineData(2, "PlayerLv", "2", "3")]
	[InlineData(3, "StarNum6", "3030", "0100")]
	[InlineData(4, "StarNum13", "3300", "0010")]
	public void LockFollowsItsRecord(int figure, string key, string shortOf, string met)
	{
		// The shortOf value is too little and the met value is enough. Each OpenShelf clears the
		// save, so the second save does not inherit anything from the first.
		OpenShelf(key + "=" + shortOf);
		// A locked figure shows its row's lock text from dicCharacterInfo and a black body.
		Assert.Contains("LockBG active\nLockText active, text \"" + GameDefine.dicCharacterInfo[figure].szLockText_EN + "\"\ncolor 0 0 0",
			Show(Plate + "LockBG#" + figure, Plate + "LockBG/LockText#" + figure, "Character_0" + figure + "/Body").Replace("Body active, ", ""));
		OpenShelf(key + "=" + met);
		Assert.Contains("LockBG inactive\nLockText inactive", Show(Plate + "LockBG#" + figure, Plate + "LockBG/LockText#" + figure));
		// Once a figure is unlocked but not owned, its plate offers the buy button.
		Assert.Contains("buyBtn active", Show(Plate + "buyBtn#" + figure));
		Harness.NoErrors();
	}

	[Fact]
	public void PurchaseShortOfCoinsOrCashIsRefused()
	{
		// 4,999 coins is one short of figure 1's 5,000, and 29 cash is one short of figure 3's 30.
		// StarNum6 opens figure 3 so that its buy button can be reached.
		OpenShelf("GameCoin=4999", "MyCash=29", "StarNum2=1000", "StarNum6=0100");
		Harness.Run("click FigureShelf/Touch 170 0", "wait 1", "click " + Plate + "buyBtn#1", "click NoticeBox/Figure/OK");
		// Text 10 answers too few coins, and text 9 answers too little cash.
		Assert.Contains(GameDefine.GetLocalText(10), Show("NoticeBox/Confirm/NoticeText"));
		// Two more taps to the right move from figure 1 to figure 3.
		Harness.Run("click NoticeBox/Confirm/Close", "click FigureShelf/Touch 170 0", "wait 1", "click FigureShelf/Touch 170 0", "wait 1",
			"click " + Plate + "buyBtn#3", "click NoticeBox/Figure/OK");
		Assert.Contains(GameDefine.GetLocalText(9), Show("NoticeBox/Confirm/NoticeText"));
		// Neither refusal changes the coins, the cash or MyFigures.
		Assert.Equal(4999, ObscuredPrefs.GetInt("GameCoin"));
		Assert.Equal(29, ObscuredPrefs.GetInt("MyCash"));
		Assert.Equal("100000", ObscuredPrefs.GetString("MyFigures"));
		Harness.NoErrors();
	}

	[Fact]
	public void LevelUpStopsAtEightAndNeedsCoins()
	{
		// Figure 0 is at Lv.7 with 11,500 coins. The step to Lv.8 costs 11,000 and leaves 500.
		OpenShelf("MyFigures=700000", "GameCoin=11500");
		Harness.Run("click FigureShelf/Touch", "wait 0.5", "click FigureDescription/LevelUp", "wait 1", "click FigureDescription/LevelUp");
		Assert.Equal("800000", ObscuredPrefs.GetString("MyFigures"));
		Assert.Equal(500, ObscuredPrefs.GetInt("GameCoin"));
		// At Lv.8 the price reads MAX, and the second tap opens no notice and spends nothing.
		Assert.Contains("\"Lv.8\"\n_LevelPrice active, text \"MAX\"\nNoticeBox inactive", Show("_levelLabel", "_LevelPrice", "NoticeBox"));

		// Lv.2 costs 1,000, so 999 coins is refused with text 10 and nothing changes.
		OpenShelf("MyFigures=200000", "GameCoin=999");
		Harness.Run("click FigureShelf/Touch", "wait 0.5", "click FigureDescription/LevelUp");
		Assert.Contains(GameDefine.GetLocalText(10), Show("NoticeBox/Confirm/NoticeText"));
		Assert.Equal(999, ObscuredPrefs.GetInt("GameCoin"));
		Assert.Equal("200000", ObscuredPrefs.GetString("MyFigures"));
		Harness.NoErrors();
	}

	// tutorial steps 5 to 16 on these screens: each guide's tap moves the step on
	[Fact]
	public void TutorialWalksThroughShelfDescriptionAndLevelUp()
	{
		Harness.NewProcess();
		ObscuredPrefs.SetInt("Tutorial", 4);
		Harness.StartToLobby(false);
		// From step 4, closing the message and tapping the first guide walks the camera to the
		// shelf. Three more messages follow.
		Harness.Run("click Sido/Close", "wait 0.1", "click Guard1(Clone)/Button", "wait 3");
		for (int i = 0; i < 3; i++) Harness.Run("click Sido/Close", "wait 0.1");
		Harness.Run("click Guard2_EN(Clone)/Button", "wait 0.1", "click Sido/Close", "wait 0.1", "click Sido/Close", "wait 0.1", "click Guard3(Clone)/Button", "wait 0.1");
		// By this point the guided level up has raised figure 0 to Lv.2.
		Assert.Equal("200000", ObscuredPrefs.GetString("MyFigures"));
		Harness.Run("click Sido/Close", "wait 0.1", "click Sido/Close", "wait 0.1", "click Guard4(Clone)/Button", "wait 0.1");
		Assert.Equal(15, ObscuredPrefs.GetInt("Tutorial"));
		// The pet guide returns to the lobby, where the step reaches 17.
		Harness.Run("click PetGuard3(Clone)/Button", "wait 2.5");
		Assert.Contains("WaitingRoom active", Show("WaitingRoom"));
		Assert.Equal(17, ObscuredPrefs.GetInt("Tutorial"));
		Harness.NoErrors();
	}
}
