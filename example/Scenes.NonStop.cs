// The non-stop popup and result screen (UI Root), and the non-stop road's camera (the stage builder's "NonStop" switch).
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Index-matched with _UpgradeItems. Each entry is both the toggle's object name and the
	/// argument passed to OnClickUpgradeType.
	/// </summary>
	static readonly string[] s_szUpgrades = { "Item1", "Item2", "Item3" };

	// the upgrade toggles (defence, critical, ShowTime) each tell the popup which one is shown
	static NonStopStart NonStopPopupUI(Transform parent)
	{
		NonStopStart popup = Screen<NonStopStart>("NonStopPopup", parent);
		Add<Animator>(popup._ResultBG);
		Add<Animator>(popup._ExitBG);
		popup._MyUpgrade = new UILabel[3];
		popup._UpgradeItems = new UIToggle[3];
		for (int i = 0; i < 3; i++)
		{
			popup._MyUpgrade[i] = Add<UILabel>("MyUpgrade" + i, popup.transform);
			UIToggle item = popup._UpgradeItems[i] = Add<UIToggle>(s_szUpgrades[i], popup.transform);
			// Sharing group 1 makes the three toggles exclusive, and only the first starts on.
			item.group = 1;
			item.value = i == 0;
			Add<BoxCollider>(item.gameObject);
			Add<UIEventTrigger>(item.gameObject).onClick.Add(new EventDelegate(popup, "OnClickUpgradeType", s_szUpgrades[i]));
		}
		Button("Upgrade", popup.transform, popup, "OnUpgrade");
		Button("Start", popup.transform, popup, "OnNonStopStart");
		Button("Close", popup.transform, popup, "OnClose");
		return popup;
	}

	// labels in UINonStopResult's order: score, combo, perfect, excellent, great, good, miss, gold, bonus
	static UINonStopResult NonStopResultUI(Transform parent)
	{
		UINonStopResult result = Add<UINonStopResult>("NonStopResult", parent);
		string[] names = { "Score", "Combo", "Perfect", "Excellent", "Great", "Good", "Miss", "Gold", "Bonus" };
		result._Labels = new UILabel[names.Length];
		for (int i = 0; i < names.Length; i++)
			result._Labels[i] = i == 0 ? Counter(names[i], result.transform, result, "ScoreTweenFinish") : Add<UILabel>(names[i], result.transform);
		result._LevelupEffect = Engine.Asset(() => Obj("LevelUpEffect"));
		Button("OK", result.transform, result, "OnClickOK");
		// Placeholders are filled before the screen is switched off, so it starts hidden.
		Fill(result).gameObject.SetActive(false);
		return result;
	}

	// NonStopMain in place of MainManager: its own normal, hard and EX charts chained, the pet's letters, and endless blank music
	static void NonStopRoad(GameObject cam, GameObject[] notes)
	{
		NonStopMain main = Add<NonStopMain>(cam);
		main._pfCharacter = notes;
		main._NonStopNomal = Charts("note_nonstop_normal");
		main._NonStopHard = Charts("note_nonstop_hard");
		main._NonStopEXHard = Charts("note_nonstop_ex");
		main._pAlphabet = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			// string + char gives "Alphabet_G" through "Alphabet_D". The name is a fresh local in
			// each pass, so each lambda keeps its own. A lambda reading i would see the loop's
			// final value, 5, which is past the end of "GUARD".
			string name = "Alphabet_" + "GUARD"[i];
			main._pAlphabet[i] = Engine.Asset(() => Letter(name));
		}
		main._saveCollider = Obj("SaveCollider", null, false);
		cam.GetComponent<AudioSource>().clip = new AudioClip();
	}

	static TextAsset[] Charts(params string[] names)
	{
		// A missing file gives a null entry instead of throwing, because of the as cast.
		return System.Array.ConvertAll(names, n => Resources.Load("NoteData/" + n) as TextAsset);
	}

	// a letter rides the road like a note and is picked up on touch; its name ends in the HUD letter it lights
	static GameObject Letter(string name)
	{
		GameObject letter = Obj(name);
		letter.tag = "Item";
		BoxCollider box = Add<BoxCollider>(letter);
		box.isTrigger = true;
		// A trigger, so touches pass through instead of stopping against the letter.
		box.size = new Vector3(0.1f, 0.1f, 1f);
		Add<EnemyGroupControl>(letter);
		Add<Item>(letter).typeItem = Item.TypeItem.Alphabet;
		return letter;
	}
}
