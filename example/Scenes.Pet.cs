// The pet shelf and the shop (UI Root).
using UnityEngine;

public static partial class Scenes
{
	static UIPetShelf PetShelfUI(Transform parent)
	{
		UIPetShelf shelf = Screen<UIPetShelf>("PetShelf", parent);
		shelf._event = Add<UIPelnevanCorverFlowEvent>("Event", shelf.transform);
		return shelf;
	}

	static UIShop ShopUI(Transform parent)
	{
		UIShop shop = Screen<UIShop>("Shop", parent);
		Add<Animator>(shop.ShopBtn);
		Add<Animator>(shop.CloseBtn);
		shop.CashPrices = new UILabel[5];
		for (int i = 0; i < shop.CashPrices.Length; i++) shop.CashPrices[i] = Add<UILabel>("CashPrice" + i, shop.transform);
		return shop;
	}
}
