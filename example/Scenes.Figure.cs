// The figure shelf and the description screen (UI Root), the lobby's figure carousel and the figure plate.
using UnityEngine;

public static partial class Scenes
{
	// The lobby's carousel (built in "WaitingRoom"). Its drag moves it along world z, so the camera's walk to the shelf
	// ends looking along x at it; the lobby camera leaves the UI layers to the UI cameras.
	static void FigureCarousel(Transform lobby)
	{
		Transform cam = GameObject.Find("WaitingRoomReaction").transform;
		cam.GetComponent<Camera>().cullingMask &= ~(1 << LayerMask.NameToLayer("UI") | 1 << LayerMask.NameToLayer("GameUI"));
		AnimationClip walk = cam.animation.clips.Find(c => c.name == "camera_walk_cha 1");
		walk.moves = true;
		walk.startPosition = cam.localPosition;
		walk.startRotation = cam.localRotation;
		walk.endPosition = cam.localPosition + new Vector3(0f, 0f, 5f);
		walk.endRotation = Quaternion.Euler(0f, 90f, 0f);
		// half a unit in front: the centred figure at the middle of the screen, its neighbours 170 pixels aside
		GameObject root = Obj("UIPelnevanCharacterSelector", lobby);
		root.transform.position = walk.endPosition + new Vector3(0.5f, -0.05f, 0f);
		UIPelnevanCharacterSelector selector = Add<UIPelnevanCharacterSelector>("CharacterSelector", root.transform);
		selector._fItemInterval = 0.15f;
		selector._fScaleOffset = 0.03f;
		selector._fPositionOffset = 0.05f;
		selector.SelectEffect = Obj("SelectEffect", selector.transform, false);
	}

	static void FigurePrefabs()
	{
		Engine.RegisterPrefab("Prefabs/Characters/Prop", () => Obj("Prop"));
	}

	// the touch area over a carousel, its centre on the centred item
	static UIPelnevanCorverFlowEvent TouchArea(Transform parent)
	{
		GameObject touch = Obj("Touch", parent);
		Add<BoxCollider>(touch);
		return Add<UIPelnevanCorverFlowEvent>(touch);
	}

	static UIFigureShelf FigureShelfUI(Transform parent)
	{
		UIFigureShelf shelf = Add<UIFigureShelf>("FigureShelf", parent);
		Transform t = shelf.transform;
		shelf._event = TouchArea(t);
		// the plates, in pixels: the centred figure's plate at x 95, inside the (0, 190) where its buttons work
		shelf.figureAddChildObject = Obj("Plates", t);
		shelf.figureAddChildObject.transform.localPosition = new Vector3(-95f / 360f, 0f, 0f);
		shelf.figureAddChildObject.transform.localScale = Vector3.one / 360f;
		shelf.figureBottom = Engine.Asset(FigurePlate);
		shelf.figureBG = Engine.Asset(() => Obj("FigureBG"));
		shelf.gameObject.SetActive(false);
		return shelf;
	}

	// the plate under each figure: its texts, exp bar, price, lock, and Select (to the shelf, set by the plate),
	// Selected (closes the shelf) or Buy
	static GameObject FigurePlate()
	{
		GameObject plate = Obj("figureBottom");
		UIFollowText follow = Add<UIFollowText>(plate);
		follow.fPosY = -0.6f;
		follow.bLobby = true;
		UiFigureInfoSet info = Add<UiFigureInfoSet>(plate);
		info.selectBtn = PlateButton("selectBtn", plate, "OnBtnSelect");
		info.buttonSelect = Add<UIPelnevanButton>(info.selectBtn);
		info.buttonSelect._eBtnType = UIPelnevanButton.eBtnType.Color;
		info.buttonSelect._btnSprite = Add<UISprite>(info.selectBtn);
		info._SelectButtonText = info.selectBtn.GetComponentInChildren<UILabel>(true);
		info.selectedBtn = PlateButton("selectedBtn", plate, "OnBtnCloseFigureShelf");
		info._SelectedButtonText = info.selectedBtn.GetComponentInChildren<UILabel>(true);
		info.buyBtn = PlateButton("buyBtn", plate, "OnBtnBuy");
		info.buyBtn.GetComponent<UIPelnevanSendMessage>()._msgTarget = plate.transform;
		info.expBar = Bar("expBar", plate.transform);
		info.targetFigure = plate;
		Fill(info).targetFigure = null;
		info.LockText.transform.SetParent(info.LockBG.transform, false);
		info._LockAni.SetActive(false);
		NGUITools.SetLayer(plate, LayerMask.NameToLayer("UI"));
		return plate;
	}

	static GameObject PlateButton(string name, GameObject plate, string function)
	{
		GameObject button = Obj(name, plate.transform, false);
		Add<BoxCollider>(button);
		Add<UIPelnevanEffectSound>(button);
		Add<UIPelnevanSendMessage>(button)._szFunction = function;
		Add<UILabel>("Text", button.transform);
		return button;
	}

	static UIPelnevanBar Bar(string name, Transform parent)
	{
		UIPelnevanBar bar = Add<UIPelnevanBar>(name, parent);
		bar._arrBarSprite = new UISprite[8];
		for (int i = 0; i < bar._arrBarSprite.Length; i++)
			bar._arrBarSprite[i] = Add<UISprite>("Bar" + (i + 1), bar.transform);
		return bar;
	}

	static UIFigureDescription FigureDescriptionUI(Transform parent)
	{
		UIFigureDescription description = Add<UIFigureDescription>("FigureDescription", parent);
		Transform t = description.transform;
		Button("LevelUp", t, description, "OnBtnLevelUp");
		Button("Back", t, description, "OnBtnBack");
		description._expBar = Bar("ExpBar", t);
		description._PetGrid = new GameObject[3];
		for (int i = 0; i < description._PetGrid.Length; i++)
			description._PetGrid[i] = Obj("Star" + (i + 1), t, false);
		Fill(description)._levelUpEffect.SetActive(false);
		// a drag over the model turns it
		Add<BoxCollider>(description._figureRootTrans.gameObject);
		Add<UIPelnevanRotate>(description._figureRootTrans.gameObject)._fRotSpeed = 600f;
		description.gameObject.SetActive(false);
		return description;
	}
}
