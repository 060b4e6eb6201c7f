// The pet shelf and the shop (UI Root), the lobby's pet carousel and the pet plate.
using UnityEngine;

public static partial class Scenes
{
	// The lobby's pet carousel (built in "WaitingRoom"). Its drag moves it along world x while its index is read along its
	// local z, so its root is turned a quarter about y; the camera's walk to the shelf ends looking along -z at it.
	static void PetCarousel()
	{
		Transform cam = GameObject.Find("WaitingRoomReaction").transform;
		AnimationClip walk = cam.animation.clips.Find(c => c.name == "camera_walk_Pet");
		walk.moves = true;
		walk.startPosition = cam.localPosition;
		walk.startRotation = cam.localRotation;
		// The walk ends 5 units back along -z, turned half round about y, so the camera faces -z.
		walk.endPosition = cam.localPosition + new Vector3(0f, 0f, -5f);
		walk.endRotation = Quaternion.Euler(0f, 180f, 0f);
		// half a unit in front: the centred pet at the middle of the screen, its neighbours 170 pixels aside
		GameObject root = Obj("UIPelnevanPetSelector");
		// Placed half a unit further along -z, in front of the camera where the walk ends.
		root.transform.position = walk.endPosition + new Vector3(0f, 0f, -0.5f);
		// Euler(0, 90, 0) turns local +z onto world +x, so the index read along local z follows
		// the drag along world x.
		root.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		UIPelnevanPetSelector selector = Add<UIPelnevanPetSelector>("PetSelector", root.transform);
		selector._fItemInterval = 0.15f;
		selector._fScaleOffset = 0.03f;
		selector._fPositionOffset = 0.05f;
	}

	static UIPetShelf PetShelfUI(Transform parent)
	{
		UIPetShelf shelf = Add<UIPetShelf>("PetShelf", parent);
		Transform t = shelf.transform;
		shelf._event = TouchArea(t);
		shelf.figureAddChildObject = Obj("Plates", t);
		// At 1/360 scale, 360 plate units make one world unit.
		shelf.figureAddChildObject.transform.localScale = Vector3.one / 360f;
		// the plate prefab sits in a switched-off holder in the shelf: copied with the UI Root, its Selected button points at the live shelf
		shelf.figureBottom = PetPlate(shelf);
		// Parented with worldPositionStays false so the plate keeps its local values. The holder
		// is inactive, so the template itself never shows.
		shelf.figureBottom.transform.SetParent(Obj("Prefabs", t, false).transform, false);
		shelf.SBShop = Button("SBShop", t, shelf, "OnPetShotSelect");
		// Disabled so the tween does not play on start.
		Add<TweenScale>(shelf.SBShop).enabled = false;
		Button("Book", t, shelf, "OnCollectionSelect");
		shelf.Ko_PetBook = Obj("Ko_PetBook", t, false);
		Add<Animator>(shelf.Ko_PetBook);
		shelf.En_PetBook = Obj("En_PetBook", t, false);
		Add<Animator>(shelf.En_PetBook);
		// Each language's book has its own Close, and both call OnCollectionClose.
		Button("Close", shelf.Ko_PetBook.transform, shelf, "OnCollectionClose");
		Button("Close", shelf.En_PetBook.transform, shelf, "OnCollectionClose");
		// the pet shop: a draw for coins or for cash, the ship names fading in
		shelf.petShop = Obj("petShop", t, false);
		Transform shop = shelf.petShop.transform;
		Button("Coin", shop, shelf, "OnCoinPetChooseSelect");
		Button("Cash", shop, shelf, "OnCashPetChooseSelect");
		Button("Close", shop, shelf, "OnPetShotClose");
		shelf.abName = ShipName("abName", shop);
		shelf.saName = ShipName("saName", shop);
		shelf.CoinSpaceshipName = Add<UILabel>("CoinSpaceshipName", shelf.abName.transform);
		shelf.CoinSpaceshipInfo = Add<UILabel>("CoinSpaceshipInfo", shelf.abName.transform);
		shelf.CashSpaceshipName = Add<UILabel>("CashSpaceshipName", shelf.saName.transform);
		shelf.CashSpaceshipInfo = Add<UILabel>("CashSpaceshipInfo", shelf.saName.transform);
		shelf.PetShopDics = Add<UILabel>("PetShopDics", shop);
		shelf.petChooseBG = Obj("petChooseBG", t, false);
		shelf.GachaPopup = Obj("GachaPopup", t, false);
		shelf.GachaPetName = Add<UILabel>("GachaPetName", shelf.GachaPopup.transform);
		Button("Close", shelf.GachaPopup.transform, shelf, "ClosePopup");
		shelf.gameObject.SetActive(false);
		return shelf;
	}

	// a ship's name plate, fading in when the pet shop opens
	static GameObject ShipName(string name, Transform parent)
	{
		TweenAlpha fade = Add<TweenAlpha>(Add<UISprite>(name, parent).gameObject);
		// The fade starts from 0 and stays disabled until it is played.
		fade.from = 0f;
		fade.enabled = false;
		return fade.gameObject;
	}

	// the plate under each pet: name, skill, level bar, grade star, and Select (to the shelf, set by the shelf) or
	// Selected (closes the shelf)
	static GameObject PetPlate(UIPetShelf shelf)
	{
		GameObject plate = Obj("figureBottom");
		UIFollowText follow = Add<UIFollowText>(plate);
		follow.fPosY = -0.6f;
		follow.bPet = true;
		UIPetInfoSet info = Add<UIPetInfoSet>(plate);
		UISelectedIndex index = Add<UISelectedIndex>(plate);
		index.selectButton = PlateButton("selectBtn", plate, "OnBtnSelect");
		index.selectButton.SetActive(true);
		Add<UIPelnevanButton>(index.selectButton);
		// The true argument includes inactive children in the search.
		info._SelectButtonText = index.selectButton.GetComponentInChildren<UILabel>(true);
		index.selectedButton = PlateButton("selectedBtn", plate, "OnBtnClosePetShelf");
		index.selectedButton.GetComponent<UIPelnevanSendMessage>()._msgTarget = shelf.transform;
		Add<UIPelnevanButton>(index.selectedButton);
		info._SelectedButtonText = index.selectedButton.GetComponentInChildren<UILabel>(true);
		info._PetLevelBar = Bar("_PetLevelBar", plate.transform);
		info._PetGrids = new GameObject[3];
		for (int i = 0; i < info._PetGrids.Length; i++)
			info._PetGrids[i] = Obj("Star" + (i + 1), plate.transform, false);
		// Runs after the explicit assignments, so Fill only adds placeholders for fields still
		// unset.
		Fill(info);
		// Last step, so every child created above ends up on the UI layer as well.
		NGUITools.SetLayer(plate, LayerMask.NameToLayer("UI"));
		return plate;
	}

	static UIShop ShopUI(Transform parent)
	{
		UIShop shop = Screen<UIShop>("Shop", parent);
		Add<Animator>(shop.ShopBtn);
		Wire(Add<Animator>(shop.CloseBtn).gameObject, shop, "Hide");
		// the packs: a tap calls OnClickCash or OnClickCoin with the pack's id (inspector EventDelegates)
		shop.CashPrices = new UILabel[5];
		for (int i = 0; i < shop.CashPrices.Length; i++)
		{
			shop.CashPrices[i] = Add<UILabel>("Price", Pack("cash00" + (i + 1), shop, "OnClickCash"));
			Pack("Coin0" + i, shop, "OnClickCoin");
		}
		return shop;
	}

	static Transform Pack(string id, UIShop shop, string function)
	{
		GameObject go = Obj(id, shop.transform);
		Add<BoxCollider>(go);
		// The pack's id is passed as the argument so one handler can serve every pack.
		Add<UIEventTrigger>(go).onClick.Add(new EventDelegate(shop, function, id));
		return go.transform;
	}
}
