// The non-stop popup and result screen (UI Root).
using UnityEngine;

public static partial class Scenes
{
	static NonStopStart NonStopPopupUI(Transform parent)
	{
		NonStopStart popup = Screen<NonStopStart>("NonStopPopup", parent);
		Add<Animator>(popup._ResultBG);
		Add<Animator>(popup._ExitBG);
		popup._MyUpgrade = new UILabel[3];
		for (int i = 0; i < popup._MyUpgrade.Length; i++) popup._MyUpgrade[i] = Add<UILabel>("MyUpgrade" + i, popup.transform);
		popup._UpgradeItems = new UIToggle[0];
		return popup;
	}

	static UINonStopResult NonStopResultUI(Transform parent)
	{
		return Screen<UINonStopResult>("NonStopResult", parent);
	}
}
