// Stand-in for the Vungle video-ads SDK. No ad is cached until a test calls SetAdCached(true) (stand-in only);
// playAd shows the cached ad at once: started, viewed in full, ended, and the ad is used up.
using UnityEngine;
using System;

public static class Vungle
{
	const double AdSeconds = 15.0;
	static bool s_bAdCached;

	public static event Action onAdStartedEvent, onAdEndedEvent, onCachedAdAvailableEvent;
	public static event Action<double, double> onAdViewedEvent;

	public static void init(string androidAppId, string iosAppId)
	{
		Debug.Log("Vungle.init " + androidAppId + " / " + iosAppId);
	}

	public static void SetAdCached(bool bCached)
	{
		s_bAdCached = bCached;
		if (bCached && onCachedAdAvailableEvent != null) onCachedAdAvailableEvent();
	}

	public static bool isAdvertAvailable()
	{
		return s_bAdCached;
	}

	public static void playAd(bool incentivized, string user)
	{
		if (!s_bAdCached) return;
		s_bAdCached = false;
		if (onAdStartedEvent != null) onAdStartedEvent();
		if (onAdViewedEvent != null) onAdViewedEvent(AdSeconds, AdSeconds);
		if (onAdEndedEvent != null) onAdEndedEvent();
	}
}
