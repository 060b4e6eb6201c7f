using UnityEngine;
using System.Collections;

// Counts a UILabel's number up to a new value in the NGUI tween style; the label shows plain digits all along.
public class TweenCount : UITweener
{
	public int from;
	public int to;

	public void AddCount(int nCount)
	{
		from = 0;
		foreach (char c in GetComponent<UILabel>().text)
		{
			if (char.IsDigit(c))
			{
				from = from * 10 + (c - '0');
			}
		}
		to = nCount;
		PlayFromStart();
	}

	protected override void OnUpdate(float fFactor)
	{
		GetComponent<UILabel>().text = (from + (int)System.Math.Round((double)(to - from) * fFactor)).ToString();
	}
}
