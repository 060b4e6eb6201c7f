// Stand-in for the Google Play billing bridge: every purchase answers unpaid. Nothing is credited and the screen
// fade that UINoticeBox.BuyCashItem turned on is turned off again.
using UnityEngine;
using System.Collections;

public class AndroidCashManager : MonoBehaviour
{
	public static AndroidCashManager Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	public void RequestBuy(string szProductID)
	{
		Debug.Log("AndroidCashManager: purchase of " + szProductID + " refused, unpaid");
		UIManager.Instance.SetFedeScreen(false);
	}
}
