// The stage scenes (one builder for every stage index, ShowTime and the non-stop road) and their prefabs.
using UnityEngine;

public static partial class Scenes
{
	static void Stage(string scene)
	{
		Camera("Main Camera", null, "MainCamera");
	}

	static void StagePrefabs()
	{
	}

	static UIGame GameUI(Transform parent)
	{
		return Screen<UIGame>("Game", parent);
	}

	static UIGamePause GamePauseUI(Transform parent)
	{
		return Screen<UIGamePause>("GamePause", parent);
	}
}
