// The world map, its stage items and start panel, and the loading screen (UI Root screens).
using UnityEngine;

public static partial class Scenes
{
	static UIWorldMap WorldMapUI(Transform parent)
	{
		UIWorldMap map = Add<UIWorldMap>("WorldMap", parent);
		Add<UIPanel>(map.gameObject);
		// A null parent puts the background outside the map.
		map.WorldmapBG = Add<UI2DSprite>("WorldMapBG", null);
		map._StagePopup = StartPanel(parent).gameObject;
		map._3DChar = new GameObject[4];
		// the stage items along the map, 128 apart; a tap opens the start panel of that stage
		for (int i = 0; i < GameDefine.StageMexCount; i++)
		{
			UIStageItem item = Fill(Add<UIStageItem>("Stage" + (i + 1), map.transform));
			// Stage i is placed at x 128·i - 1280, so stage 1 sits at -1280 and stage 11 at 0.
			item.transform.localPosition = new Vector3(128 * i - 1280, 0, 0);
			item._Stage_Star = new GameObject[3];
			UIStageStar star = Add<UIStageStar>(item.gameObject);
			star.nIndex = i;
			star.starSprite = new UISprite[3];
			for (int s = 0; s < 3; s++)
				item._Stage_Star[s] = (star.starSprite[s] = Add<UISprite>("Star" + (s + 1), item.transform)).gameObject;
			Add<BoxCollider>(item.gameObject);
			// The delegate is given i, the stage index counted from zero.
			Add<UIEventTrigger>(item.gameObject).onClick.Add(new EventDelegate(map, "OnClickStagePopup", i));
		}
		// the three bosses stand at stages 7, 14 and 21
		for (int b = 1; b < 4; b++)
			map._3DChar[b] = Add<Animator>("Boss", map.transform.Find("Stage" + 7 * b)).gameObject;
		map.gameObject.SetActive(false);
		return Fill(map);
	}

	static UIStartPanel StartPanel(Transform parent)
	{
		UIStartPanel panel = Add<UIStartPanel>("StartPanel", parent);
		Transform t = panel.transform;
		panel.missionExplain = new UILabel[3];
		panel.ClearStar = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			panel.missionExplain[i] = Add<UILabel>("Mission" + (i + 1), t);
			panel.ClearStar[i] = Add<UISprite>("ClearStar" + (i + 1), t).gameObject;
		}
		// the level buttons, one group: the chosen one is disabled, a press sends OnSelectorAction
		Transform levels = Obj("Level", t).transform;
		GameObject[] buttons = new GameObject[3];
		// The buttons are indexed 0 Easy, 1 Normal and 2 Hard, and only 1 and 2 get a Lock child.
		string[] names = { "EasyButton", "NomalButton", "HardButton" };
		for (int i = 0; i < 3; i++)
		{
			buttons[i] = Obj(names[i], levels);
			// Wire is set to fire on press, and the button index together with the shared Level
			// root makes the three buttons one group.
			Wire(buttons[i], panel, "OnSelectorAction")._bUsingPress = true;
			UIPelnevanButton btn = Add<UIPelnevanButton>(buttons[i]);
			btn._groupRoot = levels;
			btn._nBtnIndex = i;
			if (i > 0) Obj("Lock", buttons[i].transform);
		}
		panel.EasyButton = buttons[0];
		panel.NomalButton = buttons[1];
		panel.HardButton = buttons[2];
		panel.ResultBG = Add<Animator>("ResultBG", t).gameObject;
		panel.ExitButton = Button("ExitButton", t, panel, "HideAndShowPanel");
		Add<Animator>(panel.ExitButton);
		// HardCoinDel hangs under the Normal button and EHardMoneyDel under the Hard button.
		panel.HardCoinDel = Add<Animator>("HardCoinDel", buttons[1].transform).gameObject;
		panel.EHardMoneyDel = Add<Animator>("EHardMoneyDel", buttons[2].transform).gameObject;
		Button("StartButton", t, panel, "OnBtnGameStart");
		panel.gameObject.SetActive(false);
		return Fill(panel);
	}

	static UILoading LoadingUI(Transform parent)
	{
		return Screen<UILoading>("Loading", parent);
	}
}
