/*
 * Boots the lobby from a new save holding chosen records, drives it with typed taps, keys, drags
 * and waits, and reads the UI, ObscuredPrefs and the SFXController clips. The setup callback runs
 * after the save is cleared and before Boot, so its records and the Vungle cache are in place when
 * the lobby starts. A new save holds 14,000 coins and 100 cash, and the money checks below count
 * from those amounts.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;
using static Harness;

// The lobby: top menu, tutorial messages and guides, popups, the whale, exit, options, the tutorial scene, the camera
// walks to the other screens and the lobby's sounds.
public class LobbyTests
{
	// the lobby from a new save at this tutorial step (31: done), with the other ints given, after the caller's setup
	static void Lobby(int nTutorial = 31, string key = null, int value = 0, Action setup = null)
	{
		// The save is cleared first, so the records written next start from the defaults.
		Harness.NewProcess();
		ObscuredPrefs.SetInt("Tutorial", nTutorial);
		if (key != null) ObscuredPrefs.SetInt(key, value);
		if (setup != null) setup();
		Boot();
	}

	static SFXController Sfx { get { return SFXController.Instance; } }

	/// <summary>
	/// Queues a popup on UIManager for the given screen. In the tests below, rewardType 1 pays
	/// coins and 2 pays cash.
	/// </summary>
	static void AddPopup(UIManager.eUI ui, NOTICE_TYPE type, string text, int rewardType = 0, int price = 0)
	{
		UIManager.Instance.AddPopup(new UIManager.sPopupItem { StartUI = ui, Type = type, strText = text, nRewardType = rewardType, nRewardPrice = price });
	}

	[Fact]
	public void TopMenuShowsLevelAndCurrenciesCountingAndOpensShopAndNonStop()
	{
		// Level 5 with 555 exp; level 5 is also the first level with NonStop open.
		Lobby(31, "PlayerLv", 5, () => ObscuredPrefs.SetInt("PlayerExp", 555));
		Assert.Contains("text \"5\"", Show("TopMenu/_playerLevelLabel"));
		Assert.Contains("value 0.5", Show("TopMenu/_ExpSlider"));  // (555-450)/(660-450)
		Assert.Contains("text \"10\"", Show("TopMenu/_ticketLabel"));
		// Buying the Coin00 pack spends 10 cash for 3,000 coins: coins go from 14,000 to 17,000
		// and cash from 100 to 90.
		UIManager.Instance.CashBuyBox("Coin00", false);
		Harness.Run("click NoticeBox/Cash/OK", "wait 0.5");
		// Half a second in, the label is still counting and reads a plain number between 15000 and
		// 16999.
		Assert.Matches("text \"1[56]\\d{3}\"", Show("TopMenu/Money"));
		Harness.Run("wait 1");
		// A second later the label settles on the saved total, written with a separator.
		Assert.Contains("text \"17,000\"", Show("TopMenu/Money"));
		Assert.Contains("text \"90\"", Show("TopMenu/Cash"));
		Assert.Equal(17000, ObscuredPrefs.GetInt("GameCoin"));
		Harness.Run("click TopMenu/CashShop");
		Assert.Contains("Shop active", Show("UI/Shop"));
		// Each shop button opens the shop on its own tab.
		Assert.Contains("value True", Show("Shop/CashShopToggle"));
		Harness.Run("click TopMenu/CoinShop");
		Assert.Contains("value True", Show("Shop/CoinShopToggle"));
		// At level 5 the lock icon is hidden and the NonStop button opens its popup.
		Assert.Contains("NonStopLocked inactive", Show("TopMenu/NonStopLocked"));
		Harness.Run("click TopMenu/NonStop");
		Assert.Contains("NonStopPopup active", Show("TopMenu/NonStopPopup"));
		Harness.NoErrors();
	}

	[Fact]
	public void NonStopButtonIsLockedBelowLevelFiveAndHiddenAwayFromTheLobby()
	{
		// At level 4 the lock icon is up in the lobby. Leaving for the world map hides it, and at
		// level 5 the world map hides the button itself.
		Lobby(31, "PlayerLv", 4);
		Assert.Contains("NonStop inactive", Show("TopMenu/NonStop"));
		Assert.Contains("NonStopLocked active", Show("TopMenu/NonStopLocked"));
		Harness.Run("click WaitingRoom/Album");
		Assert.Contains("NonStopLocked inactive", Show("TopMenu/NonStopLocked"));
		Lobby(31, "PlayerLv", 5);
		Harness.Run("click WaitingRoom/Album");
		Assert.Contains("NonStop inactive", Show("TopMenu/NonStop"));
	}

	[Fact]
	public void TutorialMessagesComeInOrderThenTheGuideMovesTheStepOn()
	{
		Harness.StartToLobby();
		// A new save starts at step 0. Each message shown moves the step on by one: texts 2000 to
		// 2003 give steps 1 to 4.
		for (int i = 0; i < 4; i++)
		{
			Assert.Contains(GameDefine.GetLocalText(2000 + i), Show("NoticeBox/Sido/NoticeText"));
			Assert.Equal(i + 1, ObscuredPrefs.GetInt("Tutorial"));
			Harness.Run("click NoticeBox/Sido/Close", "wait 0.1");
		}
		GameObject guard = GameObject.Find("Guard1(Clone)");
		// The guide is parented under UIManager, and its button sends its message to WaitingRoom.
		// That message moves the step to 5 and removes the guide.
		Assert.Same(UIManager.Instance.transform, guard.transform.parent);
		Assert.Equal("WaitingRoom", guard.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget.name);
		Harness.Run("click Guard1(Clone)/Button", "wait 0.1");
		Assert.Equal(5, ObscuredPrefs.GetInt("Tutorial"));
		Assert.Null(GameObject.Find("Guard1(Clone)"));
		Harness.NoErrors();
	}

	[Theory]
	[InlineData(2, 2003, 4)]
	[InlineData(20, 2033, 17)]
	[InlineData(27, 2036, 25)]
	[InlineData(29, 2038, 30)]
	public void TutorialResumesFromTheSavedStep(int nSaved, int nText, int nNext)
	{
		// Each row gives the saved step, the text the lobby shows, and the step saved once it
		// shows. For example, step 2 jumps to 4 and step 29 to 30.
		Lobby(nSaved);
		Assert.Contains(GameDefine.GetLocalText(nText), Show("NoticeBox/Sido/NoticeText"));
		Assert.Equal(nNext, ObscuredPrefs.GetInt("Tutorial"));
	}

	[Fact]
	public void TextBoxAndTimedBox()
	{
		Lobby();
		// Text 20 stays in the confirm box until Close is tapped.
		UIManager.Instance.ShowNoticePopup(20);
		Assert.Contains(GameDefine.GetLocalText(20), Show("NoticeBox/Confirm/NoticeText"));
		Assert.True(UIManager.Instance.GetNoticeBox().IsShowPopup());
		Harness.Run("click NoticeBox/Confirm/Close");
		Assert.Contains("NoticeBox inactive", Show("UI/NoticeBox"));
		// A timed box of 1 s is still up at 0.9 s and gone by 1.1 s.
		UIManager.Instance.TimeNoticePopup("soon", 1f);
		Harness.Run("wait 0.9");
		Assert.Contains("text \"soon\"", Show("NoticeBox/Popup/NoticeText"));
		Harness.Run("wait 0.2");
		Assert.Contains("NoticeBox inactive", Show("UI/NoticeBox"));
		Harness.NoErrors();
	}

	[Fact]
	public void QueuedPopupsShowInTurnOnTheirScreenAndCreditTheirRewards()
	{
		Lobby();
		// The world map popup waits for its screen, while the four lobby popups show in the order
		// they were added.
		AddPopup(UIManager.eUI.UI_WorldMap, NOTICE_TYPE.MESSAGE_BOX, "on the map");
		AddPopup(UIManager.eUI.UI_WaitingRoom, NOTICE_TYPE.MESSAGE_BOX, "hello");
		AddPopup(UIManager.eUI.UI_WaitingRoom, NOTICE_TYPE.REWARD_BOX, "coins", 1, 500);
		AddPopup(UIManager.eUI.UI_WaitingRoom, NOTICE_TYPE.REWARD_BOX, "cash", 2, 5);
		AddPopup(UIManager.eUI.UI_WaitingRoom, NOTICE_TYPE.SIDO_MESSAGE, "a gift", 0, 7);
		Harness.Run("wait 0.1");
		Assert.Contains("text \"hello\"", Show("NoticeBox/Confirm/NoticeText"));
		Harness.Run("click NoticeBox/Confirm/Close", "wait 0.1");
		Assert.Contains("sprite PopUp_coin", Show("Reward/Content/Icon"));
		Assert.Contains("text \"+ 500\"", Show("Reward/Content/Count"));
		// A reward is credited when its box shows: 14,000 + 500 coins.
		Assert.Equal(14500, ObscuredPrefs.GetInt("GameCoin"));
		Harness.Run("click NoticeBox/Reward/Close", "wait 0.1");
		Assert.Contains("sprite PopUp_cash", Show("Reward/Content/Icon"));
		Assert.Contains("text \"cash\"", Show("NoticeBox/Reward/NoticeText"));
		// 100 + 5 cash.
		Assert.Equal(105, ObscuredPrefs.GetInt("MyCash"));
		Harness.Run("click NoticeBox/Reward/Close", "wait 0.1");
		Assert.Contains("text \"a gift\"", Show("NoticeBox/Sido/NoticeText"));
		// The Sido message hides the notice background but still pays its price as cash: 105 + 7 =
		// 112.
		Assert.Contains("NoticeBG inactive", Show("NoticeBox/NoticeBG"));
		Assert.Equal(112, ObscuredPrefs.GetInt("MyCash"));
		Harness.Run("click NoticeBox/Sido/Close", "wait 0.1");
		Assert.Contains("NoticeBox inactive", Show("UI/NoticeBox"));
		// Walking to the world map releases the waiting popup, which empties the queue.
		Harness.Run("click WaitingRoom/Album", "wait 2.5");
		Assert.Contains("text \"on the map\"", Show("NoticeBox/Confirm/NoticeText"));
		Assert.Empty(UIManager.Instance._PopupList);
		Harness.NoErrors();
	}

	[Fact]
	public void WhaleComesAfterItsTimeAndATapGivesCoins()
	{
		Lobby();
		// At 170 s the whale's trigger is still off; by 180 s the whale is out.
		Harness.Run("wait 170");
		Assert.Contains("EventTrigger inactive", Show("WaitingRoom/EventTrigger"));
		Harness.Run("wait 10");
		Assert.Contains("whale_item active", Show("plane_2/whale_item"));
		Harness.Run("click WaitingRoom/EventTrigger");
		// A tap pays 300 coins, taking 14,000 to 14,300. It then hides the trigger and stops the
		// whale's animator.
		Assert.Contains(string.Format(GameDefine.GetLocalText(22), 300), Show("NoticeBox/Reward/NoticeText"));
		Assert.Equal(14300, ObscuredPrefs.GetInt("GameCoin"));
		Assert.Contains("EventTrigger inactive", Show("WaitingRoom/EventTrigger"));
		Assert.False(GameObject.Find("plane_2").GetComponent<Animator>().enabled);
		Harness.NoErrors();
	}

	[Fact]
	public void WhaleOffersACachedAdWhoseEndGivesCash()
	{
		// Marks an ad as cached before boot so that the whale can offer it.
		Lobby(31, setup: () => Vungle.SetAdCached(true));
		Harness.Run("wait 181");
		UnityEngine.Random.seed = 1;  // the tap's Random.Range(0, 2) gives 0: the ad
		Harness.Run("click WaitingRoom/EventTrigger");
		Assert.Contains(GameDefine.GetLocalText(2), Show("NoticeBox/Ad/NoticeText"));
		// OK starts the ad, and cash stays at 100 until the ad ends.
		Harness.Run("click NoticeBox/Ad/OK");
		Assert.Equal(100, ObscuredPrefs.GetInt("MyCash"));
		// After 15.1 s the ad has ended: +3 cash, no coins, the whale trigger off and the lobby
		// music back.
		Harness.Run("wait 15.1");
		Assert.Contains("Count active, text \"+ 3\"", Show("NoticeBox/Reward/Content/Count"));
		Assert.Equal(103, ObscuredPrefs.GetInt("MyCash"));
		Assert.Equal(14000, ObscuredPrefs.GetInt("GameCoin"));
		Assert.Contains("EventTrigger inactive", Show("WaitingRoom/EventTrigger"));
		Assert.Equal("LB_BGMLoop", Sfx._bgmAudio.clip.name);
		Harness.NoErrors();
	}

	[Fact]
	public void EscapeOpensTheExitPopupAndCancelClosesIt()
	{
		Lobby();
		// Escape opens the exit popup with text 20. Cancel hides it, and Exit requests a quit.
		Harness.Run("key Escape");
		Assert.Contains(GameDefine.GetLocalText(20), Show("ExitPopup/Text"));
		Harness.Run("click ExitPopup/Cancel");
		Assert.Contains("ExitPopup inactive", Show("WaitingRoom/ExitPopup"));
		Harness.Run("key Escape", "click ExitPopup/Exit");
		Assert.True(Engine.QuitRequested);
		Harness.NoErrors();
	}

	[Fact]
	public void OptionsSetVolumeSwitchLanguageAndShowCredits()
	{
		Lobby();
		Harness.Run("click TopMenu/Option");
		Assert.Contains("text \"Ver.1.1.6\"", Show("Option/Version"));
		// A drag of -40 px moves the slider from full to 0.6, which sets both the AudioListener
		// volume and the NGUI volume.
		Harness.Run("drag Option/Volume -40 0");
		Assert.Equal(0.6f, AudioListener.volume, 3);
		Assert.Equal(0.6f, NGUITools.soundVolume, 3);
		// Tapping Option/English switches the language to Korean. The exit popup then shows the
		// Korean text 20, Country is saved as Korean, and the Korean button takes the English
		// button's place.
		Harness.Run("click Option/English", "key Escape");
		Assert.Equal(GameDefine.dicLocalText[20].StrKorean, Show("ExitPopup/Text").Split('"')[1]);
		Assert.Equal((int)SystemLanguage.Korean, ObscuredPrefs.GetInt("Country"));
		Assert.Contains("Korean active", Show("Option/Korean"));
		Animator anim = UIManager.Instance.GetUIComponent<UITopMenu>().OptionPopup.GetComponent<UIOptionPopup>().OptionObj.GetComponent<Animator>();
		// Credits swap the option panel for the credit panel. Closing them fires StartAni on the
		// option animator.
		Harness.Run("click Option/Credits", "wait 0.4");
		Assert.Contains("Creadit active", Show("OptionPopup/Creadit"));
		Assert.Contains("Option inactive", Show("OptionPopup/Option"));
		Harness.Run("click Creadit/Close");
		Assert.Equal("StartAni", anim.lastTrigger);
		Assert.Contains("Creadit inactive", Show("OptionPopup/Creadit"));
		Harness.Run("click Option/Close", "wait 0.4");
		Assert.Contains("OptionPopup inactive", Show("TopMenu/OptionPopup"));
		// the volume is kept over a restart
		Harness.StartToLobby(false);
		Harness.Run("click TopMenu/Option");
		Assert.Contains("value 0.6", Show("Option/Volume"));
		Harness.NoErrors();
	}

	[Fact]
	public void TutorialReplayedFromOptionsShowsItsCutsAndReturnsAtStep28WithCash()
	{
		// From step 24, the message and the fifth guide take the step to 26 and open the options.
		Lobby(24);
		Harness.Run("click NoticeBox/Sido/Close", "wait 0.1", "click Guard5(Clone)/Button", "wait 0.1");
		Assert.Equal(26, ObscuredPrefs.GetInt("Tutorial"));
		Assert.Contains("OptionPopup active", Show("TopMenu/OptionPopup"));
		// The sixth guide loads the Tutorial scene at step 27. Each tap there plays its effect
		// sound in turn.
		Harness.Run("click Guard6(Clone)/Button", "wait 0.1");
		Assert.Equal("Tutorial", Application.loadedLevelName);
		Assert.Equal(27, ObscuredPrefs.GetInt("Tutorial"));
		UITutoial tuto = GameObject.Find("Tutorial").GetComponent<UITutoial>();
		Assert.Equal("Start", tuto.EffectSound.lastOneShot.name);
		Assert.Contains("Punch inactive", Show("Tutorial/Punch"));
		Harness.Run("click Intro/Next", "click Punch/Punch");
		Assert.Equal("Punch", tuto.EffectSound.lastOneShot.name);
		Assert.Contains("_Fuck1 active", Show("Tutorial/_Fuck1"));
		Harness.Run("click Punch/Next", "click Jump/Jump");
		Assert.Equal("Coin", tuto.EffectSound.lastOneShot.name);
		Harness.Run("click Jump/Next", "click Long/Long");
		Assert.Equal("Long", tuto.EffectSound.lastOneShot.name);
		// End plays Finish and returns to the lobby at step 29, with text 2037 and 10 cash added:
		// 100 to 110.
		Harness.Run("click Long/End");
		Assert.Equal("Finish", tuto.EffectSound.lastOneShot.name);
		Harness.Run("wait 0.1");
		Assert.Equal("WaitingRoom", Application.loadedLevelName);
		Assert.Contains(GameDefine.GetLocalText(2037), Show("NoticeBox/Sido/NoticeText"));
		Assert.Equal(29, ObscuredPrefs.GetInt("Tutorial"));
		Assert.Equal(110, ObscuredPrefs.GetInt("MyCash"));
		Harness.NoErrors();
	}

	[Fact]
	public void CameraWalksToTheWorldMapAndPetShelfAndBackWithItsSounds()
	{
		Lobby();
		// The lobby starts on LB_BGMLoop.
		Assert.Equal("LB_BGMLoop", Sfx._bgmAudio.clip.name);
		Assert.True(Sfx._bgmAudio.isPlaying);
		// The walk to the world map changes the music and plays the door and push sounds. The map
		// itself appears only after 2.1 s in all.
		Harness.Run("click WaitingRoom/Album", "wait 1.5");
		Assert.Equal("LB_BGMLoop2", Sfx._bgmAudio.clip.name);
		Assert.Equal("LB_System_Chst_o", Sfx._door_audio.lastOneShot.name);
		Assert.Equal("Push", Sfx._interactionAudio.lastOneShot.name);
		Assert.Contains("LobbyCharacter inactive", Show("LobbyCharacter"));
		Assert.Contains("WorldMap inactive", Show("UI/WorldMap"));
		Assert.Contains("Home active", Show("TopMenu/Home"));
		Harness.Run("wait 0.6");
		Assert.Contains("WorldMap active", Show("UI/WorldMap"));
		// Home walks back in 1.5 s and restores the lobby, its character and its music.
		Harness.Run("click TopMenu/Home", "wait 1.5");
		Assert.Contains("WaitingRoom active", Show("UI/WaitingRoom"));
		Assert.Contains("LobbyCharacter active", Show("LobbyCharacter"));
		Assert.Contains("Option active", Show("TopMenu/Option"));
		Assert.Equal("LB_BGMLoop", Sfx._bgmAudio.clip.name);
		// The walk to the pet shelf and the walk back take 2.1 s each.
		Harness.Run("click WaitingRoom/Pet", "wait 2.1");
		Assert.Contains("PetShelf active", Show("UI/PetShelf"));
		Harness.Run("click TopMenu/Home", "wait 2.1");
		Assert.Contains("WaitingRoom active", Show("UI/WaitingRoom"));
		Harness.Run("click WaitingRoom/Figure", "wait 1.5");
		Assert.True(GameObject.Find("WaitingRoomReaction").GetComponent<Animation>().IsPlaying("camera_walk_cha 1"));
		Harness.NoErrors();
	}

	[Fact]
	public void LobbyShelvesShakeSidoWalksAndDollsMove()
	{
		Lobby();
		Vector3 sido = GameObject.Find("Lobby/Sido").transform.position;
		// The lobby camera starts at an orthographic size of 1.
		Assert.Equal(1f, GameObject.Find("WaitingRoomReaction").GetComponent<Camera>().orthographicSize, 3);
		Harness.Run("wait 5");
		Assert.Equal(0.5f, GameObject.Find("LobbySunBan/sunban_r").GetComponent<Animation>()["Shake"].time);  // played once
		Harness.Run("wait 4");
		// By 9 s the dolls have received the Idle trigger, and Sido has moved from its start
		// position.
		Assert.Equal("Idle", GameObject.Find("sunban_l/dummyDolls").GetComponent<Animator>().lastTrigger);
		Assert.NotEqual(sido, GameObject.Find("Lobby/Sido").transform.position);
		// at two units a second a round of the three points takes under 3 s: Sido passes each of them
		SidoController walker = GameObject.Find("Lobby/Sido").GetComponent<SidoController>();
		walker._fMoveSpeed = 2f;
		// Each entry starts at 9 and is replaced by any smaller distance reached in the 200
		// frames.
		float[] nearest = { 9f, 9f, 9f };
		for (int i = 0; i < 200; i++, Engine.Frame())
			for (int p = 0; p < 3; p++) nearest[p] = Mathf.Min(nearest[p], Vector3.Distance(walker._arrMovePoint[p].position, walker.transform.position));
		// Sido passes within 0.05 units of each of the three points.
		Assert.All(nearest, d => Assert.InRange(d, 0f, 0.05f));
		Harness.NoErrors();
	}
}
