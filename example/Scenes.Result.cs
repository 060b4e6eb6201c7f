// The stage result screen (UI Root).
using UnityEngine;

public static partial class Scenes
{
	static UIGameResult GameResultUI(Transform parent)
	{
		UIGameResult result = Add<UIGameResult>("GameResult", parent);
		Add<TweenScale>(result.gameObject).enabled = false;
		result._scoreLabel = Counter("Score", result.transform, result, "ScoreTweenFinish");
		result._exprience = Add<UISprite>("Exp", result.transform).gameObject;
		result._arrStarGrade = new UISprite[0];
		result.starMission = new UILabel[0];
		result.comboAndPanjung = new UILabel[5];
		Fill(result).gameObject.SetActive(false);
		return result;
	}
}
