/*
 * Each test plays part of a stage through the Harness command host and checks what the player
 * would see and what is saved. Setup goes through Enter, Go or StartToLobby. Play time is then
 * pushed forward with Until, Autoplay or "wait" commands. The checks read the shared GameDefine
 * statics, the game manager Gm, HUD labels through Show, and ObscuredPrefs. Every test ends with
 * Harness.NoErrors, so an error logged anywhere during the run fails it even when the asserts
 * pass.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;
using static Harness;

// Playing a stage through the scenes with the charts of NoteData (note_normal: enemies each second from 3 s, a bomb at
// 7, a coin at 10, a long note 13-14, a star at 18, high floors at 6 and 16).
public class StageTests
{
	/// <summary>
	/// Thousands commas are stripped before parsing, so a label showing "5,772" reads as 5772; a
	/// label that is not a whole number throws.
	/// </summary>
	static int Num(string path) { return int.Parse(Engine.FindAny(path).GetComponent<UILabel>().text.Replace(",", "")); }
	/// <summary>
	/// Only root objects are searched, and names must match exactly, so spawned notes are counted
	/// by their object name.
	/// </summary>
	static GameObject[] Notes(string name) { return Engine.Roots().Where(g => g.name == name).ToArray(); }

	[Fact]
	public void CountInStartsMusicThenNotesRideToTheLineOnTheirSecond()
	{
		Enter(1, false);
		// While the counter still shows 3, the state is Wait and no music plays; both are checked
		// before the count ends.
		Assert.Contains("text \"3\"", Show("Game/Counter"));
		Assert.Equal(eGameState.Wait, Gm.GameState);
		Assert.False(Gm.GetBGMManager().IsPlayBGM);
		// Four seconds covers the whole three-second count-in.
		Harness.Run("wait 4");
		Assert.Contains("Counter inactive, text \"Go!\"", Show("Game/Counter"));
		Assert.Equal(eGameState.Play, Gm.GameState);
		// Until 0.95 and then 1.1 bracket the moment the first enemy appears, at about one second
		// of stage time.
		Until(0.95f);
		Assert.Empty(Notes("Enemy_Normal"));
		Until(1.1f);
		GameObject note = Notes("Enemy_Normal").Single();
		Transform line = GameObject.FindGameObjectWithTag("AttackCollider").transform;
		// The note's gap to the attack line equals the time left before its second, 3 s. At Now =
		// 1.1 it is 1.9 units short, so at one unit per second it reaches the line at exactly 3 s.
		Assert.InRange(line.position.x - note.transform.position.x - (3f - Now), -0.02f, 0.02f);
		Assert.Equal(0f, note.transform.position.y, 3);
		// the road scrolls one unit a second, as the notes ride
		float road = GameObject.Find("Road0").transform.position.x, t = Time.time;
		Until(2f);
		// Precision 1 compares to one decimal place, so the road's travel matches elapsed seconds
		// only roughly.
		Assert.Equal(Time.time - t, GameObject.Find("Road0").transform.position.x - road, 1);
		Harness.NoErrors();
	}

	// tables and charts read as written on a device whose numbers have a decimal comma (note_hard: 3.5 s, 4.5 s...)
	[Fact]
	public void TablesAndChartsReadTheSameUnderACommaDecimalCulture()
	{
		// Both the lobby start and the stage entry run inside the comma culture, so every table
		// and chart is parsed under it.
		InCommaCulture(() =>
		{
			StartToLobby();
			Go(1, false, GameDefine.eStageLevel.HARD);
		});
		// The smallest passive value is expected to come out as 0.01, the number as written in the
		// table.
		Assert.Equal(0.01f, GameDefine.dicPassiveInfo.Values.Min(p => p.fLevelValue[0]));
		Assert.Equal("note_hard", Gm.GetMainManager()._szMusicName);
		// The loaded note seconds, flattened and sorted, must equal the seconds read straight from
		// the chart asset.
		Assert.Equal(ChartSeconds(Resources.Load("NoteData/note_hard") as TextAsset), Gm.GetMainManager()._noteInfoList.SelectMany(l => l).Select(n => n._fSec).OrderBy(n => n));
		Harness.NoErrors();
	}

	// a big item taken during a dash ends the dash; when the big dash is over the player is as before
	[Fact]
	public void BigItemDuringADashEndsItAndTheBigDashLeavesThePlayerAsBefore()
	{
		Enter(1);
		PlayerController player = Gm.playerController;
		Vector3 size = player.GetComponent<BoxCollider>().size;
		// The dash is started by its coroutine name with a length of 4 s; half a second later time
		// runs at 1.3.
		player.StartCoroutine("SetDash", 4f);
		Harness.Run("wait 0.5");
		Assert.Equal(1.3f, Time.timeScale);
		// A trigger item tagged Item is placed on the player, so the next physics step picks it up
		// as a Big item.
		GameObject big = new GameObject("BigItem");
		big.tag = "Item";
		big.AddComponent<BoxCollider>().isTrigger = true;
		big.AddComponent<Item>().typeItem = Item.TypeItem.Big;
		big.transform.position = player.transform.position;
		Harness.Run("wait 0.1");
		// Time scale back at 1 shows that the big item ended the dash.
		Assert.Equal(1f, Time.timeScale);
		// Nine seconds is long enough for the big effect to run out.
		Harness.Run("wait 9");
		Assert.Equal(size, player.GetComponent<BoxCollider>().size);
		Assert.Equal(Vector3.one, player.transform.localScale);
		float hp = player.health;
		// After the big state ends, a 10-point hit takes roughly 10 health, the same as in the
		// miss test.
		player.TakeDamage(10f, true);
		Assert.InRange(hp - player.health, 9.9f, 11f);
		Harness.NoErrors();
	}

	[Fact]
	public void OpeningStoryTalksThenCountsIn()
	{
		Enter(0, false);
		Assert.Contains("OpenStory active", Show("Game/OpenStory"));
		Assert.Contains("HUD inactive", Show("Game/HUD"));
		// Next is refused before the dialogue opens; the host answers that its object is not
		// active.
		Assert.Contains("is not active", Harness.Run("click OpenStory/Dialogue/Next"));
		Harness.Run("click Game/OpenStory", "wait 1.5");
		// Only the first five characters are compared, because the line may still be typing out
		// after 1.5 s.
		Assert.Contains(GameDefine.dicDialogueInfo[0].dialogue.Substring(0, 5), Show("OpenStory/Dialogue/Text"));
		Assert.Contains("Sido active", Show("OpenStory/Dialogue/Sido"));
		// Three more lines, each followed by Next, bring the dialogue to the line where Guard
		// speaks; the game is still waiting.
		for (int i = 1; i < 4; i++) Harness.Run("click OpenStory/Dialogue/Next", "wait 1.5");
		Assert.Contains("Guard active", Show("OpenStory/Dialogue/Guard"));
		Assert.Equal(eGameState.Wait, Gm.GameState);
		// The last Next closes the story and starts the count-in.
		Harness.Run("click OpenStory/Dialogue/Next");
		Assert.Contains("OpenStory inactive", Show("Game/OpenStory"));
		Assert.Contains("text \"3\"", Show("Game/Counter"));
		Harness.Run("wait 4.1");
		Assert.Equal(eGameState.Play, Gm.GameState);
		Harness.NoErrors();
	}

	[Fact]
	public void PerfectPlayHitsEveryNoteCollectsItemsAndOpensResult()
	{
		Enter(1);
		Autoplay(0, 9.5f);
		// Combo 6 comes from the enemies at 3, 4, 5, 6, 8 and 9 s. The bomb at 7 adds nothing.
		// Fever 0.12 is 6 × 0.02.
		Assert.Contains("text \"6\"", Show("Combo/Count"));
		Assert.Contains("value 0.12", Show("HUD/Fever"));
		int gold = Num("HUD/Gold");
		// The coin from 10 s is collected by 10.45, adding exactly 10 gold.
		Until(10.45f);
		Assert.Equal(gold + 10, Num("HUD/Gold"));
		Assert.Empty(Notes("Coin"));
		Autoplay(9.5f, 12.5f);
		Until(12.75f);
		// During the long note, from 12.75 s, the LongNote button replaces Attack; Attack is back
		// by 17.5 s.
		Assert.Contains("LongNote active", Show("HUD/LongNote"));
		Assert.Contains("Attack inactive", Show("HUD/Attack"));
		Autoplay(12.5f, 17.5f);
		Assert.Contains("Attack active", Show("HUD/Attack"));
		int score = Num("HUD/Score");
		// The star at 18 s adds exactly 100 score.
		Until(18.45f);
		Assert.Equal(score + 100, Num("HUD/Score"));
		Autoplay(17.5f);
		Harness.Run("wait 2.5");
		Assert.Equal(12, Gm.result.eval_count[(int)EVALUATION.PERFECT] + Gm.result.eval_count[(int)EVALUATION.CRITICAL]);
		Assert.Equal(0, Gm.result.eval_count[(int)EVALUATION.MISS]);
		Assert.True(Gm.isAllCombo() && Gm.isAllPerfect());
		Assert.Contains("text \"12\"", Show("Combo/Count"));
		Assert.Contains("text \"5,772\"", Show("HUD/Score"));
		Assert.Contains("text \"60\"", Show("HUD/Gold"));
		Assert.Contains("GameResult active", Show("UI/GameResult"));
		// 14060 is the 14000 coins of a fresh save plus the 60 gold earned here.
		Assert.Equal(14060, ObscuredPrefs.GetInt("GameCoin"));
		Harness.NoErrors();
	}

	[Fact]
	public void MissBreaksComboAndHurtsAndBombHurts()
	{
		Enter(1);
		Autoplay(0, 3f);
		Until(3.96f);
		// Attack at 3.96 s hits the 4 s enemy, so the combo is 2; the 5 s enemy is then left
		// alone.
		Harness.Run("click HUD/Attack", "wait 0.1");
		Assert.Equal(2, (int)GameDefine.nComboCount);
		float hp = Gm.playerController.health;
		Until(5.4f);
		// The unhit 5 s enemy counts as one miss, resets the combo and costs about 10 health.
		Assert.Equal(0, (int)GameDefine.nComboCount);
		Assert.Equal(1, Gm.result.eval_count[(int)EVALUATION.MISS]);
		Assert.InRange(hp - Gm.playerController.health, 9.9f, 11f);
		// The HP bar value is health divided by 100, formatted with at most two decimals.
		Assert.Contains("value " + (Gm.playerController.health / 100f).ToString("0.##"), Show("HUD/HP"));
		// The 6 s enemy is played, so only the bomb at 7 s can change health next; it costs about
		// 20, twice a miss.
		Autoplay(5.5f, 6.5f);
		hp = Gm.playerController.health;
		Until(7.4f);
		Assert.InRange(hp - Gm.playerController.health, 19.8f, 21f);
		Assert.Contains("fxBombEffect active", Show("Effect/fxBombEffect"));
		Harness.NoErrors();
	}

	[Fact]
	public void JumpAndDoubleJumpLandOnTheGround()
	{
		Enter(1);
		Transform player = GameObject.FindGameObjectWithTag("Player").transform;
		Harness.Run("click HUD/Jump", "wait 0.1");
		float single = player.position.y;
		Assert.True(single > 0.5f);
		// A second jump lifts the player at least 0.3 higher; a third press does not lift it
		// further.
		Harness.Run("key Jump", "wait 0.1");
		float twice = player.position.y;
		Assert.True(twice > single + 0.3f);
		Harness.Run("key Jump", "wait 0.1");
		Assert.True(player.position.y <= twice);
		Harness.Run("wait 1");
		// A second after the last press the player stands at exactly height 0 and is grounded.
		Assert.Equal(0f, player.position.y);
		Assert.True(player.GetComponent<PlayerPhysics>().grounded);
		Harness.NoErrors();
	}

	[Fact]
	public void SelectedPetFollowsAndCallsItsMonster()
	{
		Harness.StartToLobby();
		ObscuredPrefs.SetInt("SelectedPetID", 4);
		// The '1' at index 4 of MyPets matches the selected pet ID 4.
		ObscuredPrefs.SetString("MyPets", "0000100000000000000000000");
		Go(1, false);
		GameObject pet = Gm.playerController.petObj;
		// The pet rises when the player jumps, after the count-in.
		Harness.Run("wait 4", "key Jump", "wait 0.3");
		Assert.True(pet.transform.position.y > 0.3f);
		Until(10.4f);
		// No raised enemy exists at 10.4 s. By 11.7 s the pet's Skill flag is on and exactly one
		// raised enemy is present.
		Assert.Empty(Notes("Enemy_Normal").Where(n => n.transform.position.y > 0.9f));
		Until(11.7f);
		Assert.True(pet.GetComponent<Animator>().GetBool("Skill"));
		Assert.Single(Notes("Enemy_Normal").Where(n => n.transform.position.y > 0.9f));
		Harness.NoErrors();
	}

	[Fact]
	public void FiftiethPerfectStartsShowTimeForSevenSeconds()
	{
		// stage 8's chart: its fiftieth enemy comes at 57 s, a floor-4 one at 62 s
		Enter(7);
		Autoplay(0, 56.5f);
		// Fever 0.98 is 49 perfects at 0.02 each; the fiftieth, at 57 s, reaches the full gauge
		// and starts show time.
		Assert.Equal("Fever active, value 0.98", Show("HUD/Fever"));
		Assert.False(GameDefine.bShowTime);
		Autoplay(56.5f, 57f);
		Assert.True(GameDefine.bShowTime);
		Assert.True(GameObject.Find("FeverTimeObject").activeSelf);
		// Show time dims the direct light to 0.01.
		Assert.Equal(0.01f, GameObject.Find("DirectLight").GetComponent<Light>().intensity);
		Autoplay(57f, 60.5f);
		// During show time, Thief enemies and one CoinBox come instead of normal enemies.
		Assert.NotEmpty(Notes("Thief"));
		Assert.Single(Notes("CoinBox"));
		Assert.Empty(Notes("Enemy_Normal"));
		Autoplay(60.5f, 64f);
		// By 64 s, seven seconds after 57, show time is off and its object is gone. The light is
		// back to 1 by 66 s.
		Assert.False(GameDefine.bShowTime);
		Assert.Null(GameObject.Find("FeverTimeObject"));
		Autoplay(64f, 66f);
		Assert.Equal(1f, GameObject.Find("DirectLight").GetComponent<Light>().intensity);
		Autoplay(66f);
		Harness.Run("wait 2.5");
		Assert.Equal(0, Gm.result.eval_count[(int)EVALUATION.MISS]);
		Assert.True(Gm.isAllCombo() && Gm.isAllPerfect());
		Harness.NoErrors();
	}

	[Fact]
	public void PauseStopsMusicAndScrollContinueCountsInExitGoesToLobby()
	{
		Enter(1);
		Until(1.5f);
		Harness.Run("click HUD/Pause");
		Assert.Contains("GamePause active", Show("UI/GamePause"));
		float t = Now, road = GameObject.Find("Road0").transform.position.x;
		Harness.Run("wait 2");
		// While paused, the stage clock and the road stay still.
		Assert.Equal(t, Now);
		Assert.Equal(road, GameObject.Find("Road0").transform.position.x);
		Harness.Run("click GamePause/Continue");
		// Continue starts a count-in. The clock stays still through 3.5 s and runs again within
		// the next second.
		Assert.Contains("text \"3\"", Show("Game/Counter"));
		Harness.Run("wait 3.5");
		Assert.Equal(t, Now);
		Harness.Run("wait 1");
		Assert.True(Now > t);
		Harness.Run("click HUD/Pause", "click GamePause/Exit", "wait 1");
		Assert.Equal("WaitingRoom", Application.loadedLevelName);
		// Exiting from pause loads the lobby scene with time scale back at 1.
		Assert.Equal(1f, Time.timeScale);
		Harness.NoErrors();
	}

	[Fact]
	public void ZeroHpKillsThePlayerStopsTheStageAndShowsTheResult()
	{
		Enter(1);
		// With 5 health, the first enemy reaching the player at 3 s is enough to kill it.
		Gm.playerController.health = 5f;
		Until(3.4f);
		Assert.True(GameDefine.bPlayerDie);
		Assert.True(GameObject.FindGameObjectWithTag("Player").GetComponent<Animator>().GetBool("Die"));
		Assert.False(Gm.GetBGMManager().IsPlayBGM);
		float road = GameObject.Find("Road0").transform.position.x;
		Harness.Run("wait 1");
		// After death the road stops and the result opens. No star string is saved for stage 1.
		Assert.Equal(road, GameObject.Find("Road0").transform.position.x);
		Assert.Contains("GameResult active", Show("UI/GameResult"));
		Assert.Equal("", ObscuredPrefs.GetString("StarNum1"));
		Harness.NoErrors();
	}

	[Fact]
	public void BossFallsThenEndingStoryThenResult()
	{
		Enter(6);
		Assert.Contains("BossHP active", Show("HUD/BossHP"));
		Autoplay(0, 5f);
		// Five seconds of hits leave the boss bar at 0.75.
		Assert.Contains("value 0.75", Show("HUD/BossHP"));
		Autoplay(5f);
		Assert.True(Gm.GameState != eGameState.Play);
		Harness.Run("wait 4");
		Assert.Contains("EndingStory active", Show("Game/EndingStory"));
		// The ending story shows dialogues 4 to 6. Each is checked whole after a second, then
		// skipped with Next.
		Assert.Contains(GameDefine.dicDialogueInfo[4].dialogue.Substring(0, 5), Show("EndingStory/Dialogue/Text"));
		// each line is shown whole before its Next is tapped
		for (int i = 4; i < 7; i++)
		{
			Harness.Run("wait 1");
			Assert.Contains("text \"" + GameDefine.dicDialogueInfo[i].dialogue + "\"", Show("EndingStory/Dialogue/Text"));
			Harness.Run("click EndingStory/Dialogue/Next");
		}
		Harness.Run("wait 0.1");
		// After the last line the game UI closes and the result opens.
		Assert.Contains("Game inactive", Show("UI/Game"));
		Assert.Contains("GameResult active", Show("UI/GameResult"));
		Harness.NoErrors();
	}

	[Fact]
	public void JudgementWindowsAtTheirEdges()
	{
		Enter(1);
		// Offsets below 0.1 (including -0.0999) are perfect for 404 points, below 0.14 excellent
		// for 303, below 0.2 great for 202. Anything from 0.2 up, even 1, is good for 101.
		float[] edges = { 0f, -0.0999f, 0.1f, 0.1399f, 0.14f, 0.1999f, 0.2f, 0.3299f, 0.33f, 1f };
		EVALUATION[] evals = { EVALUATION.PERFECT, EVALUATION.PERFECT, EVALUATION.EXCELLENT, EVALUATION.EXCELLENT, EVALUATION.GREAT, EVALUATION.GREAT, EVALUATION.GOOD, EVALUATION.GOOD, EVALUATION.GOOD, EVALUATION.GOOD };
		int[] points = { 404, 404, 303, 303, 202, 202, 101, 101, 101, 101 };
		for (int i = 0; i < edges.Length; i++)
		{
			float score = Gm.result.score;
			Gm.AddDefeatNum(edges[i]);
			// A critical hit is counted as perfect, since both score the same here.
			EVALUATION eval = Gm.evaluation == EVALUATION.CRITICAL ? EVALUATION.PERFECT : Gm.evaluation;
			Assert.Equal(evals[i], eval);
			Assert.Equal(points[i], Gm.result.score - score, 1);
		}
		Harness.NoErrors();
	}
}
