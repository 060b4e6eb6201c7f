// The world map, its stage items and start panel, and the loading screen (UI Root screens).
using UnityEngine;

public static partial class Scenes
{
	static UIWorldMap WorldMapUI(Transform parent)
	{
		return Screen<UIWorldMap>("WorldMap", parent);
	}

	static UILoading LoadingUI(Transform parent)
	{
		return Screen<UILoading>("Loading", parent);
	}
}
