// The pet shelf and the shop (UI Root).
using UnityEngine;

public static partial class Scenes
{
	static UIPetShelf PetShelfUI(Transform parent)
	{
		return Screen<UIPetShelf>("PetShelf", parent);
	}

	static UIShop ShopUI(Transform parent)
	{
		return Screen<UIShop>("Shop", parent);
	}
}
