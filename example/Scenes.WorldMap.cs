// The world map, its stage items and start panel, and the loading screen (UI Root screens).
using UnityEngine;

public static partial class Scenes
{
	static UIWorldMap WorldMapUI(Transform parent)
	{
		UIWorldMap map = Screen<UIWorldMap>("WorldMap", parent);
		Add<UIPanel>(map.gameObject);
		map._3DChar = new GameObject[4];
		for (int i = 1; i < map._3DChar.Length; i++) Add<Animator>(map._3DChar[i] = Obj("Boss" + i, map.transform));
		for (int i = 1; i <= GameDefine.StageMexCount; i++)
		{
			UIStageItem stage = Add<UIStageItem>("Stage" + i, map.transform);
			Add<BoxCollider>(stage.gameObject);
			stage._Stage_Star = new GameObject[3];
			for (int s = 0; s < 3; s++) stage._Stage_Star[s] = Add<UISprite>("Star" + s, stage.transform).gameObject;
			Fill(stage);
		}
		return map;
	}

	static UILoading LoadingUI(Transform parent)
	{
		return Screen<UILoading>("Loading", parent);
	}
}
