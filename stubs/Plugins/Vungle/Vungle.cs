// Stand-in for the Vungle video-ads SDK. No ad is cached until a test calls SetAdCached(true) (stand-in only);
// playAd starts the cached ad and uses it up; it is viewed in full and ends after AdSeconds of game time.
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
		new GameObject("VungleAd").AddComponent<AdScreen>();
	}

	// the ad on screen: it plays for AdSeconds, then is viewed in full and ends
	class AdScreen : MonoBehaviour
	{
		void Start() { Invoke("End", (float)AdSeconds); }

		void End()
		{
			if (onAdViewedEvent != null) onAdViewedEvent(AdSeconds, AdSeconds);
			if (onAdEndedEvent != null) onAdEndedEvent();
			Destroy(gameObject);
		}
	}
}
