/*
 * Drives one shared notice popup whose child boxes are indexed by NoticeType. Each show method
 * calls BoxInit to clear the timer, restore the background and hide every box, then fills one
 * box's NoticeText label and activates it. Purchases take two steps. ShowCashBox or BuyFigure
 * stores the item, price and mode; BuyCashItem or FigureBuyOK then charges the balances in
 * ObscuredPrefs and mirrors them into the player info. OnClose resets the boxes, hides the object
 * and, when the static show-time flag is set, sends the player to the lobby.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

public class UINoticeBox : MonoBehaviour {
	/// <summary>
	/// Order must match the _NoticeBox array; Max is the box count BoxInit walks.
	/// </summary>
	enum NoticeType
	{
		Confirm, Popup, Event, Ad, Cash, Figure, Reward, Sido, Max
	}

	public UILabel _NoticeText;
	public GameObject[] _NoticeBox;

	public UILabel _CashPriceText;
	public UILabel _SalePriceText;
	public UISprite _SaleTypeIcon;

	/// <summary>
	/// Purchase state filled by ShowCashBox or BuyFigure and consumed by BuyCashItem or
	/// FigureBuyOK, so those calls must come in that order.
	/// </summary>
	string _CashID;
	byte _SaleType;
	int _SaleCost;
	bool _isCashBuy;

	UiFigureInfoSet _pSelectFigure;

	/// <summary>
	/// Seconds left before a timed popup closes itself; 0 means no timer is running.
	/// </summary>
	float _ShowPopupTime = 0;
	GameObject _BoxBase;

	/// <summary>
	/// Static, so the flag is shared by every instance and persists across scene loads until
	/// OnClose consumes it.
	/// </summary>
	static bool _isShowTimeScene = false;

	void Awake()
	{
		_BoxBase = transform.FindChild("NoticeBG").gameObject;
	}

	void Update()
	{
		// Counts down only while positive; once the time drops below zero it is reset and the
		// popup closes, e.g. TimeBox with 2 closes after about two seconds of frames.
		if(_ShowPopupTime > 0)
		{
			_ShowPopupTime -= Time.deltaTime;
			if(_ShowPopupTime < 0)
			{
				_ShowPopupTime = 0;
				OnClose();
			}
		}
	}

	/// <summary>
	/// Re-enables the background that SidoMessage hides and deactivates every box from index 0 to
	/// Max-1.
	/// </summary>
	void BoxInit()
	{
		_ShowPopupTime = 0;
		if(_BoxBase != null)
			_BoxBase.SetActive( true );

		for(int i = 0; i<(int)NoticeType.Max; ++i)
			_NoticeBox[i].SetActive( false );

	}

	public void OnClose()
	{
		// Checked before BoxInit, which would deactivate the Ad box and hide this state.
		if(_NoticeBox[(int)NoticeType.Ad].activeInHierarchy)
		{
			UIManager.Instance.GetUIComponent<UIWaitingRoom>().EventHIde();
		}
		BoxInit();
		// The flag is consumed once: cleared, then the loading UI returns to the lobby.
		if(_isShowTimeScene)
		{
			_isShowTimeScene = false;
			UIManager.Instance.GetUIComponent<UILoading>().GoLobby();
		}
		gameObject.SetActive( false );
	}

	public void ShowMessageBox(int nStrID)
	{
		BoxInit();

		string strText = GameDefine.GetLocalText(nStrID);
		_NoticeBox[(int)NoticeType.Confirm].transform.FindChild("NoticeText").GetComponent<UILabel>().text = strText;
		_NoticeBox[(int)NoticeType.Confirm].SetActive( true );
		SFXController.Instance.PlayInteractionSound( SFXController.eSoundType.Flip);
	}

	public void SetText(string strtext)
	{
		BoxInit();
		
		_NoticeBox[(int)NoticeType.Confirm].transform.FindChild("NoticeText").GetComponent<UILabel>().text = strtext;
		_NoticeBox[(int)NoticeType.Confirm].SetActive( true );
		SFXController.Instance.PlayInteractionSound( SFXController.eSoundType.Flip);
	}


	/// <summary>
	/// The only method that starts the timer, so only the Popup box closes by itself.
	/// </summary>
	public void TimeBox(string strtext, float fTime)
	{
		BoxInit();
		_ShowPopupTime = fTime;

		_NoticeBox[(int)NoticeType.Popup].transform.FindChild("NoticeText").GetComponent<UILabel>().text = strtext;
		_NoticeBox[(int)NoticeType.Popup].SetActive( true );
		SFXController.Instance.PlayInteractionSound( SFXController.eSoundType.Flip);
	}

	public void ShowEventZoneBox()
	{
		BoxInit();
		_NoticeBox[(int)NoticeType.Event].SetActive(true);
		string strText = GameDefine.GetLocalText(4);
		_NoticeBox[(int)NoticeType.Event].transform.FindChild("NoticeText").GetComponent<UILabel>().text = strText;
		SFXController.Instance.PlayInteractionSound( SFXController.eSoundType.Flip);
	}

	public void ShowADBox()
	{
		BoxInit();
		string strText = GameDefine.GetLocalText(2);
		_NoticeBox[(int)NoticeType.Ad].transform.FindChild("NoticeText").GetComponent<UILabel>().text = strText;
		_NoticeBox[(int)NoticeType.Ad].SetActive( true );
		SFXController.Instance.PlayInteractionSound( SFXController.eSoundType.Flip);
	}


	/// <summary>
	/// The flag is set after OnClose; set before, OnClose would consume it and go straight to the
	/// lobby.
	/// </summary>
	public void GoEventZone()
	{
		GameDefine.nCurStageNumber = GameDefine.StageMexCount+1;
		GameDefine.nCurStageLevel = GameDefine.eStageLevel.NOMAL;
		UIManager.Instance.HideUI(UIManager.eUI.UI_TopMenu);
		UIManager.Instance.HideUI(UIManager.eUI.UI_WaitingRoom);
		OnClose();
		SFXController.Instance.StopBGM();
		UIManager.Instance.ShowUI( UIManager.eUI.UI_GameLoading );
		_isShowTimeScene = true;
	}

	public void SetShowTimeZone(bool bSet)
	{
		_isShowTimeScene = bSet;
	}

	public void ShowAD()
	{
		UIManager.Instance.GetUIComponent<UIWaitingRoom>().ADPlay();
		SFXController.Instance.PlayInteractionSound( SFXController.eSoundType.Flip);
		OnClose();
	}

	public void ShowCashBox(string strID, bool isCash)
	{
		SFXController.Instance.PlayInteractionSound( SFXController.eSoundType.Flip);
		BoxInit();
		_NoticeBox[(int)NoticeType.Cash].SetActive(true);
		_CashID = strID;
		_isCashBuy = isCash;
		string strText="";
		// Cash mode shows a fixed amount per known ID and coin mode a coin count; each is passed
		// as the first argument of a localized format text.
		if(_isCashBuy)
		{
			if(strID.Equals("cash001"))
			{
				strText = "30";
			}
			else if(strID.Equals("cash002"))
			{
				strText = "55";
			}
			else if(strID.Equals("cash003"))
			{
				strText = "120";
			}
			else if(strID.Equals("cash004"))
			{
				strText = "400";
			}
			else if(strID.Equals("cash005"))
			{
				strText = "750";
			}
			strText = string.Format(GameDefine.GetLocalText(6), strText);
		}
		else
		{
			if(strID.Equals("Coin00"))
			{
				strText = "3,000";
			}
			else if(strID.Equals("Coin01"))
			{
				strText = "16,500";
			}
			else if(strID.Equals("Coin02"))
			{
				strText = "39,600";
			}
			else if(strID.Equals("Coin03"))
			{
				strText = "95,760";
			}
			else if(strID.Equals("Coin04"))
			{
				strText = "216,000";
			}
			strText = string.Format(GameDefine.GetLocalText(8), strText);
		}
		_NoticeBox[(int)NoticeType.Cash].transform.FindChild("NoticeText").GetComponent<UILabel>().text = strText;
	}
	public void BuyCashItem()
	{
		UIManager.Instance.SetFedeScreen( true );
		if(_isCashBuy)
		{
			// Turns an ID like "cash001" into "cash_001" before requesting the purchase.
			_CashID = _CashID.Insert(4,"_");
			AndroidCashManager.Instance.RequestBuy(_CashID);
		}
		else
		{
			string strCoin = string.Empty;
			string strCash = string.Empty;
			
			if(_CashID.Equals("Coin00"))
			{
				strCash = "10";
				strCoin = "3000";
			}
			else if(_CashID.Equals("Coin01"))
			{
				strCash = "50";
				strCoin = "16500";
			}
			else if(_CashID.Equals("Coin02"))
			{
				strCash = "110";
				strCoin = "39600";
			}
			else if(_CashID.Equals("Coin03"))
			{
				strCash = "240";
				strCoin = "95760";
			}
			else if(_CashID.Equals("Coin04"))
			{
				strCash = "480";
				strCoin = "216000";
			}
			
			// An unknown coin ID charges nothing, but the popup still closes below.
			if(strCash != string.Empty && strCoin != string.Empty)
			{
				// A shortfall restores the screen, shows message 9 and returns, leaving the popup
				// open. Example: Coin01 with 80 cash leaves 30 cash and adds 16500 to the saved
				// GameCoin.
				if(ObscuredPrefs.GetInt("MyCash") == 0 || ObscuredPrefs.GetInt("MyCash") < int.Parse(strCash))
				{
					UIManager.Instance.SetFedeScreen( false );
					ShowMessageBox(9);
					_CashID= string.Empty;
					return;
				}
				GameDefine._playerInfo.PlayerGameCash = (ObscuredInt)(ObscuredPrefs.GetInt("MyCash") - int.Parse(strCash));			
				ObscuredPrefs.SetInt("MyCash", GameDefine._playerInfo.PlayerGameCash);
				GameDefine._playerInfo.PlayerGameMoney = (ObscuredInt)(ObscuredPrefs.GetInt("GameCoin") + int.Parse(strCoin));
				ObscuredPrefs.SetInt("GameCoin", GameDefine._playerInfo.PlayerGameMoney);
				UIManager.Instance.SetFedeScreen( false );
			}
		}
		_CashID= string.Empty;
		OnClose();
	}

	public void BuyFigure(byte byType, int nCost, UiFigureInfoSet pFigure)
	{
		BoxInit();

		_SaleType = byType;		
		_SaleCost = nCost;
		_pSelectFigure = pFigure;

		// "###,##0" groups thousands and keeps at least one digit, e.g. 12000 becomes "12,000" and
		// 0 becomes "0".
		_SalePriceText.text = _SaleCost.ToString("###,##0");
		if(byType == (byte)SaleType_Figure.JK_SALETYPE_COIN)
		{
			_SaleTypeIcon.spriteName = "PopUp_coin";
		}
		else if(byType == (byte)SaleType_Figure.JK_SALETYPE_CASH)
		{
			_SaleTypeIcon.spriteName = "PopUp_cash";
		}
		
		string strText = GameDefine.GetLocalText(0);
		_NoticeBox[(int)NoticeType.Figure].transform.FindChild("NoticeText").GetComponent<UILabel>().text = strText;
		_NoticeBox[(int)NoticeType.Figure].SetActive( true );
		SFXController.Instance.PlayInteractionSound( SFXController.eSoundType.Flip);
	}

	public void FigureBuyOK()
	{
		// Type 1 charges saved GameCoin and type 2 saved MyCash. Any other type charges nothing
		// yet still completes the purchase below.
		if(_SaleType == 1)
		{
			if(ObscuredPrefs.GetInt("GameCoin") < _SaleCost)
			{
				BoxInit();
				ShowMessageBox(10);
				return;
			}
			GameDefine._playerInfo.PlayerGameMoney = (ObscuredInt)(ObscuredPrefs.GetInt("GameCoin") - _SaleCost);
			ObscuredPrefs.SetInt("GameCoin", GameDefine._playerInfo.PlayerGameMoney);

		}
		else if(_SaleType == 2)
		{
			if(ObscuredPrefs.GetInt("MyCash") == 0 || ObscuredPrefs.GetInt("MyCash") < _SaleCost)
			{
				BoxInit();
				ShowMessageBox(9);
				return;
			}
			GameDefine._playerInfo.PlayerGameCash = (ObscuredInt)(ObscuredPrefs.GetInt("MyCash") - _SaleCost); 
			ObscuredPrefs.SetInt("MyCash", GameDefine._playerInfo.PlayerGameCash);
		}
		_pSelectFigure.FigureBuyOK();
		UIManager.Instance.GetUIComponent<UIWaitingRoom>().HideNewCharMark();
		GameDefine.NewFigureCheck();
		OnClose();
	}

	/// <summary>
	/// Type 1 shows the coin icon and 2 the cash icon; other types keep the previous sprite. Unlike
	/// the overload below, this one plays no sound.
	/// </summary>
	public void RewardPopup(int nType, int count)
	{
		BoxInit();

		UISprite iconSprite = _NoticeBox[(int)NoticeType.Reward].transform.FindChild("Content/Icon").GetComponent<UISprite>();
		if(nType == 1)
		{
			iconSprite.spriteName = "PopUp_coin";
		}
		else if(nType == 2)
		{
			iconSprite.spriteName = "PopUp_cash";
		}
		_NoticeBox[(int)NoticeType.Reward].transform.FindChild("Content/Count").GetComponent<UILabel>().text = "+ " + count.ToString("###,##0");

		string strText = GameDefine.GetLocalText(11);
		_NoticeBox[(int)NoticeType.Reward].transform.FindChild("NoticeText").GetComponent<UILabel>().text = strText;
		_NoticeBox[(int)NoticeType.Reward].SetActive( true );
	}

	public void RewardPopup(int nType, int count, string strText)
	{
		BoxInit();

		UISprite iconSprite = _NoticeBox[(int)NoticeType.Reward].transform.FindChild("Content/Icon").GetComponent<UISprite>();
		if(nType == 1)
		{
			iconSprite.spriteName = "PopUp_coin";
		}
		else if(nType == 2)
		{
			iconSprite.spriteName = "PopUp_cash";
		}
		_NoticeBox[(int)NoticeType.Reward].transform.FindChild("Content/Count").GetComponent<UILabel>().text = "+ " + count.ToString("###,##0");
		
		_NoticeBox[(int)NoticeType.Reward].transform.FindChild("NoticeText").GetComponent<UILabel>().text = strText;
		_NoticeBox[(int)NoticeType.Reward].SetActive( true );
		SFXController.Instance.PlayInteractionSound( SFXController.eSoundType.Flip);
	}

	/// <summary>
	/// Hides the background that BoxInit just enabled. A nonzero nPrice is added to the saved
	/// MyCash, so a negative value subtracts.
	/// </summary>
	public void SidoMessage(string strText, int nPrice = 0)
	{
		BoxInit();

		if(_BoxBase != null)
			_BoxBase.SetActive( false );

		_NoticeBox[(int)NoticeType.Sido].transform.FindChild("NoticeText").GetComponent<UILabel>().text = strText;
		_NoticeBox[(int)NoticeType.Sido].SetActive( true );
		if(nPrice != 0)
		{			
			GameDefine._playerInfo.PlayerGameCash =  (ObscuredInt)(ObscuredPrefs.GetInt("MyCash") + nPrice);			
			ObscuredPrefs.SetInt("MyCash", GameDefine._playerInfo.PlayerGameCash);
		}
	}

	public void GoWaitingRoom()
	{
		OnClose();
		UIManager.Instance.GetUIComponent<UILoading>().GoLobby();
	}

	/// <summary>
	/// Scans every box and returns true for the first one active in the hierarchy.
	/// </summary>
	public bool IsShowPopup()
	{
		for(int i = 0; i<_NoticeBox.Length; ++i)
		{
			if(_NoticeBox[i].activeInHierarchy)
				return true;
		}
		return false;
	}
}
