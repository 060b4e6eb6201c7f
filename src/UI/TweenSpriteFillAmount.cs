using UnityEngine;
using System.Collections;

// Tweens the fillAmount of the UISprite on its object in the NGUI tween style.
public class TweenSpriteFillAmount : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float fFactor)
	{
		GetComponent<UISprite>().fillAmount = Mathf.Lerp(from, to, fFactor);
	}

	public static TweenSpriteFillAmount Begin(GameObject go, float fDuration, float fFill)
	{
		TweenSpriteFillAmount tween = Begin<TweenSpriteFillAmount>(go, fDuration);
		tween.from = go.GetComponent<UISprite>().fillAmount;
		tween.to = fFill;
		return tween;
	}
}
