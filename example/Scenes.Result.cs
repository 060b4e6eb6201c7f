// The stage result screen (UI Root).
using UnityEngine;

public static partial class Scenes
{
	// the judgement labels in UIGameResult's order: perfect (and critical), excellent, great, good, miss
	static readonly string[] s_szJudges = { "Perfect", "Excellent", "Great", "Good", "Miss" };

	// the panel pops in, then ShowBlockBG pops the combo and judgement labels
	static UIGameResult GameResultUI(Transform parent)
	{
		UIGameResult result = Add<UIGameResult>("GameResult", parent);
		Transform t = result.transform;
		// When the panel's pop tween ends, it calls ShowBlockBG on the result.
		TweenScale pop = Pop(result.gameObject);
		pop.eventReceiver = result.gameObject;
		pop.callWhenFinished = "ShowBlockBG";
		// The score counter calls ScoreTweenFinish on the result when its count finishes.
		result._scoreLabel = Counter("Score", t, result, "ScoreTweenFinish");
		result._levelBounsLabel = Add<UILabel>("LevelBonus", t);
		result._goldLabel = Add<UILabel>("Gold", t);
		result._maxHitLabel = Add<UILabel>("MaxCombo", t);
		Pop(result._maxHitLabel.gameObject);
		// There is one label per judgement, so index i is named after s_szJudges[i] and the array
		// holds five labels.
		result.comboAndPanjung = new UILabel[s_szJudges.Length];
		for (int i = 0; i < s_szJudges.Length; i++)
		{
			result.comboAndPanjung[i] = Add<UILabel>(s_szJudges[i], t);
			Pop(result.comboAndPanjung[i].gameObject);
		}
		result._exprience = Add<UISprite>("Exp", t).gameObject;

		result._gradeObject = Obj("Grade", t);
		// There are three stars and three mission labels under Grade. Star i and mission i share
		// an index.
		result._arrStarGrade = new UISprite[3];
		result.starMission = new UILabel[3];
		for (int i = 0; i < 3; i++)
		{
			result._arrStarGrade[i] = Add<UISprite>("Star" + (i + 1), result._gradeObject.transform);
			Pop(result._arrStarGrade[i].gameObject);
			// Each star also carries a rotation tween and an alpha tween, both disabled, in
			// addition to its pop.
			Add<TweenRotation>(result._arrStarGrade[i].gameObject).enabled = false;
			Add<TweenAlpha>(result._arrStarGrade[i].gameObject).enabled = false;
			result.starMission[i] = Add<UILabel>("StarMission" + (i + 1), result._gradeObject.transform);
		}
		result._AllCombo = Obj("AllCombo", t, false);
		result._AllPerfect = Obj("AllPerfect", t, false);
		result._LevelupEffect = Engine.Asset(() => Obj("LevelUpEffect"));
		result.ResultBlockBG = Obj("BlockBG", t, false);
		Button("BackButton", t, result, "OnBtnBack");
		Button("RetryButton", t, result, "OnBtnReCallenge");
		Button("ConfirmButton", t, result, "OnBtnConfrim");
		result.gameObject.SetActive(false);
		return result;
	}

	/// <summary>
	/// Each pop grows from a tenth of full size over 0.3 s, with "to" left at the tweener's
	/// default. It starts disabled, so nothing moves until it is played.
	/// </summary>
	static TweenScale Pop(GameObject go)
	{
		TweenScale pop = Add<TweenScale>(go);
		pop.from = Vector3.one * 0.1f;
		pop.duration = 0.3f;
		pop.enabled = false;
		return pop;
	}
}
