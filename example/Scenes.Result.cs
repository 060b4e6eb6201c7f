// The stage result screen (UI Root).
using UnityEngine;

public static partial class Scenes
{
	static UIGameResult GameResultUI(Transform parent)
	{
		return Screen<UIGameResult>("GameResult", parent);
	}
}
