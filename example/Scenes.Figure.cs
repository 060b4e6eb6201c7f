// The figure shelf and the description screen (UI Root).
using UnityEngine;

public static partial class Scenes
{
	static UIFigureShelf FigureShelfUI(Transform parent)
	{
		return Screen<UIFigureShelf>("FigureShelf", parent);
	}

	static UIFigureDescription FigureDescriptionUI(Transform parent)
	{
		return Screen<UIFigureDescription>("FigureDescription", parent);
	}
}
