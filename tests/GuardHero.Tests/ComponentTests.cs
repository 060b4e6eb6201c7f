using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;
using static Harness;

// The components no script calls: held by the scenes where they fit, else set up here as a scene would hold them.
public class ComponentTests
{

	/// <summary>
	/// Builds a child GameObject holding one component of type T. Passing false to SetParent keeps
	/// the new object's local position, rotation and scale, so it sits at the parent's origin and
	/// takes on the parent's scale.
	/// </summary>
	static T Part<T>(Transform parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go.AddComponent<T>();
	}

	[Fact]
	public void StageOpensWithIrisAroundPlayerPulsesOnTheBeatAndSkillEffectGoesOff()
	{
		// The first start makes a new save. The prefs set after it are read by the second start,
		// which keeps that save, so the stage opens with figure 1 owned and selected.
		Harness.StartToLobby();
		ObscuredPrefs.SetInt("SelectedFigureID", 1);
		ObscuredPrefs.SetString("MyFigures", "110000");
		Harness.StartToLobby(false);
		Harness.Go(1, false);
		Harness.Run("wait 1");
		// the iris: four dark sides round a circle centred on the player, growing until the whole screen is open
		HelperFadeOut iris = Gm.playerController.GetComponent<HelperFadeOut>();
		// Each frame draws the four dark sides and then the circle, so the circle is the last of
		// five draws.
		Rect circle = GUI.drawn.Last().Key;
		Vector3 player = Camera.main.WorldToScreenPoint(Gm.playerController.transform.position);
		Assert.Equal(5, GUI.drawn.Count);
		Assert.Same(iris.circle_Image, GUI.drawn.Last().Value);
		Assert.InRange(circle.width, 1f, 2999f);
		Assert.Equal(player.x, circle.x + circle.width / 2, 2);
		// GUI rects count y down from the top, while screen points count it up from the bottom;
		// hence Screen.height - player.y.
		Assert.Equal(Screen.height - player.y, circle.y + circle.height / 2, 2);
		Harness.Run("wait 2");
		Assert.Empty(GUI.drawn);
		// the attack button pulses to half size and back once a beat (a quarter of the bar, MainManager._fBPS)
		Transform attack = Engine.FindAny("HUD/Attack").transform;
		// This is the beat in frames. With a 2 s bar at 60 frames a second: 2 × 0.25 × 60 = 30
		// frames.
		int beat = Mathf.RoundToInt(Gm.GetMainManager()._fBPS * 0.25f / Engine.FrameTime);
		float[] scale = new float[beat * 2];
		// The scale is read before each frame runs, over two beats, so each value can be checked
		// against the one a beat later.
		for (int i = 0; i < scale.Length; i++, Engine.Frame()) scale[i] = attack.localScale.x;
		Assert.InRange(scale.Min(), 0.5f, 0.52f);
		Assert.InRange(scale.Max(), 0.95f, 1f);
		for (int i = 0; i < beat; i++) Assert.Equal(scale[i], scale[i + beat]);
		// Shield Guard's Perfect heals and lights the skill effect, which turns itself off after a second
		Harness.Autoplay(0, 3f);
		Assert.Contains("EffectSkill active", Show("EffectSkill"));
		Harness.Run("wait 1");
		Assert.Contains("EffectSkill inactive", Show("EffectSkill"));
		Harness.NoErrors();
	}

	[Fact]
	public void SkillHitboxKnocksOutEachEnemyItTouchesThenGoes()
	{
		Harness.Enter(1);
		// This stops just short of the notes at 3 s, so the skill box is out before they arrive.
		Harness.Until(2.9f);
		GameObject skill = Gm.playerController.skillObj;
		skill.SetActive(true);
		Harness.Run("wait 0.1");
		Assert.Contains("fxPerfectEffect active", Show("Effect/fxPerfectEffect"));
		Assert.Contains("text \"2\"", Show("Combo/Count"));
		Harness.Run("wait 2");
		// the enemies of 3 to 6 s, none missed; the box gone after skillTime
		Assert.True(skill == null);
		Assert.Contains("text \"4\"", Show("Combo/Count"));
		Assert.Equal(0, Gm.result.eval_count[(int)EVALUATION.MISS]);
		Assert.Equal(0, GameDefine.byStar[1]);
		// the mission "Defeat 5 monsters" counted them: one more hit meets it
		Harness.Autoplay(7.5f, 8.5f);
		Assert.Equal(1, GameDefine.byStar[1]);
		Harness.NoErrors();
	}

	[Fact]
	public void DragOverTheDescriptionModelTurnsIt()
	{
		Harness.NewProcess();
		ObscuredPrefs.SetInt("Tutorial", 31);
		Harness.StartToLobby(false);
		Harness.Run("click WaitingRoom/Figure", "wait 3", "click FigureShelf/Touch", "wait 0.5");
		Transform model = Engine.FindAny("FigureDescription/_figureRootTrans").transform;
		Assert.True(model.childCount > 0);
		float y = model.eulerAngles.y;
		Harness.Run("drag FigureDescription/_figureRootTrans 30 0");
		// (delta + 540) % 360 - 180 folds the turn into -180..180 across the 0/360 wrap: going
		// from 5 to 355 gives (350 + 540) % 360 - 180 = -10. Each drag turns the model 10 degrees
		// against its direction, whatever its length: one drag right gives -10, and two drags left
		// then give +10 overall.
		Assert.Equal(-10f, (model.eulerAngles.y - y + 540f) % 360f - 180f, 2);
		Harness.Run("drag FigureDescription/_figureRootTrans -5 0", "drag FigureDescription/_figureRootTrans -5 0");
		Assert.Equal(10f, (model.eulerAngles.y - y + 540f) % 360f - 180f, 2);
		Harness.NoErrors();
	}

	// a horizontal carousel of five items 150 px apart behind a touch area, as a scene would hold it
	[Fact]
	public void SelectorSnapsToTheNearestItemReportsItAndStopsAtTheEnds()
	{
		Harness.StartToLobby();
		Transform box = Part<BoxCollider>(GameObject.Find("UI").transform, "ComboBox").transform;
		box.localScale = Vector3.one / 360f;
		UIPelnevanSelector selector = Part<UIPelnevanSelector>(box, "Selector");
		box.gameObject.AddComponent<UIPelnevanCorverFlowEvent>()._corverFlow = selector;
		selector._fItemInterval = 150f;
		selector._arrItem = new UIPelnevanSelectorItem[5];
		for (int i = 0; i < 5; i++)
		{
			selector._arrItem[i] = Part<UISprite>(selector.transform, "Item" + i).gameObject.AddComponent<UIPelnevanSelectorItem>();
			selector._arrItem[i]._nIndex = i;
			selector._arrItem[i].depth = true;
			selector._arrItem[i].gameObject.AddComponent<BoxCollider>();
		}
		// NGUI's UICamera only hits objects on its event layers, so the box and the items must be
		// on the UI layer for presses and drags to reach them.
		NGUITools.SetLayer(box.gameObject, LayerMask.NameToLayer("UI"));
		string log = "";
		selector._onChange = i => log += " change " + i;
		selector._onAction = (i, e) => log += " " + e + " " + i;
		selector.OnInitialize(5);
		// Initialising centres the last item: -(5 - 1) × 150 = -600. This is why the log's first
		// drag starts from item 4.
		Assert.Equal(-600f, selector.transform.localPosition.x, 2);
		// a drag moves it 2.5 times as far: 200 px right from the last item, 500 px, nearest item 1
		Harness.Run("press ComboBox", "drag ComboBox 100 0", "drag ComboBox 100 0", "release ComboBox", "wait 0.1");
		Assert.Equal(-150f, selector.transform.localPosition.x, 2);
		// The centred item gets the highest depth, its neighbour the next, and an item two away
		// gets 0.
		Assert.Equal(new[] { 1, 2, 0 }, new[] { 0, 1, 3 }.Select(i => selector._arrItem[i].GetComponent<UISprite>().depth));
		// A second 200 px drag would carry the carousel to -150 + 500 = 350, past the first item,
		// so it stops at 0. Clicking an item then reports a Drop of it without moving the
		// carousel.
		Harness.Run("press ComboBox", "drag ComboBox 100 0", "drag ComboBox 100 0", "release ComboBox", "wait 0.1", "click Selector/Item3");
		Assert.Equal(0f, selector.transform.localPosition.x, 2);
		Assert.Equal(" StartDrag 4 change 1 Drop 1 StartDrag 1 change 0 Drop 0 Drop 3", log);
		Harness.NoErrors();
	}

	[Fact]
	public void RankRowShowsPictureFigureNameRankAndScore()
	{
		Harness.NewProcess();
		Engine.Start(0);
		UIRankItem row = new GameObject("Row").AddComponent<UIRankItem>();
		row._thumbNailTexture = Part<UITexture>(row.transform, "Thumb");
		row._figureSprite = Part<UISprite>(row.transform, "Figure");
		row._nameLabel = Part<UILabel>(row.transform, "Name");
		row._rankLabel = Part<UILabel>(row.transform, "Rank");
		row._scoreLabel = Part<UILabel>(row.transform, "Score");
		Texture face = new Texture();
		row.SetRankItem(face, "Guard_02", "Mina", 3, 1234567);
		Assert.Same(face, row._thumbNailTexture.mainTexture);
		// The score is shown with thousands separators.
		Assert.Equal("Figure active, sprite Guard_02, fill 1\nName active, text \"Mina\"\nRank active, text \"3\"\nScore active, text \"1,234,567\"",
			Harness.Run("show Row/Figure", "show Row/Name", "show Row/Rank", "show Row/Score"));
		Harness.NoErrors();
	}

	[Fact]
	public void CameraMovesRightAtItsSpeedAfterItsTime()
	{
		Harness.NewProcess();
		Engine.Start(0);
		camerae cam = new GameObject("Camera").AddComponent<camerae>();
		cam.gameObject.AddComponent<Camera>();
		cam.FuTime = 1f;
		Harness.Run("wait 0.9");
		Assert.Equal(0f, cam.transform.position.x);
		Harness.Run("wait 1.1");
		// The camera is still at 0 after 0.9 s. After about a second of moving past FuTime it is
		// near 3.
		Assert.InRange(cam.transform.position.x, 2.9f, 3.1f);
		Harness.NoErrors();
	}
}
