// The non-stop popup and result screen (UI Root).
using UnityEngine;

public static partial class Scenes
{
	static NonStopStart NonStopPopupUI(Transform parent)
	{
		return Screen<NonStopStart>("NonStopPopup", parent);
	}

	static UINonStopResult NonStopResultUI(Transform parent)
	{
		return Screen<UINonStopResult>("NonStopResult", parent);
	}
}
