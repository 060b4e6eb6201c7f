// The stage scenes (one builder for every stage index, ShowTime and the non-stop road) and their prefabs.
using UnityEngine;

public static partial class Scenes
{
	// the chart's note types, 1-based: MainManager._pfCharacter[type-1]
	static readonly string[] s_szNotes = { "Enemy_Normal", "Bomb", "LongNote_Start", "LongNote_End", "StarItem", "Coin", "CoinBox", "Thief" };

	static void Stage(string scene)
	{
		// The camera stands at (0, 0.5, -5) and carries the audio source, GameManager and
		// BGMManager, plus either MainManager or the non-stop road.
		Camera cam = Camera("Main Camera", null, "MainCamera");
		cam.transform.position = new Vector3(0f, 0.5f, -5f);
		Add<AudioSource>(cam.gameObject);
		GameManager gm = Add<GameManager>(cam.gameObject);
		Add<BGMManager>(cam.gameObject);
		// The note prefabs follow the order of s_szNotes, so the note of chart type t sits at
		// index t - 1.
		GameObject[] notes = new GameObject[s_szNotes.Length];
		for (int i = 0; i < s_szNotes.Length; i++)
		{
			// name is copied per iteration, so each lambda builds its own note type.
			string name = s_szNotes[i];
			notes[i] = Engine.Asset(() => Note(name));
		}
		// Only the exact scene name "NonStop" takes the road branch. Every other name, ShowTime
		// included, gets a MainManager holding the notes.
		bool nonStop = scene == "NonStop";
		if (nonStop) NonStopRoad(cam.gameObject, notes);
		else Add<MainManager>(cam.gameObject)._pfCharacter = notes;
		gm.DirectLight = Add<Light>("DirectLight", null).gameObject;
		gm.FeverTimeObject = Obj("FeverTimeObject", null, false);

		// The Effect root is tagged "Effect". The foreach over its Transform reaches only its
		// direct children, and each of them is switched off.
		Effect effect = Fill(Add<Effect>("Effect", null));
		effect.tag = "Effect";
		foreach (Transform fx in effect.transform) fx.gameObject.SetActive(false);
		Fill(Add<SFXController>("SFXController", null));

		Scenery(Obj("Map").transform, nonStop);
	}

	// the road and props scroll toward +x with the music (one unit a second), as the notes do; the crowd keeps MainManager's beat
	static void Scenery(Transform map, bool nonStop)
	{
		// Two road pieces start at x 0 and x -9.2, so they sit one piece length apart, and each
		// has endPositon 9.2.
		RoadScroll[] road = new RoadScroll[2];
		for (int i = 0; i < road.Length; i++)
		{
			road[i] = Add<RoadScroll>("Road" + i, map);
			road[i].transform.localPosition = new Vector3(-9.2f * i, -0.5f, 0f);
			road[i].endPositon = 9.2f;
			road[i].showMesh = false;
		}
		// Each piece points to the other through _parentTrans.
		road[0]._parentTrans = road[1].transform;
		road[1]._parentTrans = road[0].transform;

		// The fence starts at x -6 with end 8 and recyclePlusPos -12. Its ShowMesh watches the
		// fence's own MeshRenderer with fShowPosition -8.
		RoadScroll fence = Add<RoadScroll>("Fence", map);
		fence.transform.localPosition = new Vector3(-6f, 0f, 1f);
		fence.endPositon = 8f;
		fence.recyclePlusPos = -12f;
		ShowMesh mesh = Add<ShowMesh>(fence.gameObject);
		mesh.myMesh = Add<MeshRenderer>(fence.gameObject);
		mesh.fShowPosition = -8f;

		// The landmark starts far back at x -20, ends at 70 and has recyclePlusPos -30. Its Tower
		// renderer starts disabled.
		RoadScroll landMark = Add<RoadScroll>("LandMark", map);
		landMark.transform.localPosition = new Vector3(-20f, 0f, 3f);
		landMark.endPositon = 70f;
		landMark.recyclePlusPos = -30f;
		landMark.showMesh = false;
		Add<ShowLandMark>(landMark.gameObject);
		Add<MeshRenderer>("Tower", landMark.transform).enabled = false;
		// DisableObject on the map holds the landmark and a list of objects to disable, which here
		// contains only the fence.
		DisableObject disable = Add<DisableObject>(map.gameObject);
		disable.LandMarkObject = landMark.gameObject;
		disable.disableObject = new[] { fence.gameObject };

		Add<FloorControl>("Floor", map).endPositon = FloorControl.WIDTH;
		Add<MoveAndDelete>("Cloud", map).endPositon = 30f;
		Add<Scroll_Mapping>("Sky", map).gameObject.AddComponent<MeshRenderer>();
		// The crowd is built only outside the non-stop road.
		if (!nonStop) Add<MapAnimatorStop>("Crowd", map).gameObject.AddComponent<Animator>();

		Transform props = Add<CombineChildren>("Props", map).transform;
		// Both props share this one Material while each gets its own Mesh, and they sit at x 0 and
		// x 1 at z 2 under the CombineChildren root.
		Material material = new Material();
		for (int i = 0; i < 2; i++)
		{
			GameObject prop = Obj("Prop" + i, props);
			prop.transform.localPosition = new Vector3(i, 0f, 2f);
			Add<MeshFilter>(prop).sharedMesh = new Mesh();
			Add<MeshRenderer>(prop).sharedMaterial = material;
		}
	}

	// a note of the chart: it rides the road to the attack line (EnemyGroupControl); items are picked up on touch
	static GameObject Note(string name)
	{
		GameObject note = Obj(name);
		// The tags map as follows: Bomb to "Bomb", CoinBox to "Box", StarItem and Coin to "Item".
		// Enemy_Normal, both long-note ends and Thief all become "Enemy".
		note.tag = name == "Bomb" ? "Bomb" : name == "CoinBox" ? "Box" : name == "StarItem" || name == "Coin" ? "Item" : "Enemy";
		BoxCollider box = Add<BoxCollider>(note);
		box.isTrigger = true;
		// The trigger box is 0.1 by 0.1 by 1.
		box.size = new Vector3(0.1f, 0.1f, 1f);
		EnemyGroupControl enemy = Add<EnemyGroupControl>(note);
		// A name that starts with "LongNote" and ends with "Start" is START. Any other LongNote
		// name is END.
		if (name.StartsWith("LongNote"))
			enemy._LongNote = name.EndsWith("Start") ? EnemyGroupControl.enumLongNote.START : EnemyGroupControl.enumLongNote.END;
		if (name == "Bomb") enemy.damage = 20f;
		// The coin box gets a kinematic Rigidbody.
		if (name == "CoinBox") Add<Rigidbody>(note).isKinematic = true;
		if (note.tag == "Item")
		{
			// Coin gives Coin type with 10 points. StarItem gives Score type with 100 points.
			Item item = Add<Item>(note);
			item.typeItem = name == "Coin" ? Item.TypeItem.Coin : Item.TypeItem.Score;
			item.scoreAdd = name == "Coin" ? 10f : 100f;
		}
		return note;
	}

	static void StagePrefabs()
	{
		// Registers the players Guard_00 to Guard_05 under Prefabs/RealChar, one name per
		// iteration.
		for (int i = 0; i < 6; i++)
		{
			string name = "Guard_" + i.ToString("00");
			Engine.RegisterPrefab("Prefabs/RealChar/" + name, () => Player(name));
		}
		// CoinBox and Thief are also registered as standalone prefabs, built through Note.
		Engine.RegisterPrefab("Prefabs/Characters/CoinBox", () => Note("CoinBox"));
		Engine.RegisterPrefab("Prefabs/Characters/Thief", () => Note("Thief"));
		Engine.RegisterPrefab("Prefabs/UI/petSkillChangeEffect", () => Obj("petSkillChangeEffect"));
	}

	// the player: its body, the attack box a little ahead (toward -x, where the notes come from), effects and pet spot
	static GameObject Player(string name)
	{
		GameObject player = Obj(name);
		player.tag = "Player";
		BoxCollider body = Add<BoxCollider>(player);
		// The body is centred at y 0.25 with height 0.5, so it spans y 0 to 0.5.
		body.center = new Vector3(0f, 0.25f, 0f);
		body.size = new Vector3(0.2f, 0.5f, 1f);
		Add<Animator>(player);
		PlayerController pc = Add<PlayerController>(player);
		// the iris opening around the player as it appears (GameManager holds it off until the count-in)
		HelperFadeOut iris = Add<HelperFadeOut>(player);
		iris.color_Image = new Texture2D(1, 1);
		iris.circle_Image = new Texture2D(1, 1);

		GameObject attack = Obj("AttackCollider", player.transform);
		attack.tag = "AttackCollider";
		// The attack box is centred at x -0.35 and is 0.56 wide, so it covers x -0.63 to -0.07 and
		// y -0.05 to 0.45 relative to the player.
		attack.transform.localPosition = new Vector3(-0.35f, 0.2f, 0f);
		BoxCollider box = Add<BoxCollider>(attack);
		box.isTrigger = true;
		box.size = new Vector3(0.56f, 0.5f, 1f);
		Add<AttackColliderControl>(attack).collider = box;

		pc.jumpSound = new[] { new AudioClip(), new AudioClip() };
		pc.evalSound = new AudioClip[1];
		pc.itemEatSound = new[] { new AudioClip(), new AudioClip() };
		// panjungFX holds Perfect at index 0 and Hit at index 1.
		pc.panjungFX = new[] { Obj("Perfect", player.transform, false), Obj("Hit", player.transform, false) };
		pc.CoinHitEffect = Particles("CoinHitEffect", "Coin_Stars");
		pc.HealthPotionEffect = Particles("HealthPotionEffect", "HealthPotion_Stars");
		pc._EffectAlphabet = Particles("EffectAlphabet", "Flash");
		pc.petObj = Obj("PetSpot", player.transform);
		// The pet spot is on the +x side at (0.35, 0.3).
		pc.petObj.transform.localPosition = new Vector3(0.35f, 0.3f, 0f);
		pc._EffectSkill = Obj("EffectSkill", player.transform, false);
		Add<DisableofTime>(pc._EffectSkill).DisableTime = 1f;
		// the pierce skill's hitbox over the road ahead, off until the skill turns it on
		pc.skillObj = Obj("SkillCollider", player.transform, false);
		pc.skillObj.transform.localPosition = new Vector3(-1.5f, 0.4f, 0f);
		KwanTongColliderControl skill = Add<KwanTongColliderControl>(pc.skillObj);
		skill.player = pc;
		skill.collider = Add<BoxCollider>(pc.skillObj);
		skill.collider.isTrigger = true;
		// Centred at x -1.5 and 3 wide, the skill box covers x -3 to 0 and y 0 to 0.8 relative to
		// the player.
		skill.collider.size = new Vector3(3f, 0.8f, 1f);
		return Fill(pc).gameObject;
	}

	static GameObject Particles(string name, string child)
	{
		GameObject fx = Obj(name);
		// The effect root has one child with a ParticleSystem, named by child.
		Add<ParticleSystem>(child, fx.transform);
		return fx;
	}

	static UIGame GameUI(Transform parent)
	{
		UIGame game = Add<UIGame>("Game", parent);
		Transform t = game.transform;
		Transform hud = Obj("HUD", t).transform;
		// Only the HUD is listed for hideAndShow. The fever slider appears in both bossHide and
		// ShowTimeHide, while NonStopHide holds the distance marker.
		game.hideAndShow = new[] { hud.gameObject };
		game._scoreLabel = Add<UILabel>("Score", hud);
		game._goldLabel = Add<UILabel>("Gold", hud);
		game._hpSlider = Add<UISlider>("HP", hud);
		game._foreBG = Add<UISprite>("Fore", game._hpSlider.transform).gameObject;
		game._feverTimeSlider = Add<UISlider>("Fever", hud);
		game._bossHpSlider = Add<UISlider>("BossHP", hud);
		game._CharDistance = Obj("Marker", hud);
		game.bossHide = new[] { game._feverTimeSlider.gameObject };
		game.ShowTimeHide = new[] { game._feverTimeSlider.gameObject };
		game.NonStopHide = new[] { game._CharDistance };
		game._AlphabetObject = new GameObject[5];
		// Substring(i, 1) gives the letter objects G, U, A, R and D at indexes 0 to 4.
		for (int i = 0; i < 5; i++) game._AlphabetObject[i] = Obj("GUARD".Substring(i, 1), hud, false);
		game._AttackBtn = Button("Attack", hud, game, "OnBtnAttack", false);
		Add<UIAni>(game._AttackBtn);
		game._LongNoteBtn = Obj("LongNote", hud, false);
		Add<BoxCollider>(game._LongNoteBtn);
		Add<TweenPosition>(game._LongNoteBtn).enabled = false;
		// The long-note button works by holding: a press calls OnPressLongAttack and a release
		// calls OnReleaseLongAttack. Its position tween starts disabled.
		UIEventTrigger hold = Add<UIEventTrigger>(game._LongNoteBtn);
		hold.onPress.Add(new EventDelegate(game, "OnPressLongAttack"));
		hold.onRelease.Add(new EventDelegate(game, "OnReleaseLongAttack"));
		Button("Jump", hud, game, "OnBtnJump", false);
		Button("Pause", hud, game, "OnBtnPause");

		UIGameHit hit = Add<UIGameHit>("Combo", t);
		hit._hitCountLabel = Add<UILabel>("Count", hit.transform);
		hit._hitBgSprite = Add<UISprite>("BG", hit.transform);
		hit._hitAlphaObject = Add<UISprite>("Flash", hit.transform);
		game._gameHit = hit;
		game._counter = Add<UICounter>("Counter", t);
		game._counter._counterLabel = Add<UILabel>(game._counter.gameObject);
		game._damage = Add<UISprite>("Damage", t);
		game._ShowTimeTitle = Obj("ShowTimeTitle", t, false);
		// The skill effect toast slides with TweenPosition and the skill count toast fades with
		// TweenAlpha. Each calls its own hide handler on the game.
		game._SkillEffect = Toast<TweenPosition>("SkillEffect", game, "HideSkillEffect");
		game._SkillCount = Toast<TweenAlpha>("SkillCount", game, "HideSkillCount");

		// the opening story starts its dialogue when tapped; the ending one when its scale tween ends
		game.OpenStory = Story("OpenStory", game, "GameStart");
		// The opening story plays dialogue numbers 0 to 3, and the ending story plays 4 to 6
		// through SecondDialogueNumber.
		game.OpenStory.GetComponent<DialogueNum>().DialogueNumber = new[] { 0, 1, 2, 3 };
		// Wire links the opening story to the Init of its dialogue and passes the story itself as
		// the parameter.
		Wire(game.OpenStory, game.OpenStory.GetComponentInChildren<UIDialogue>(true), "Init")._parameter = game.OpenStory;
		game.EndingStory = Story("EndingStory", game, "EndStory");
		game.EndingStory.GetComponent<DialogueNum>().SecondDialogueNumber = new[] { 4, 5, 6 };
		// The ending grows from a tenth of full size over 0.5 s. The tween's receiver is found by
		// the name "Dialogue", which Story has already created.
		TweenScale grow = Add<TweenScale>(game.EndingStory);
		grow.from = Vector3.one * 0.1f;
		grow.duration = 0.5f;
		grow.enabled = false;
		grow.eventReceiver = game.EndingStory.transform.Find("Dialogue").gameObject;
		grow.callWhenFinished = "SecondInit";

		Fill(game).gameObject.SetActive(false);
		return game;
	}

	static GameObject Toast<T>(string name, UIGame game, string hide) where T : UITweener
	{
		// The label sits under the game with a tween of type T. When the tween finishes it calls
		// the hide function on the game, and the label starts switched off.
		T tween = Add<T>(Add<UILabel>(name, game.transform).gameObject);
		tween.eventReceiver = game.gameObject;
		tween.callWhenFinished = hide;
		tween.gameObject.SetActive(false);
		return tween.gameObject;
	}

	// a story picture with its dialogue box (speakers "Sido" and "Guard") and a skip button
	static GameObject Story(string name, UIGame game, string skip)
	{
		GameObject story = Add<UI2DSprite>(name, game.transform).gameObject;
		UIDialogue talk = Add<UIDialogue>("Dialogue", story.transform);
		// The Next button calls IndexPlus on the dialogue and starts switched off.
		talk.dialogueLabel = Add<UILabel>("Text", talk.transform);
		talk.dialogueSpriteTrans = Add<UISprite>("Box", talk.transform).transform;
		talk.nextBtn = Button("Next", talk.transform, talk, "IndexPlus");
		talk.nextBtn.SetActive(false);
		// charObject holds Sido at index 0 and Guard at index 1, both children of the dialogue.
		Add<DialogueNum>(story).charObject = new[] { Obj("Sido", talk.transform, false), Obj("Guard", talk.transform, false) };
		// Skip calls the given function on the game: GameStart for the opening story and EndStory
		// for the ending story.
		Button("Skip", story.transform, game, skip);
		story.SetActive(false);
		return story;
	}

	static UIGamePause GamePauseUI(Transform parent)
	{
		// The pause screen has Continue and Exit, each calling its handler on the pause screen,
		// and it starts switched off.
		UIGamePause pause = Add<UIGamePause>("GamePause", parent);
		Button("Continue", pause.transform, pause, "OnBtnContinue");
		Button("Exit", pause.transform, pause, "OnBtnExit");
		pause.gameObject.SetActive(false);
		return pause;
	}
}
