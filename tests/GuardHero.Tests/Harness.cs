using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game as the host does: a fresh process with its own save file, the scenes of example/, typed commands.
public static class Harness
{
	/// <summary>
	/// One save file per test run, named by a new Guid, so runs side by side never share a save.
	/// </summary>
	static readonly string s_prefs = Path.Combine(Path.GetTempPath(), "GuardHeroTests", Guid.NewGuid() + ".txt");
	public static StringWriter Log = new StringWriter();

	// the game's static fields with the values a new process starts with
	static readonly Tuple<FieldInfo, object>[] s_statics = typeof(GameDefine).Assembly.GetTypes()
		.Where(t => !t.ContainsGenericParameters)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(f => !f.IsLiteral && !f.IsInitOnly)
		.Select(f => Tuple.Create(f, Copy(f.GetValue(null)))).ToArray();

	static object Copy(object v)
	{
		// Arrays are cloned and collections rebuilt through their copy constructor, so the game's
		// later changes don't reach the snapshot. The elements themselves are shared, and any
		// other value is kept as it is.
		if (v is Array) return ((Array)v).Clone();
		if (v is System.Collections.ICollection) return Activator.CreateInstance(v.GetType(), v);
		return v;
	}

	// The game's statics as a new process has them; the save is kept unless a new one is asked for.
	public static void NewProcess(bool newSave = true)
	{
		// The values are copied again on restore, so one test's changes to a collection never
		// reach the snapshot the next test restores from.
		foreach (var s in s_statics) s.Item1.SetValue(null, Copy(s.Item2));
		// With newSave false the file stays, which is the same as restarting the game on its old
		// save.
		if (newSave && File.Exists(s_prefs)) File.Delete(s_prefs);
		PlayerPrefs.path = s_prefs;
		Log = new StringWriter();
		Engine.Out = Log;
		Scenes.Install();
	}

	// From build index 0 through the story cuts and "Intro" to the lobby.
	public static void StartToLobby(bool newSave = true)
	{
		NewProcess(newSave);
		Boot();
	}

	public static void Boot()
	{
		Engine.Start(0);
		Run("wait 2", "click Cut1/Next", "click Cut2/Next", "click Cut3/Start", "wait 3");
		Assert.Equal("WaitingRoom", Application.loadedLevelName);
	}

	// A new save past the tutorial holding these "key=value" entries, then the start to the lobby.
	public static void StartWithSave(params string[] save)
	{
		NewProcess();
		// Step 31 is the finished tutorial. The records are written before Boot so the start reads
		// them.
		ObscuredPrefs.SetInt("Tutorial", 31);
		foreach (string kv in save)
		{
			string[] p = kv.Split('=');
			// These keys are saved as strings; every other value is parsed as an int.
			if (p[0].StartsWith("StarNum") || p[0] == "MyFigures" || p[0] == "MyPets" || p[0] == "MyUpgrade") ObscuredPrefs.SetString(p[0], p[1]);
			else ObscuredPrefs.SetInt(p[0], int.Parse(p[1]));
		}
		Boot();
	}

	public static string Run(params string[] commands)
	{
		// Each command's output goes on its own line, so Show with several paths gives one line
		// per path, in order.
		return string.Join("\n", commands.Select(Program.Execute));
	}

	public static string Show(params string[] paths)
	{
		return Run(paths.Select(p => "show " + p).ToArray());
	}

	public static int Pref(string key)
	{
		return ObscuredPrefs.GetInt(key);
	}

	// runs the body as on a device whose numbers are written with a decimal comma
	public static void InCommaCulture(Action body)
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		// finally puts the culture back even when an assertion in the body throws.
		try { body(); }
		finally { CultureInfo.CurrentCulture = culture; }
	}

	// a chart's seconds as its file writes them
	public static float[] ChartSeconds(TextAsset chart)
	{
		// This skips the three header lines. The fourth column holds the seconds and is parsed
		// with the invariant culture, since the file always writes a decimal point whatever the
		// device's culture.
		return chart.text.Split('\n').Skip(3).Select(l => float.Parse(l.Split(',')[3], CultureInfo.InvariantCulture)).OrderBy(t => t).ToArray();
	}

	public static void NoErrors()
	{
		Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
	}

	// ---- playing a stage with the charts of NoteData ----
	public static GameManager Gm { get { return Camera.main.GetComponent<GameManager>(); } }
	public static float Now { get { return Gm.GetCurBGMTime(); } }

	public static void Enter(int stage, bool countIn = true)
	{
		StartToLobby();
		Go(stage, countIn);
	}

	// from the lobby into a stage (normal level unless asked) as the start panel does, then through the count-in
	public static void Go(int stage, bool countIn, int level = GameDefine.eStageLevel.NOMAL)
	{
		// A fixed seed makes the game's random choices repeat from run to run.
		UnityEngine.Random.seed = 7;
		GameDefine.nCurStageNumber = stage;
		GameDefine.nCurStageLevel = level;
		UIManager.Instance.HideUI(UIManager.eUI.UI_TopMenu);
		UIManager.Instance.HideUI(UIManager.eUI.UI_WaitingRoom);
		UIManager.Instance.ShowUI(UIManager.eUI.UI_GameLoading);
		Run("wait 1.1");
		// Stage n loads the scene "Stage" + (n + 1), so stage 1 is "Stage2".
		Assert.Equal("Stage" + (stage + 1), Application.loadedLevelName);
		if (countIn) Run("wait 4");
	}

	// runs frames up to music time t; with letters, jumps for each letter the pet calls onto the non-stop road
	public static void Until(float t, bool letters = false)
	{
		// The loop runs at most 3000 frames, so a stopped clock or a play state that never ends
		// can't hang the test.
		for (int i = 0; i < 3000 && Now < t && Gm.GameState == eGameState.Play; i++)
		{
			if (letters) JumpForLetter();
			Engine.Frame();
		}
	}

	static GameObject s_letter;
	static float s_fLetterSec;
	static int s_nJumps;

	// a letter reaches the player half a second after it is called (NonStopMain.CreateAlphabet), two floors up: a double jump
	static void JumpForLetter()
	{
		GameObject letter = Engine.Roots().FirstOrDefault(g => g.name.StartsWith("Alphabet_"));
		if (letter != null && letter != s_letter)
		{
			s_letter = letter;
			s_fLetterSec = Now + 0.5f;
			s_nJumps = 2;
		}
		// && binds before ||. The first jump goes 0.15 s before the letter arrives, the second on
		// its arrival.
		if (s_nJumps == 2 && Now >= s_fLetterSec - 0.15f || s_nJumps == 1 && Now >= s_fLetterSec)
		{
			s_nJumps--;
			Run("key Jump");
		}
	}

	// plays the chart's notes in (from, to]: hits the enemies and thieves (jumping to floors 4 and up), jumps the bomb,
	// holds long notes; the non-stop road's chained charts too, jumping for the pet's letters if asked
	public static void Autoplay(float from, float to = 99f, bool letters = false)
	{
		float t = from;
		var notes = Gm.GetMainManager() != null ? Gm.GetMainManager()._noteInfoList : Gm.GetNonStopManager()._noteInfoList;
		// These are the notes of every list in (from, to], in time order.
		foreach (NoteInfo n in notes.SelectMany(l => l).Where(n => n._fSec > from && n._fSec <= to).OrderBy(n => n._fSec))
		{
			t = n._fSec;
			if (Gm.GameState != eGameState.Play) return;
			bool enemy = n._nType == 1 || n._nType == 8;
			if (enemy && n._nFloor >= 4) { Until(t - 0.1f, letters); Run("key Jump"); }
			if (enemy) { Until(t - 0.04f, letters); Run("key Fire1"); }
			if (n._nType == 2) { Until(t + 0.15f, letters); Run("key Jump"); }
			if (n._nType == 3) { Until(t - 0.1f, letters); Run("press HUD/LongNote"); }
			if (n._nType == 4) { Until(t + 0.1f, letters); Run("release HUD/LongNote"); }
		}
		// This runs 0.2 s past the last note so its result is in before the caller checks.
		Until(t + 0.2f, letters);
	}
}
