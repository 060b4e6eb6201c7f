/*
 * Exercises the pet shelf and the shops through the harness, starting each test from a save made
 * of "key=value" records. Shelf tests open the lobby, then the shelf, and drive the carousel,
 * plates, book, gacha and pet description by clicks, drags and waits. Each test ends by checking
 * the saved MyPets, GameCoin, MyCash, SelectedPetID and Tutorial records, with notices matched
 * against GameDefine's local texts. Draw uses the shop ships, so the shelf must already be open
 * when it is called. The saved MyPets string comes back 25 characters long, three zeros longer
 * than the 22 written.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;
using static Harness;

// The pet shelf from the lobby: carousel and plates, selecting, the book, the gacha, the description; the shop.
public class PetShopTests
{
	/// <summary>
	/// One digit per pet id, indexed from 0, each digit being the pet's level and 0 meaning not
	/// owned.
	/// </summary>
	const string Pets = "0030000100010000000000";  // pets 2 (level 3), 7 and 11

	// A save past the tutorial with Pets, pet 7 selected, and the given records ("key=value"), then the lobby.
	static void Lobby(params string[] save)
	{
		// The test's records come after the defaults. Tests that pass their own MyPets, such as
		// the empty set in the gacha test, rely on that later record being the one the save ends
		// with.
		StartWithSave(new[] { "MyPets=" + Pets, "SelectedPetID=7" }.Concat(save).ToArray());
	}

	static void OpenShelf(params string[] save)
	{
		Lobby(save);
		// The 2.1 s wait covers the move from the lobby to the shelf.
		Harness.Run("click WaitingRoom/Pet", "wait 2.1");
	}


	static void Draw(string ship)
	{
		// Opens the shop from the shelf and picks the Coin or Cash ship. The 3.7 s wait covers the
		// draw before its popup or notice is read.
		Harness.Run("click PetShelf/SBShop", "click petShop/" + ship, "wait 3.7");
	}

	[Fact]
	public void ShelfOpensOnTheSelectedPetWithPlatesDragsTapsAndCloses()
	{
		OpenShelf();
		// Three owned pets give the carousel the entries 0 to 2 and no fourth.
		Assert.Contains("no object", Show("PetSelector/3"));
		string plate = Show("Plates/2/_PetName", "Plates/2/_PetSkill", "Plates/2/_PetLevel", "Plates/2/_PetLevelBar/Bar3", "Plates/2/_PetLevelBar/Bar4", "Plates/2/Star1", "Plates/2/selectBtn/Text");
		foreach (string s in new[] { "\"Peep\"", "\"7% chance of a shield when hit\"", "\"LV 3\"", "Bar3 active", "Bar4 inactive", "Star1 active", "\"Select\"" })
			Assert.Contains(s, plate);
		// Pet 7, at level 7, shows two stars, and its plate swaps the Select button for a Selected
		// label.
		Assert.Contains("Star2 active\nselectBtn inactive\nText active, text \"Selected\"", Show("Plates/7/Star2", "Plates/7/selectBtn", "Plates/7/selectedBtn/Text"));
		// the selected pet (the second) is centred and lit; a drag to the left brings the third
		Assert.Contains("color 0.12 0.12 0.12\nBody active, color 0.31", Show("PetSelector/0/Body", "PetSelector/1/Body"));
		// Two drags of 300 px to the left move the carousel one place, so pet 11, the third owned,
		// becomes lit.
		Harness.Run("press PetShelf/Touch", "drag PetShelf/Touch -300 0", "drag PetShelf/Touch -300 0", "release PetShelf/Touch", "wait 0.5");
		Assert.Contains("color 0.31", Show("PetSelector/2/Body"));
		// a tap on the pet to the left scrolls to it, a tap on the centred one opens it
		Harness.Run("click PetShelf/Touch -170 0", "wait 0.5", "click PetShelf/Touch", "wait 0.5");
		Assert.Contains("\"Dudu\"", Show("FigureDescription/_nameLabel"));
		Harness.Run("click FigureDescription/Back", "wait 0.5", "click TopMenu/Home", "wait 2.1");
		Assert.Contains("PetShelf inactive\nPetSelector inactive\nLobby active\nWaitingRoom active", Show("UI/PetShelf", "PetSelector", "Lobby", "UI/WaitingRoom"));
		Harness.NoErrors();
	}

	[Fact]
	public void SelectedPetFollowsTheLobbyCharacterAndIsSaved()
	{
		OpenShelf();
		// Selecting pet 11 saves it and returns to the lobby, where its figure appears.
		Harness.Run("click Plates/11/selectBtn", "wait 2.2");
		Assert.Equal(11, ObscuredPrefs.GetInt("SelectedPetID"));
		Assert.Contains("WaitingRoom active\nPet_11(Clone) active", Show("UI/WaitingRoom", "Pet_11(Clone)"));
		Harness.Run("click WaitingRoom/Pet", "wait 2.1");
		Assert.Contains("selectedBtn active\nselectBtn active", Show("Plates/11/selectedBtn", "Plates/7/selectBtn"));
		// Clicking the Selected button of the pet already chosen only closes the shelf.
		Harness.Run("click Plates/11/selectedBtn", "wait 2.1");
		Assert.Contains("PetShelf inactive\nWaitingRoom active", Show("UI/PetShelf", "UI/WaitingRoom"));
		// The lobby is restarted to show that the choice is read back from the save.
		Harness.StartToLobby(false);
		Assert.Equal(11, (int)GameDefine._playerInfo.PlayerSelectPet);
		Assert.Contains("Pet_11(Clone) active", Show("Pet_11(Clone)"));
		Harness.NoErrors();
	}

	[Fact]
	public void PetBookOpensAndClosesInTheCurrentLanguage()
	{
		OpenShelf();
		Harness.Run("click PetShelf/Book");
		Assert.Contains("En_PetBook active\nKo_PetBook inactive", Show("En_PetBook", "Ko_PetBook"));
		Harness.Run("click En_PetBook/Close");
		Assert.Contains("En_PetBook inactive", Show("En_PetBook"));
		// The Country record picks the book's language. With Korean the Korean book opens and gets
		// the StartAni trigger.
		OpenShelf("Country=" + (int)SystemLanguage.Korean);
		Harness.Run("click PetShelf/Book");
		Assert.Contains("Ko_PetBook active\nEn_PetBook inactive", Show("Ko_PetBook", "En_PetBook"));
		Assert.Equal("StartAni", GameObject.Find("PetShelf/Ko_PetBook").GetComponent<Animator>().lastTrigger);
		Harness.Run("click Ko_PetBook/Close");
		Assert.Contains("Ko_PetBook inactive", Show("Ko_PetBook"));
		Harness.NoErrors();
	}

	// a first pet for coins (1 to 12), then one for cash (13 to 21), each owned, saved and added to the shelf
	[Fact]
	public void GachaForCoinsOrCashGivesANewPet()
	{
		OpenShelf("MyPets=0000000000000000000000");
		// A fixed seed keeps the draws the same on every run.
		UnityEngine.Random.seed = 1;
		Draw("Coin");
		string pets = ObscuredPrefs.GetString("MyPets");
		int coin = pets.IndexOf('1');
		Assert.InRange(coin, 1, 12);
		// A coin draw costs 3500 coins, 14000 to 10500, and gives a pet between 1 and 12 at level
		// 1.
		Assert.Equal(10500, ObscuredPrefs.GetInt("GameCoin"));
		Assert.Contains("\"" + GameDefine.dicPetInfo[coin].PetName_EN + "\"", Show("GachaPopup/GachaPetName"));
		// The first pet owned takes carousel entry 0, so the cash pet that follows takes entry 1.
		Assert.Contains("0 active\n_PetLevel active, text \"LV 1\"", Show("PetSelector/0", "Plates/" + coin + "/_PetLevel"));
		Harness.Run("click GachaPopup/Close");
		Draw("Cash");
		int cash = ObscuredPrefs.GetString("MyPets").LastIndexOf('1');
		Assert.InRange(cash, 13, 21);
		// A cash draw costs 45 cash, 100 to 55, and gives a pet between 13 and 21.
		Assert.Equal(55, ObscuredPrefs.GetInt("MyCash"));
		Assert.Contains("1 active\nGachaPopup active", Show("PetSelector/1", "GachaPopup"));
		Harness.Run("click GachaPopup/Close");
		Assert.Contains("GachaPopup inactive\nTopMenu active", Show("GachaPopup", "UI/TopMenu"));
		Harness.NoErrors();
	}

	// tutorial steps 17 to 23; with rows that never land, the eleventh miss at step 20 gives pet 1 for 3500 coins
	[Fact]
	public void TutorialDrawAtStepTwentyGoesAsTheCodeSays()
	{
		Harness.NewProcess();
		ObscuredPrefs.SetInt("Tutorial", 17);
		Harness.StartToLobby(false);
		// Each coin gacha row is read, given nGacha_num 1, and stored back under the same key.
		foreach (int k in GameDefine.dicPetCoinGacha.Keys.ToList())
		{
			PetGacha row = GameDefine.dicPetCoinGacha[k];
			row.nGacha_num = 1;
			GameDefine.dicPetCoinGacha[k] = row;
		}
		Harness.Run("click Sido/Close", "wait 0.1", "click PetGuard(Clone)/Button", "wait 2.2", "click PetGuard1(Clone)/Button", "wait 0.1",
			"click PetGuard2_EN(Clone)/Button", "wait 3.7");
		// The tutorial draw takes the save from step 17 to 20 and charges 3500 coins. Closing the
		// popup selects pet 1 and moves to 22, and the last guard step reaches 24.
		Assert.Equal(20, ObscuredPrefs.GetInt("Tutorial"));
		Assert.Equal(10500, ObscuredPrefs.GetInt("GameCoin"));
		Assert.Equal("0100000000000000000000", ObscuredPrefs.GetString("MyPets"));
		Assert.Contains("\"Sudai\"", Show("GachaPopup/GachaPetName"));
		Harness.Run("click GachaPopup/Close", "wait 0.1");
		Assert.Equal(1, ObscuredPrefs.GetInt("SelectedPetID"));
		Assert.Equal(22, ObscuredPrefs.GetInt("Tutorial"));
		Harness.Run("click Sido/Close", "wait 0.1", "click PetGuard3(Clone)/Button", "wait 2.2");
		Assert.Contains("WaitingRoom active\nPet_01(Clone) active", Show("UI/WaitingRoom", "Pet_01(Clone)"));
		Assert.Equal(24, ObscuredPrefs.GetInt("Tutorial"));
		Harness.NoErrors();
	}

	[Fact]
	public void DescriptionLevelsThePetUpToEightAndGoesBackToTheShelf()
	{
		// Pet 7 is at level 7 with 50000 coins. The first LevelUp pays the cost table's seventh
		// entry, index 6, for that pet's cost row.
		OpenShelf("MyPets=0030000700010000000000", "GameCoin=50000");
		Harness.Run("click PetShelf/Touch", "wait 0.5");
		Assert.Contains("\"Lv.7\"\nStar2 active", Show("FigureDescription/_levelLabel", "FigureDescription/Star2"));
		int price = GameDefine.dicFigureCostInfo[GameDefine.dicPetInfo[7].Cost].nLevelCost[6];
		// The second click comes at level 8, which is MAX, and changes neither the coins nor the
		// level.
		Harness.Run("click FigureDescription/LevelUp", "wait 1", "click FigureDescription/LevelUp");
		Assert.Equal(50000 - price, ObscuredPrefs.GetInt("GameCoin"));
		Assert.Equal("0030000800010000000000000", ObscuredPrefs.GetString("MyPets"));
		Assert.Contains("\"Lv.8\"\n_LevelPrice active, text \"MAX\"", Show("FigureDescription/_levelLabel", "FigureDescription/_LevelPrice"));
		Harness.Run("click FigureDescription/Back", "wait 0.5");
		Assert.Contains("PetShelf active\nFigureDescription inactive\n_PetLevel active, text \"LV 8\"", Show("UI/PetShelf", "UI/FigureDescription", "Plates/7/_PetLevel"));
		Harness.NoErrors();
	}

	[Fact]
	public void DuplicateDrawLevelsUpTheOwnedPet()
	{
		// Pets 1 to 12 are all owned at level 7, so any coin draw is a duplicate.
		OpenShelf("MyPets=0777777777777000000000");
		Draw("Coin");
		string pets = ObscuredPrefs.GetString("MyPets");
		// The one pet raised to 8 is found and set back to 7. The check then proves it is the only
		// digit that changed.
		int id = pets.IndexOf('8');
		Assert.Equal("0777777777777000000000000", pets.Remove(id, 1).Insert(id, "7"));
		Assert.Equal(10500, ObscuredPrefs.GetInt("GameCoin"));
		Assert.Contains(GameDefine.GetLocalText(21), Show("NoticeBox/Confirm/NoticeText"));
		Assert.Contains("\"LV 8\"", Show("Plates/" + id + "/_PetLevel"));
		Harness.NoErrors();
	}

	[Fact]
	public void DrawOfAPetAtLevelEightIsRefusedFree()
	{
		// With every coin pet at level 8 the draw is refused before payment. Coins stay at 14000
		// and no popup opens.
		OpenShelf("MyPets=0888888888888000000000");
		Draw("Coin");
		Assert.Contains(GameDefine.GetLocalText(19), Show("NoticeBox/Confirm/NoticeText"));
		Assert.Contains("GachaPopup inactive", Show("GachaPopup"));
		Assert.Equal(14000, ObscuredPrefs.GetInt("GameCoin"));
		Assert.Equal("0888888888888000000000000", ObscuredPrefs.GetString("MyPets"));
		Harness.NoErrors();
	}

	[Fact]
	public void GachaShortOfCoinsOrCashIsRefused()
	{
		// 3499 coins is one short of the 3500 coin draw, and 44 cash is one short of the 45 cash
		// draw.
		OpenShelf("GameCoin=3499", "MyCash=44");
		Draw("Coin");
		Assert.Contains(GameDefine.GetLocalText(10), Show("NoticeBox/Confirm/NoticeText"));
		Harness.Run("click NoticeBox/Confirm/Close", "click petShop/Cash", "wait 3.7");
		Assert.Contains(GameDefine.GetLocalText(9), Show("NoticeBox/Confirm/NoticeText"));
		Assert.Equal(3499, ObscuredPrefs.GetInt("GameCoin"));
		Assert.Equal(44, ObscuredPrefs.GetInt("MyCash"));
		// The refused draws leave the pets as written, apart from the three extra zeros every save
		// gets.
		Assert.Equal(Pets + "000", ObscuredPrefs.GetString("MyPets"));
		Harness.NoErrors();
	}

	[Fact]
	public void ShopOpensOnItsTabSellsACoinPackAndCloses()
	{
		Lobby();
		Harness.Run("click TopMenu/CoinShop");
		Assert.Contains("Shop active\nCoinShopToggle active, value True\nCashShopToggle active, value False\nPrice active, text \"￦3000\"",
			Show("UI/Shop", "Shop/CoinShopToggle", "Shop/CashShopToggle", "Shop/cash001/Price"));
		// Coin01 trades 50 cash for 16500 coins: cash goes 100 to 50, coins 14000 to 30500, and
		// the top menu shows 30,500.
		Harness.Run("click Shop/Coin01", "click NoticeBox/Cash/OK", "wait 1.5");
		Assert.Equal(50, ObscuredPrefs.GetInt("MyCash"));
		Assert.Equal(30500, ObscuredPrefs.GetInt("GameCoin"));
		Assert.Contains("text \"30,500\"", Show("TopMenu/Money"));
		Harness.Run("click Shop/CloseBtn", "wait 0.7");
		Assert.Contains("Shop inactive", Show("UI/Shop"));
		Harness.NoErrors();
	}

	// the billing stand-in answers unpaid: nothing credited, the fade off, the shop still usable
	[Fact]
	public void UnpaidCashPurchaseCreditsNothing()
	{
		Lobby();
		// The unpaid purchase leaves cash at 100 and turns the screen fade off again.
		Harness.Run("click TopMenu/CashShop", "click Shop/cash005", "click NoticeBox/Cash/OK");
		Assert.Equal(100, ObscuredPrefs.GetInt("MyCash"));
		Assert.Contains("ScreenFade inactive", Show("UI/ScreenFade"));
		Harness.Run("click Shop/cash001");
		// The next item's confirm shows local text 6 formatted with 30, so the shop still answers
		// clicks.
		Assert.Contains(string.Format(GameDefine.GetLocalText(6), 30), Show("NoticeBox/Cash/NoticeText"));
		Harness.NoErrors();
	}

	[Fact]
	public void CoinPackShortOfCashIsRefused()
	{
		// With 109 cash Coin02 is refused with the same not-enough-cash text as the cash draw, and
		// nothing is spent.
		Lobby("MyCash=109");
		Harness.Run("click TopMenu/CoinShop", "click Shop/Coin02", "click NoticeBox/Cash/OK");
		Assert.Contains(GameDefine.GetLocalText(9), Show("NoticeBox/Confirm/NoticeText"));
		Assert.Equal(109, ObscuredPrefs.GetInt("MyCash"));
		Assert.Equal(14000, ObscuredPrefs.GetInt("GameCoin"));
		Harness.NoErrors();
	}
}
