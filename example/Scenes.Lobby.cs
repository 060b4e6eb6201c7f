// The lobby scene "WaitingRoom", the "Tutorial" scene and the prefabs they load (lobby characters, pets, tutorial guards).
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the lobby: the lobby root with the whale, the SFX controller, the two shaking
	/// shelves, the lobby camera with its walk clips, the Sido walker, and then the two carousels.
	/// The order matters because FigureCarousel looks up "WaitingRoomReaction" by name and edits
	/// its "camera_walk_cha 1" clip. The camera and its clips must therefore exist before the call
	/// on the last line.
	/// </summary>
	static void WaitingRoom()
	{
		GameObject lobby = Obj("Lobby");
		Add<Lobby>(lobby);
		Add<LobbyEnvironmenSound>(lobby);
		// The whale model sits one level down, at lobby/whale/plane_2. Its Animator is added but
		// switched off, and whale_item hangs under plane_2.
		GameObject whale = Obj("plane_2", Obj("whale", lobby.transform).transform);
		Add<Animator>(whale).enabled = false;
		Obj("whale_item", whale.transform, false);

		// A null parent puts the SFXController at the scene root. The volume is set only after
		// Fill returns, on the interaction audio that the filled controller holds.
		SFXController sfx = Fill(Add<SFXController>("SFXController", null));
		sfx._interactionAudio.volume = 1f;

		// Two shelves share one root. The dummy dolls are attached by looking up "sunban_l" with
		// Find, so that shelf has to be created first.
		GameObject shelves = Obj("LobbySunBan");
		Shelf("sunban_l", shelves.transform);
		Shelf("sunban_r", shelves.transform);
		// The Animator goes on the dolls' own GameObject through AddComponent, next to
		// PlayAnimationRandom.
		Add<PlayAnimationRandom>(Obj("dummyDolls", shelves.transform.Find("sunban_l"))).gameObject.AddComponent<Animator>();

		// the lobby camera, whose clips walk to the world map, the figure shelf and the pet shelf
		GameObject cam = Obj("WaitingRoomReaction");
		// The "MainCamera" tag is what Camera.main looks for, so it resolves to this camera in the
		// lobby.
		Add<Camera>(cam).tag = "MainCamera";
		Add<UIResolution>(cam);
		Animation walk = Add<Animation>(cam);
		// Each of the three clips lasts 2 s and carries two events, paired by index:
		// AnimEventShowOrHideMyCharacter at 1 s and AnimEventShowOrHideDummyDolls at 0.5 s.
		foreach (string clip in new[] { "camera_walk_Album2", "camera_walk_cha 1", "camera_walk_Pet" })
			walk.clips.Add(Clip(clip, 2f, new[] { 1f, 0.5f }, new[] { "AnimEventShowOrHideMyCharacter", "AnimEventShowOrHideDummyDolls" }));
		// The reaction controller lives on the camera. Its character light is a child with a 1 s
		// clip and a Light. Its left door animation hangs under the shelf root, not under the
		// camera.
		WaitingRoomReactionController reaction = Add<WaitingRoomReactionController>(cam);
		reaction._characterLightAnimation = Add<Animation>("CharacterLight", cam.transform);
		reaction._characterLightAnimation.clip = Clip("CharacterLight", 1f);
		Add<Light>(reaction._characterLightAnimation.gameObject);
		reaction.LeftDoorAni = Add<Animation>("LeftDoor", shelves.transform);
		reaction.LeftDoorAni.clips.Add(Clip("SunbanSelect_Ani", 1f));
		Fill(reaction);

		// Sido walks between three waypoints under the lobby, at 0.6 move speed and 2 turn speed.
		SidoController sido = Add<SidoController>("Sido", lobby.transform);
		sido._fMoveSpeed = 0.6f;
		sido._fRotSpeed = 2f;
		sido._arrMovePoint = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			sido._arrMovePoint[i] = Obj("Waypoint" + i, lobby.transform).transform;
			// The world positions come from (i - 1, 0, i % 2), which gives (-1,0,0), (0,0,1) and
			// (1,0,0).
			sido._arrMovePoint[i].position = new Vector3(i - 1, 0, i % 2);
		}
		// Sido starts on the first waypoint.
		sido.transform.position = sido._arrMovePoint[0].position;

		PetCarousel();
		FigureCarousel(lobby.transform);
	}

	// ---- "Tutorial" (build index 24): the lesson replayed from the options, cut by cut ----
	static void Tutorial()
	{
		// Builds four cuts, indexed 0 to 3 in the order Intro, Punch, Jump, Long. Each of the
		// first three gets a Next button that calls NextCut. The last cut has no Next button; its
		// End button calls FinishSound and then EndCut.
		Camera("Main Camera", null, "MainCamera");
		UITutoial tuto = Add<UITutoial>("Tutorial", null);
		string[] cuts = { "Intro", "Punch", "Jump", "Long" };
		tuto._StoryCut = new GameObject[cuts.Length];
		for (int i = 0; i < cuts.Length; i++) tuto._StoryCut[i] = Obj(cuts[i], tuto.transform);
		Button("Next", tuto._StoryCut[0].transform, tuto, "NextCut", false);
		// Actions adds the delegates in the order given, so a tap here runs ShowPunch before
		// PlayPunchSound.
		Actions("Punch", tuto._StoryCut[1].transform, tuto, "ShowPunch", "PlayPunchSound");
		Button("Next", tuto._StoryCut[1].transform, tuto, "NextCut", false);
		Actions("Jump", tuto._StoryCut[2].transform, tuto, "ShowJump", "PlayJumpSound");
		Button("Next", tuto._StoryCut[2].transform, tuto, "NextCut", false);
		Actions("Long", tuto._StoryCut[3].transform, tuto, "ShowLong", "PlayLongSound");
		Actions("End", tuto._StoryCut[3].transform, tuto, "FinishSound", "EndCut");
		// The index of a clip in SoundClip is its position in this list, which is not the cut
		// order. Long is clip 5, while its cut is 3.
		string[] sounds = { "Punch", "Jump", "Start", "Coin", "Finish", "Long" };
		tuto.SoundClip = new AudioClip[sounds.Length];
		// Each entry is an empty AudioClip that carries only its name.
		for (int i = 0; i < sounds.Length; i++) tuto.SoundClip[i] = new AudioClip { name = sounds[i] };
		Fill(tuto);
	}

	// a button whose tap calls the functions in turn (inspector EventDelegates)
	static void Actions(string name, Transform parent, MonoBehaviour target, params string[] functions)
	{
		// The BoxCollider gives the object a surface that can be touched, so the UIEventTrigger
		// receives the click.
		GameObject go = Obj(name, parent);
		Add<BoxCollider>(go);
		UIEventTrigger trigger = Add<UIEventTrigger>(go);
		// Each function becomes one EventDelegate, found by method name on target. With no
		// functions the button does nothing.
		foreach (string f in functions) trigger.onClick.Add(new EventDelegate(target, f));
	}

	static void Shelf(string name, Transform parent)
	{
		// Each shelf shakes after a 5 s delay, using a 0.5 s "Shake" clip as its default clip.
		ShakeShelf shelf = Add<ShakeShelf>(name, parent);
		shelf._fDelay = 5f;
		Add<Animation>(shelf.gameObject).clip = Clip("Shake", 0.5f);
	}

	// a blank clip of the given length, with animation events at the given times
	static AnimationClip Clip(string name, float length, float[] times = null, string[] functions = null)
	{
		// If times is null the loop never runs and functions is ignored. Otherwise functions needs
		// at least as many entries as times, because both are read at the same index i.
		AnimationClip clip = new AnimationClip { name = name, length = length };
		for (int i = 0; times != null && i < times.Length; i++)
			clip.AddEvent(new AnimationEvent { time = times[i], functionName = functions[i] });
		return clip;
	}

	static void LobbyPrefabs()
	{
		// Registers Character_00 to Character_05. Because id is declared inside the loop body,
		// each lambda captures its own id instead of one shared counter.
		for (int i = 0; i < 6; i++)
		{
			string id = i.ToString("00");
			Engine.RegisterPrefab("Prefabs/Characters/Character_" + id, () =>
			{
				GameObject c = Obj("Character_" + id);
				Animation anim = Add<Animation>(c);
				// The 2 s Idle0 clip is the looping default. The other three clips are 1 s each.
				anim.clip = Clip("Idle0", 2f);
				anim.clip.wrapMode = WrapMode.Loop;
				anim.clips.Add(Clip("TouchIdle0", 1f));
				anim.clips.Add(Clip("Select_Ani", 1f));
				anim.clips.Add(Clip("Run_legacy", 1f));
				Add<SkinnedMeshRenderer>("Body", c.transform);
				return c;
			});
		}
		// Registers Pet_00 to Pet_24, 25 in all, again with one id per iteration.
		for (int i = 0; i < 25; i++)
		{
			string id = i.ToString("00");
			Engine.RegisterPrefab("Prefabs/Pet/Pet_" + id, () =>
			{
				GameObject pet = Obj("Pet_" + id);
				Add<Animator>(pet);
				Add<Animation>(pet).clip = Clip("Idle", 1f);
				// The SmoothFollow time of 0.1 is set on the instance that Fill returns.
				Fill(Add<SmoothFollow>(pet)).time = 0.1f;
				Add<SkinnedMeshRenderer>("Body", pet.transform);
				return pet;
			});
		}
		// the tutorial's guides: a tagged root whose button the tutorial points at the panel that moves the step on
		Guard("Guard1", "OnTriggerPigureShelf");
		// Guard2 and Guard2_EN share a function, and so do PetGuard2 and PetGuard2_EN.
		Guard("Guard2", "ShowFigureDesription");
		Guard("Guard2_EN", "ShowFigureDesription");
		// Guard3 and Guard4 send OnBtnLevelUp and OnBtnBack, the same names as the LevelUp and
		// Back buttons on the figure description screen.
		Guard("Guard3", "OnBtnLevelUp");
		Guard("Guard4", "OnBtnBack");
		Guard("Guard5", "OnBtnOption");
		Guard("Guard6", "TutoScene");
		Guard("PetGuard", "OnTriggerOpenPet");
		Guard("PetGuard1", "OnPetShotSelect");
		Guard("PetGuard2", "OnCoinPetChooseSelect");
		Guard("PetGuard2_EN", "OnCoinPetChooseSelect");
		Guard("PetGuard3", "OnTriggerBackHome");
		Guard("PetGuard4", "OnBtnStartGame");
	}

	static void Guard(string name, string function)
	{
		// The name and function are captured by this lambda, so each registration builds its own
		// guard with its own function.
		Engine.RegisterPrefab("Prefabs/UI/" + name, () =>
		{
			GameObject guard = Obj(name);
			// Every guard, the figure ones included, is tagged "PetGuard".
			guard.tag = "PetGuard";
			// The child named "Button" carries the collider, the press sound and the message.
			// _szFunction holds the name sent on a tap.
			UIPelnevanSendMessage msg = Add<UIPelnevanSendMessage>("Button", guard.transform);
			Add<BoxCollider>(msg.gameObject);
			Add<UIPelnevanEffectSound>(msg.gameObject);
			msg._szFunction = function;
			return guard;
		});
	}

	static UITopMenu TopMenu(Transform parent)
	{
		UITopMenu top = Add<UITopMenu>("TopMenu", parent);
		// The money and cash counters each call their own finish handler on the top menu.
		top._moneyLabel = Counter("Money", top.transform, top, "MoneyTweenFinish");
		top._cashLabel = Counter("Cash", top.transform, top, "CashTweenFinish");
		top._BtnOption = Button("Option", top.transform, top, "OnBtnOption");
		top._BtnHome = Button("Home", top.transform, top, "OnTriggerBackHome");
		// the non-stop button or, below its level, its locked look: UITopMenu shows one
		top._NonStopBtn = Button("NonStop", top.transform, top, "OnClickNonStopPopup");
		// The non-stop button is switched off here as it is built, and the locked look is built
		// next to it.
		top._NonStopBtn.SetActive(false);
		top._NonStopBG = Obj("NonStopLocked", top.transform, false);
		top._CummunityBtn = Button("Community", top.transform, top, "OnClickCommunityBtn");
		// The same community link string is also set in OptionPopupUI, so a change has to be made
		// in both places.
		top._Community_URL = "https://cafe.naver.com/guardhero";
		Button("CashShop", top.transform, top, "OnTriggerShop");
		Button("CoinShop", top.transform, top, "OnTriggerCoinShop");
		// Both popups are built as children of the top menu and stored as GameObjects.
		top.OptionPopup = OptionPopupUI(top.transform).gameObject;
		top._NonStopPopup = NonStopPopupUI(top.transform).gameObject;
		return Fill(top);
	}

	static UIWaitingRoom WaitingRoomUI(Transform parent)
	{
		UIWaitingRoom room = Add<UIWaitingRoom>("WaitingRoom", parent);
		Transform t = room.transform;
		room._EventTrigger = Button("EventTrigger", t, room, "OnTriggerEvent");
		room._Sido_Box = Add<UILabel>("SidoBox", t).gameObject;
		// The speech box fades from alpha 1 to 0 over 4 s. The tween is disabled until something
		// plays it, and when it finishes it calls SpeechBoxHide on the room.
		TweenAlpha fade = Add<TweenAlpha>(room._Sido_Box);
		fade.from = 1f;
		fade.to = 0f;
		fade.duration = 4f;
		fade.enabled = false;
		fade.eventReceiver = room.gameObject;
		fade.callWhenFinished = "SpeechBoxHide";
		room._NewChar = Obj("NewChar", t, false);
		room._ExitPopup = Obj("ExitPopup", t, false);
		// The exit popup holds a text label plus Exit and Cancel buttons, each calling its handler
		// on the room.
		room._ExitText = Add<UILabel>("Text", room._ExitPopup.transform);
		Button("Exit", room._ExitPopup.transform, room, "OnClickExit");
		Button("Cancel", room._ExitPopup.transform, room, "OnClickCancel");
		Button("Album", t, room, "OnTriggerAlbumShelf");
		// OnTriggerPigureShelf is also the function that the Guard1 tutorial guide sends.
		Button("Figure", t, room, "OnTriggerPigureShelf");
		Button("Pet", t, room, "OnTriggerOpenPet");
		Button("StartGame", t, room, "OnBtnStartGame");
		Button("Character", t, room, "OnTrggerCharTouch");
		Button("Ranking", t, room, "OnBtnRanking");
		Button("Achievement", t, room, "OnBtnupjuk");
		return Fill(room);
	}

	static UINoticeBox NoticeBox(Transform parent)
	{
		UINoticeBox box = Add<UINoticeBox>("NoticeBox", parent);
		Transform t = box.transform;
		Obj("NoticeBG", t);
		// The notice kinds by index are Confirm 0, Popup 1, Event 2, Ad 3, Cash 4, Figure 5,
		// Reward 6 and Sido 7. Each one gets a NoticeText label and a Close button that calls
		// OnClose.
		string[] kinds = { "Confirm", "Popup", "Event", "Ad", "Cash", "Figure", "Reward", "Sido" };
		box._NoticeBox = new GameObject[kinds.Length];
		for (int i = 0; i < kinds.Length; i++)
		{
			GameObject b = box._NoticeBox[i] = Obj(kinds[i], t, false);
			Add<UILabel>("NoticeText", b.transform);
			Button("Close", b.transform, box, "OnClose");
		}
		// Reward (6) gets a Content child holding an Icon and a Count. Count is placed by finding
		// "Content", so Content has to be created on this line first.
		Add<UISprite>("Icon", Obj("Content", box._NoticeBox[6].transform).transform);
		Add<UILabel>("Count", box._NoticeBox[6].transform.Find("Content"));
		// Only Event, Ad, Cash and Figure (indexes 2 to 5) get an OK button, each with its own
		// action.
		Button("OK", box._NoticeBox[2].transform, box, "GoEventZone");
		Button("OK", box._NoticeBox[3].transform, box, "ShowAD");
		Button("OK", box._NoticeBox[4].transform, box, "BuyCashItem");
		Button("OK", box._NoticeBox[5].transform, box, "FigureBuyOK");
		box.gameObject.SetActive(false);
		return Fill(box);
	}

	static UIOptionPopup OptionPopupUI(Transform parent)
	{
		UIOptionPopup option = Add<UIOptionPopup>("OptionPopup", parent);
		option.OptionObj = Obj("Option", option.transform);
		Add<Animator>(option.OptionObj);
		Transform t = option.OptionObj.transform;
		// The volume slider sits on a sprite and sends OnVolumeChange to the popup.
		option._SoundContol = Add<UISlider>(Add<UISprite>("Volume", t).gameObject);
		option._SoundContol.eventReceiver = option.gameObject;
		option._SoundContol.functionName = "OnVolumeChange";
		// the language shown is the button; a tap switches to the other
		option._KoreanBtn = Button("Korean", t, option, "OnChangeEnglish");
		option._EnglishBtn = Button("English", t, option, "OnChangeKorean");
		Button("Credits", t, option, "OnCreadit");
		Button("CustomerCenter", t, option, "OnCustomerCenter");
		// TutoScene is the same function that the Guard6 tutorial guide sends.
		Button("Tutorial", t, option, "TutoScene");
		Button("Close", t, option, "OnClickClose");
		option._version = Add<UILabel>("Version", t);
		// The credits panel is a direct child of the popup, not of Option, and has its own Close
		// button that calls CloseCreadit.
		option._Creadit = Obj("Creadit", option.transform, false);
		Button("Close", option._Creadit.transform, option, "CloseCreadit");
		option._CommunityURL = "https://cafe.naver.com/guardhero";
		option.gameObject.SetActive(false);
		return option;
	}
}
