/*
 * Drives the pet shelf screen: it lists the player's owned pet IDs, hands them to a cover-flow
 * selector with a clickable picket under each model, and lets the player pick the lobby pet or
 * open the figure description. It also runs the pet gacha. A coin or cash button checks the
 * balance, a coroutine waits out the choose animation, and GachaStart rolls an ID. GachaCreatPet
 * then either levels up an owned pet or adds a new one, writes that pet's digit in the MyPets
 * pref, and shows the pulled model in a popup. Initialize must run before Show, since Show reads
 * _petList and the selector that Initialize wires.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

public class UIPetShelf : UIBase
{
	public WaitingRoomReactionController _reaction; 
	public GameObject _dummyDolls;			// 펫로비 꺼주고 키기 위해 검색해놓잔 오브젝트( 펫로비를 켜두면 Show됭 됐을 때 처음 위치를 모델토대로 잡음 -> 혹은 펫로비 모델링 수정 )
	public UIPelnevanPetSelector _selector;

	public UIPelnevanCorverFlowEvent _event;                    // 선택시 모델 움직임 바인드
	public GameObject           figureBottom;               // 동적으로 펫피켓 만들기 위한 리소스
	public GameObject			figureAddChildObject;		// FigureBottom 들어가는 곳.

	public GameObject getPets;
	public GameObject petShop;
	public GameObject petChooseBG;
	public GameObject GachaPopup;
	public GameObject SBShop;								// 상점 버튼
	public GameObject abName;
	public GameObject saName;
	public GameObject Ko_PetBook;
	public GameObject En_PetBook;
	public UILabel GachaPetName;
	public UILabel CoinSpaceshipName;
	public UILabel CoinSpaceshipInfo;
	public UILabel CashSpaceshipName;
	public UILabel CashSpaceshipInfo;
	public UILabel PetShopDics;

	/// <summary>
	/// Owned pet IDs in the order GetMyPetDataByIndex returns them; the same index is used for the
	/// selector item and the picket built from it.
	/// </summary>
	private List<int> _petList;								// 펫 ID List

	/// <summary>
	/// Static, so it is shared by every shelf instance and pickets are built only once; pets gained
	/// later get their picket through AddPetBottom instead.
	/// </summary>
	private static bool	_bFigureBottom = false;				// BottomPetObject 한번만 만들기위
	private int			_nCurFigureIndex;					// 현재 코너플로우 펫 index
	private bool		_bSaveState;						// 캐릭터뷰 상세보기를 통해 나갔을 때, 현재 펫 인덱스 유지해주기 위함
	private GameObject	GachaPet;

	public override void		Show()
	{
		if( _bInitialized == false )
		{
			Initialize();
		}
		_dummyDolls.SetActive( false );

		NGUITools.SetActive( gameObject, true  );
		
        _selector.gameObject.SetActive( true );
        // Starts from the position of the selected pet ID in _petList; IndexOf gives -1 when that
        // ID is not in the list.
        int nTempIndex;
        nTempIndex = _nCurFigureIndex;
        _nCurFigureIndex = _petList.IndexOf(GameDefine._playerInfo.PlayerSelectPet);
        // When the shelf was left through SaveWindow, the index from before leaving wins and the
        // flag is consumed, so only the next Show is affected.
        if( _bSaveState == true )
        {
        	_nCurFigureIndex = nTempIndex;
			_bSaveState = false;
        } 

		CoinSpaceshipName.text = GameDefine.GetLocalText( 5006 );
		CoinSpaceshipInfo.text = GameDefine.GetLocalText( 5007 );
		CashSpaceshipName.text = GameDefine.GetLocalText( 5008 );
		CashSpaceshipInfo.text = GameDefine.GetLocalText( 5009);
		PetShopDics.text = GameDefine.GetLocalText( 5010 );

		GachaPopup.SetActive(false);

		// Runs before CreatPetBottom, which reads the selector's _petList items to give each
		// picket its follow target.
		_selector.OnInitialize( _nCurFigureIndex );	
		if( _bFigureBottom == false )
		{
			CreatPetBottom();
		}
		_bFigureBottom = true;

		
	}

	public override void		Hide()
	{
        _selector.gameObject.SetActive( false );
		// Turns the lobby dummy dolls back on, undoing what Show switched off.
		_dummyDolls.SetActive( true );
		NGUITools.SetActive( gameObject, false );
	}

	public override void		Initialize()
	{
		// Scene objects are looked up by name and path, so if WaitingRoomReaction or
		// UIPelnevanPetSelector/PetSelector is missing, GetComponent is called on null and throws.
		_reaction = GameObject.Find("WaitingRoomReaction").GetComponent<WaitingRoomReactionController>();
		_dummyDolls = GameObject.Find("Lobby");
		_selector = GameObject.Find("UIPelnevanPetSelector/PetSelector").GetComponent < UIPelnevanPetSelector >();
		_event._corverFlow = _selector;
		// Selector callbacks go to OnSelectorAction, which tracks the index the cover flow lands
		// on.
		_selector._onAction = new UIPelnevanCorverFlow.OnAction( OnSelectorAction );
		
		_petList = new List<int>();

		// _petList is built once here; later pulls append to it in GachaCreatPet instead of
		// rebuilding it.
		int nPetListCount = GameDefine._playerInfo.MyPetCount();

		for(int i = 0; i<nPetListCount; i++)
		{
			_petList.Add(GameDefine._playerInfo.GetMyPetDataByIndex(i).nID);
		}


		_nCurFigureIndex = GameDefine._playerInfo.PlayerSelectPet;

		_bInitialized = true;
	}

	/// <summary>
	/// Only a Drop action moves the current index; None and any other action type leave it
	/// unchanged.
	/// </summary>
	private void			OnSelectorAction( int nIndex, UIPelnevanCorverFlow.eActionType eActionType )
	{
        if( eActionType == UIPelnevanCorverFlow.eActionType.None )
        {

        }
        else if( eActionType == UIPelnevanCorverFlow.eActionType.Drop )
        {
            _nCurFigureIndex = nIndex;
        }
	}

	public void				OnBack()
	{
		// Hides the shelf, restores the top menu's home button and plays the ClosePet lobby
		// reaction; both the close button and a pet selection end here.
		UIManager.Instance.HideUI( UIManager.eUI.UI_PetShelf );		
		UIManager.Instance.GetUIComponent<UITopMenu>().BackHomeBtnChange();
		_reaction.StartReaction( WaitingRoomReactionController.eActionType.ClosePet );
	}

	void					OnBtnClosePetShelf( UIPelnevanButton sender )
	{
		OnBack();
	}

	/// <summary>
	/// _nBtnIndex holds a pet ID rather than a list index (see CreatPetBottom), so it is stored
	/// directly as the selected pet in player info and in the SelectedPetID pref.
	/// </summary>
	void					OnBtnSelect( UIPelnevanButton sender )
	{
		GameDefine._playerInfo.PlayerSelectPet = sender._nBtnIndex;
		ObscuredPrefs.SetInt("SelectedPetID", sender._nBtnIndex);

		UIWaitingRoom pUIWaitingRoom = UIManager.Instance.GetUIComponent<UIWaitingRoom>();
		if( pUIWaitingRoom != null )
		{

			// The lobby pet is rebuilt only when the chosen ID differs from the one already shown.
			if( sender._nBtnIndex != pUIWaitingRoom.LobbyPetID )
			{
				pUIWaitingRoom.CreatePet(sender._nBtnIndex, true);
			}
		}
		OnBack();
	}

	public void				ClosePopup()
	{
		// At tutorial step 20, closing the gacha popup makes the first owned pet the lobby pet and
		// advances the tutorial to 21; _petList[0] needs at least one owned pet here.
		if(GameDefine.nTutorial == 20)
		{
				int nNewPetId = _petList[0];
				ObscuredPrefs.SetInt("SelectedPetID", nNewPetId);
				UIWaitingRoom pUIWaitingRoom = UIManager.Instance.GetUIComponent<UIWaitingRoom>();
				pUIWaitingRoom.CreatePet(nNewPetId, false);

				GameDefine.nTutorial = 21;
            	ObscuredPrefs.SetInt("Tutorial", 21);				
		}

		// The model created by GachaCreatPet is destroyed each time the popup closes.
		DestroyObject(GachaPet);
		GachaPopup.SetActive(false);
	}

	public void OnCollectionSelect()
	{
        // Opens the Korean or English pet book by language and restarts its animation through the
        // StartAni trigger.
        if( GameDefine.bIsKorean )
        {
            Ko_PetBook.SetActive(true);
        }
        else
        {
            En_PetBook.SetActive( true );
        }
        (GameDefine.bIsKorean ? Ko_PetBook : En_PetBook).GetComponent<Animator>().SetTrigger("StartAni");
	}

	public void OnCollectionClose()
	{
        if( GameDefine.bIsKorean )
        {
            Ko_PetBook.SetActive( false );
        }
        else
        {
            En_PetBook.SetActive( false );
        }
	}

	public void OnPetShotSelect()
	{
		// If a PetGuard-tagged object exists, it is destroyed and the tutorial counter is set to
		// 19 both in memory and in prefs.
		GameObject pGuard = GameObject.FindGameObjectWithTag("PetGuard");
		if(pGuard != null)
		{
			GameDefine.nTutorial = 19;
            ObscuredPrefs.SetInt("Tutorial", 19);
			DestroyObject(pGuard);
		}


		// Enabling and resetting each tween replays the shop button scale and the name fades from
		// the start every time the shop opens.
		SBShop.GetComponent<TweenScale>().enabled = true;
		SBShop.GetComponent<TweenScale>().ResetToBeginning();
		abName.GetComponent<TweenAlpha>().enabled = true;
		abName.GetComponent<TweenAlpha>().ResetToBeginning();
		saName.GetComponent<TweenAlpha>().enabled = true;
		saName.GetComponent<TweenAlpha>().ResetToBeginning();
		petShop.SetActive(true);

		// Resets the miss counter that GachaStart uses to cap its re-rolls.
		_nGachaCont = 0;

		// Hides the top menu, selector and pickets while the shop is open; OnPetShotClose reverses
		// all three.
		UIManager.Instance.HideUI(UIManager.eUI.UI_TopMenu);
        _selector.gameObject.SetActive( false );
		figureAddChildObject.SetActive(false);
	}

	public void OnPetShotClose()
	{
		petShop.SetActive(false);

		UIManager.Instance.ShowUI(UIManager.eUI.UI_TopMenu);
        _selector.gameObject.SetActive( true );
		figureAddChildObject.SetActive(true);
	}
	
	public void OnCoinPetChooseSelect()
	{
		GameObject pGuard = GameObject.FindGameObjectWithTag("PetGuard");
		if(pGuard != null)
		{
			GameDefine.nTutorial = 20;
            ObscuredPrefs.SetInt("Tutorial", 20);
			DestroyObject(pGuard);
		}

		// 0509 코인가챠 재화 0 인 경우에 처리
		if(ObscuredPrefs.GetInt("GameCoin") < 3500)
		{	
			UIManager.Instance.ShowNoticePopup( 10 );
			return;
		}

		// 3500 coins is the price GachaStart deducts after a coin pull succeeds; nothing is
		// charged at this point.
		petShop.SetActive(false);		
		petChooseBG.SetActive(true);

		// StartCoroutine with a string name takes one argument, so the wait time (x, 3.6 seconds)
		// and the cash flag (y, 0 for coin, 1 for cash) travel in one Vector2.
		Vector2 vVals = new Vector2( 3.6f, 0.0f );
		StartCoroutine("PetChooseSelect", vVals );
	}

	public void OnCashPetChooseSelect()
	{
		// 0509 캐쉬가챠 재화 0 인 경우에 처리
		if(ObscuredPrefs.GetInt("MyCash") == 0 || ObscuredPrefs.GetInt("MyCash") < 45)
		{	
			UIManager.Instance.ShowNoticePopup( 9 );
			return;
		}
	
		// Past the check the balance is at least 45, the amount GachaStart deducts after a cash
		// pull succeeds.
		petShop.SetActive(false);		
		petChooseBG.SetActive(true);

		Vector2 vVals = new Vector2( 3.6f, 1.0f );
		StartCoroutine("PetChooseSelect", vVals );
	}

	IEnumerator PetChooseSelect( Vector2 pVal )
	{
		// The BGM stays stopped during the wait; GachaCreatPet or GachaStart's notice paths start
		// it again.
		SFXController.Instance.StopBGM();

		yield return new WaitForSeconds(pVal.x);
		petChooseBG.SetActive(false);
	
		// Restores the selector, pickets and top menu before the pull result pops up.
		OnPetShotClose();

		GachaStart( pVal.y != 0.0f );
	}

	public void ShowFigureDesription()
	{
		// Sets the saved-state flag so the next Show keeps _nCurFigureIndex instead of jumping to
		// the selected pet.
		SaveWindow();
		SFXController.Instance.PlayInteractionSound( SFXController.eSoundType.Flip );
		UIManager.Instance.HideUI( UIManager.eUI.UI_PetShelf );
		UIManager.Instance.ShowUI( UIManager.eUI.UI_FigureDescription );
		_reaction._figureLight.enabled = false;

		UIFigureDescription pUIFigureDescription = UIManager.Instance.GetUIComponent<UIFigureDescription>();
		if( pUIFigureDescription != null )
		{
			// Passes the pet ID at the current cover-flow index, not the index itself.
			pUIFigureDescription.SetPetsDescription( _petList[_nCurFigureIndex] );
		}
	}
		
    public void SaveWindow()
    {
        _bSaveState = true;
    }

	/// <summary>
	/// Counts empty rolls across recursive GachaStart calls; it is reset in OnPetShotSelect and
	/// when the cap is hit.
	/// </summary>
	static int _nGachaCont = 0;

	void GachaStart(bool bCash)
	{
		// MyPets is read as one digit per pet ID at character position nID; GachaCreatPet writes 1
		// for a new pet and raises the digit up to 8.
		string sPets = ObscuredPrefs.GetString( "MyPets" );
		int nID = 0;

		// nID를 정해줌.
		if(bCash == true)
		{
			int nCashGachaCount = GameDefine.dicPetCashGacha.Count;
			// A table entry is picked uniformly, then kept only if fValue is below its nGacha_num:
			// with nGacha_num 30, fValue 25 gives 0.83 and picks the pet, while fValue 40 gives
			// 1.33 and leaves nID at 0.
			float fValue = Random.Range(1f, 100f);
			int nRndID = Random.Range( 0, nCashGachaCount );	
			float fConditionID = fValue / GameDefine.dicPetCashGacha[nRndID].nGacha_num;
			if(fConditionID < 1.0f)
			{
				nID = GameDefine.dicPetCashGacha[nRndID].nPetID;
			}
		}
		else
		{
			int nCoinGachaCount = GameDefine.dicPetCoinGacha.Count;
			float fValue = Random.Range(1f, 100f);
			int nRndID = Random.Range( 0, nCoinGachaCount );	
			float fConditionID = fValue / GameDefine.dicPetCoinGacha[nRndID].nGacha_num;
			if(fConditionID < 1.0f)
			{
				nID = GameDefine.dicPetCoinGacha[nRndID].nPetID;
			}
		}
	
		// ID값이 0으로 돌아오면 다시 실행...10회 할 동안 값이 없으면 넘어가도록.
		if(nID == 0)
		{
			// Each miss counts; once more than 10 have built up since the last reset, re-rolling
			// stops.
			_nGachaCont ++; 
			if(_nGachaCont > 10)
			{
				_nGachaCont = 0;
				
				// At tutorial step 20 the pull cannot come up empty: pet 1 is granted and the coin
				// price is charged anyway.
				if( GameDefine.nTutorial == 20)
				{						
					GachaCreatPet(1);		// 튜토리얼 (나올 때까지 돌림) 

					// 튜토리얼 스다이 다 나오면 진행
					GameDefine._playerInfo.PlayerGameMoney = ObscuredPrefs.GetInt("GameCoin") - 3500;
					ObscuredPrefs.SetInt("GameCoin", GameDefine._playerInfo.PlayerGameMoney );
				}
				else
				{
					SFXController.Instance.PlayBGM( SFXController.eSoundType.LB_BGMLoop );
					UIManager.Instance.ShowNoticePopup( 19 );		// 가지고 있는 펫이 많음
				}
				return;
			}
			// Re-rolls; the currency-type re-rolls below do not add to _nGachaCont.
			GachaStart(bCash);
		}

		// ID에 맞는 적합한 펫나 친밀도 상승 처리
		else
		{
			// A pet whose digit is already 8 is rejected with notice 19, and nothing is charged.
			int nCheck = int.Parse(sPets.Substring(nID, 1));
			if(nCheck >= 8)
			{
				SFXController.Instance.PlayBGM( SFXController.eSoundType.LB_BGMLoop );
				UIManager.Instance.ShowNoticePopup( 19 );
				return;
			}

			PetInfo pInfo = GameDefine.dicPetInfo[nID];
			if(bCash == true)
			{
				// 캐릭터 수치에 맞는 펫나오는지 체크하는 구문
				if(pInfo.Pet_Gacha.Equals("cash"))
				{
					GachaCreatPet(pInfo.nID);
				
					// Currency is charged only after the pet is granted, computed from the pref
					// balance rather than the in-memory value.
					GameDefine._playerInfo.PlayerGameCash = ObscuredPrefs.GetInt("MyCash") - 45;
					ObscuredPrefs.SetInt("MyCash", GameDefine._playerInfo.PlayerGameCash);
				}
				else
				{
					// A pet not marked cash in dicPetInfo is rejected for a cash pull and rolled
					// again.
					GachaStart(true);
					return;
				}
			}
			else
			{
				if(pInfo.Pet_Gacha.Equals("coin"))
				{
					GachaCreatPet(pInfo.nID);

					// 코인 가챠에 필요한 코인 차감
					GameDefine._playerInfo.PlayerGameMoney = ObscuredPrefs.GetInt("GameCoin") - 3500;
					ObscuredPrefs.SetInt("GameCoin", GameDefine._playerInfo.PlayerGameMoney);
				}
				else
				{
					GachaStart(false);
					return;
				}
			}
		}
	}

	
	void GachaCreatPet(int nID)
	{
		// Ownership is judged by _petList, and it decides between the level-up path and the
		// new-pet path.
		bool bCheck = _petList.Contains(nID);
		PetInfo pInfo = GameDefine.dicPetInfo[nID];
		
		if(bCheck)
		{
			GameDefine._playerInfo.MyPetLevelup(nID);
			// Pickets are named by pet ID in CreatPetBottom and AddPetBottom, which is what lets
			// FindChild locate this pet's picket.
			GameObject pInfoSet = figureAddChildObject.transform.FindChild( nID.ToString() ).gameObject;
			pInfoSet.GetComponent<UIPetInfoSet>().PetLevelup();
			string sPets = ObscuredPrefs.GetString( "MyPets" );

			// The digit rises by one per duplicate and stops at 8; at 8 no notice is shown here.
			int nCheck = int.Parse(sPets.Substring(nID, 1));
			if(nCheck < 8)
			{
				nCheck = nCheck + 1;

				sPets = sPets.Remove(nID, 1);
				sPets = sPets.Insert(nID, nCheck.ToString());
				ObscuredPrefs.SetString("MyPets", sPets);	

				// 레벨업 팝업
				UIManager.Instance.ShowNoticePopup( 21 );
			}
		}
		else
		{
			_petList.Add(nID);
			pInfo.nLevel = 1;
			GameDefine._playerInfo.AddPetList(pInfo);
			
			// The new pet takes the next selector slot. AddPetBottom reads _petList[nIndex], so
			// the new ID must sit at that same index in _petList.
			int nIndex = _selector._nItemTotal;
			_selector.PetCreat( nIndex, nID);
			AddPetBottom(nIndex);

			// 펫 로드시에  PlayerPrefs에 저장된 띄워진 펫에 대한 값!! nID번째의 펫 판별
			string sPets = ObscuredPrefs.GetString( "MyPets" );

			// Replaces the single character at position nID with 1, keeping the string length
			// unchanged.
			sPets = sPets.Remove(nID, 1);
			sPets = sPets.Insert(nID, "1");
			ObscuredPrefs.SetString("MyPets", sPets);		// ex)037 -> 0 display, -> 1 set display position 0  
		}

		// Pet Gacha =============================================

		GachaPopup.SetActive(true);
		GachaPetName.text = GameDefine.bIsKorean == true ? pInfo.PetName : pInfo.PetName_EN;
		// The prefab name pads the ID to two digits: ID 7 loads Prefabs/Pet/Pet_07 and ID 12 loads
		// Pet_12.
		string strNum = string.Format("Pet_{0}", nID.ToString("00"));
		GachaPet = Instantiate( Resources.Load( "Prefabs/Pet/"+strNum ) ) as GameObject;
		GachaPet.transform.parent = GachaPopup.transform;
		
		GachaPet.transform.localPosition = new Vector3( 0f, -76f, -137f);
		GachaPet.transform.localRotation = new Quaternion(0f, 180f, 0f, 0f);
		GachaPet.transform.localScale = Vector3.one * 800f;

		// 펫 이동 스크립트 중지
		GachaPet.GetComponent<SmoothFollow>().enabled = false;
		// Sets the GameUI layer on the model and all its children.
		NGUITools.SetLayer( GachaPet, LayerMask.NameToLayer("GameUI") );
		GachaPet.SetActive(true);

		SFXController.Instance.PlayBGM( SFXController.eSoundType.LB_BGMLoop );
		// =======================================================
	}

	// 펫 밑에 피켓 동적생성 - 이미지 리소스 넣어줌, onclick 이벤트 넣어줌.
    void CreatPetBottom()
    {
        // Builds one picket per selector item and pairs selector item i with _petList[i]. The
        // picket's name and button index are the pet ID, while _PetIndex and UIFollowText.nIndex
        // hold the list index, and its message sender targets this shelf.
        for( int i = 0; i < _selector._petList.Count; i++ )
        {
            GameObject pTempObj = Instantiate( figureBottom ) as GameObject;
			pTempObj.name = _petList[i].ToString();
            pTempObj.transform.parent = figureAddChildObject.transform;
            pTempObj.GetComponent<UIPetInfoSet>()._PetIndex = i;
			pTempObj.GetComponent<UIFollowText>().target = _selector._petList[i].gameObject;
			pTempObj.GetComponent<UIFollowText>().nIndex = i;
            pTempObj.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget = this.transform;
            pTempObj.GetComponentInChildren<UIPelnevanButton>()._nBtnIndex = _petList[i];			// 기존 펫 순서(인덱스)와 틀려진 펫ID
            pTempObj.transform.localScale = new Vector3(0.9f, 1f, 1f);
        }
	}

	/// <summary>
	/// Gives a single picket the same setup as CreatPetBottom, for a pet added by a pull after the
	/// first build.
	/// </summary>
	void AddPetBottom(int nIndex)
	{
		GameObject pTempObj = Instantiate( figureBottom ) as GameObject;
		pTempObj.name = _petList[nIndex].ToString();
		pTempObj.transform.parent = figureAddChildObject.transform;
		pTempObj.GetComponent<UIPetInfoSet>()._PetIndex = nIndex;
		pTempObj.GetComponent<UIFollowText>().target = _selector._petList[nIndex].gameObject;
		pTempObj.GetComponent<UIFollowText>().nIndex = nIndex;
		pTempObj.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget = this.transform;
		pTempObj.GetComponentInChildren<UIPelnevanButton>()._nBtnIndex = _petList[nIndex];			// 기존 펫 순서(인덱스)와 틀려진 펫ID
		pTempObj.transform.localScale = new Vector3(0.9f, 1f, 1f);
	}
}
