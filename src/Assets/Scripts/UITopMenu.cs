/*
 * Top menu bar that shows the player's picture, name, level, experience bar and ticket, money and
 * cash counts, plus the option, community, home and non-stop controls. After initialization,
 * Update compares GameDefine._playerInfo with cached counts every frame and pushes any difference
 * to the labels. Initialize zeroes the caches, so any nonzero amount is refreshed on the next
 * frame. Money and cash animate through TweenCount, and the Finish callbacks add thousands
 * separators afterwards.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UITopMenu : UIBase
{
    /// <summary>
    /// Last amounts written to the labels; Update compares them against the player info to detect
    /// changes.
    /// </summary>
    private int _nTicket = 0;
    private int _nMoney = 0;
    private int _nCash = 0;

    public UITexture _playerPicture = null;
    public UILabel _playerNameLabel = null;
    public UILabel _playerLevelLabel = null;
    public UILabel _ticketLabel = null;
    public UILabel _moneyLabel = null;
    public UILabel _cashLabel = null;
    public UISlider _ExpSlider = null;
    public GameObject _BtnOption= null;
    public GameObject _BtnHome = null;
    public GameObject OptionPopup = null;
    public GameObject _NonStopBtn = null;
    public GameObject _NonStopPopup = null;
    public GameObject _NonStopBG = null;
    public GameObject _CummunityBtn = null;
    public string _Community_URL = null;

    public WaitingRoomReactionController _reaction = null;

    void Update()
    {
        if (_bInitialized)
        {
            // 티켓 갯수가 변경되었을 경우
            if (GameDefine._playerInfo.PlayerGameTicket != _nTicket)
            {
                SetTicket(GameDefine._playerInfo.PlayerGameTicket);
            }

            // 머니 갯수가 변경되었을 경우
            if (GameDefine._playerInfo.PlayerGameMoney != _nMoney)
            {
                SetMoney(GameDefine._playerInfo.PlayerGameMoney);
            }

            // 캐쉬 갯수가 변경되었을 경우
            if (GameDefine._playerInfo.PlayerGameCash != _nCash)
            {
                SetCash(GameDefine._playerInfo.PlayerGameCash);
            }
        }
    }

    /// <summary>
    /// The non-stop popup is closed on every show, and the non-stop control is only offered while
    /// the waiting room is visible.
    /// </summary>
    public override void Show()
    {
        NGUITools.SetActive(this.gameObject, true);
        _NonStopPopup.SetActive(false);

        if (_bInitialized == false)
        {
            Initialize();
        }

        if (UIManager.Instance.IsShowUI(UIManager.eUI.UI_WaitingRoom))
        {
            ShowNonStopBtn(true);
        }
    }

    public override void Hide()
    {
        NGUITools.SetActive(this.gameObject, false);
    }

    /// <summary>
    /// SetPlayerLevel must run before SetPlayerExp, because SetPlayerExp reads the level back from
    /// the label text. The "WaitingRoomReaction" object must exist in the scene at this point.
    /// </summary>
    public override void Initialize()
    {
        // 기본 정보들 초기화
        SetPlayerSnapShot(GameDefine._playerInfo.PlayerSnapShot);
        SetPlayerName(GameDefine._playerInfo.PlayerName);
        SetPlayerLevel(GameDefine._playerInfo.PlayerLevel);
        SetPlayerExp(GameDefine._playerInfo.PlayerExp);

        _reaction = GameObject.Find("WaitingRoomReaction").GetComponent<WaitingRoomReactionController>();

        _nTicket = 0;
        _nMoney = 0;
        _nCash = 0;

        BackHomeBtnChange();
        OptionPopup.SetActive(false);

        _bInitialized = true;
    }

    public void SetPlayerSnapShot(Texture snapShot)
    {
        if (_playerPicture != null)
        {
            _playerPicture.mainTexture = snapShot;
        }
    }

    public void SetPlayerName(string szName)
    {
        if (_playerNameLabel != null)
        {
            _playerNameLabel.text = szName;
        }
    }

    public void SetPlayerLevel(int nLevel)
    {
        if (_playerLevelLabel != null)
        {
            _playerLevelLabel.text = string.Format("{0}", nLevel);
        }
    }

    /// <summary>
    /// The next level's key is the level plus one, clamped to the table count at max level. The bar
    /// shows progress between the previous and next thresholds, using
    /// GameDefine._playerInfo.PlayerExp. For example, at level 3 with thresholds [3]=100 and
    /// [4]=250 and 175 experience, the ratio is 75/150 = 0.5.
    /// </summary>
    public void SetPlayerExp(int nCurExp)
    {
        if (_ExpSlider != null)
        {
			byte unMaxLevel = byte.Parse(_playerLevelLabel.text);
			if(unMaxLevel >= (byte)GameDefine.dicUserLevelInfo.Count)
			{
				unMaxLevel = (byte)GameDefine.dicUserLevelInfo.Count;
			}
			else
			{
				unMaxLevel = (byte)(unMaxLevel + 1);
			}

			int nMaxExp = GameDefine.dicUserLevelInfo[unMaxLevel].nExp - GameDefine.dicUserLevelInfo[(byte)(unMaxLevel - 1)].nExp;
			int addNowExp = GameDefine._playerInfo.PlayerExp - GameDefine.dicUserLevelInfo[(byte)(unMaxLevel - 1)].nExp;
  
            float ratio = addNowExp / (float)nMaxExp;
            _ExpSlider.value = ratio;
        }
    }

    public void SetTicket(int nAmount)
    {
        _nTicket = nAmount;

        if (_ticketLabel != null)
        {
            _ticketLabel.text = GameDefine.GetStringByCurrency(_nTicket);
        }
    }

    /// <summary>
    /// The label shows raw digits while TweenCount counts; MoneyTweenFinish adds the formatting
    /// afterwards.
    /// </summary>
    public void SetMoney(int nAmount)
    {
        _nMoney = nAmount;

        if (_moneyLabel != null)
        {
            _moneyLabel.gameObject.GetComponent<TweenCount>().AddCount(_nMoney);
        }
    }

    /// <summary>
    /// Parses the label as a plain int, so it must run while the label still holds unformatted
    /// digits. It then formats with "n0", turning 12345 into 12,345 in a comma-grouping culture.
    /// </summary>
    public void MoneyTweenFinish()
    {
        string szMoney = string.Format("{0:n0}", int.Parse(_moneyLabel.text));
        _moneyLabel.text = szMoney;
    }

    public void SetCash(int nAmount)
    {
        _nCash = nAmount;

        if (_cashLabel != null)
        {
           _cashLabel.gameObject.GetComponent<TweenCount>().AddCount(_nCash);
        }
    }

    public void CashTweenFinish()
    {
        string szCash = string.Format("{0:n0}", int.Parse(_cashLabel.text));
        _cashLabel.text = szCash;
    }

    private void OnTriggerShop()
    {
        UIManager.Instance.ShowUI(UIManager.eUI.UI_Shop);
        UIManager.Instance.GetUIComponent<UIShop>().SetOpenCashShop(true);
    }

    private void OnTriggerCoinShop()
    {
        UIManager.Instance.ShowUI(UIManager.eUI.UI_Shop);
        UIManager.Instance.GetUIComponent<UIShop>().SetOpenCashShop(false);
    }



    public void OptionBtnChange()
    {
        _BtnOption.SetActive(false);
        _CummunityBtn.SetActive(false);
        _BtnHome.SetActive(true);
    }

    public void BackHomeBtnChange()
    {
        _BtnOption.SetActive(true);
        _CummunityBtn.SetActive(true);
        _BtnHome.SetActive(false);
    }

    /// <summary>
    /// Checks the world map first, then the figure shelf, then the pet shelf, and does nothing if
    /// none is showing. When a PetGuard object exists, the tutorial step is stored in both
    /// GameDefine and the prefs and the object is destroyed.
    /// </summary>
    private void OnTriggerBackHome()
    {
        if (UIManager.Instance.IsShowUI(UIManager.eUI.UI_WorldMap))
        {
            UIManager.Instance.HideUI(UIManager.eUI.UI_WorldMap);
            BackHomeBtnChange();
			_reaction.StartReaction(WaitingRoomReactionController.eActionType.CloseAlbum);	
        }
		else if (UIManager.Instance.IsShowUI(UIManager.eUI.UI_FigureShelf))
		{
            GameObject petGuard = GameObject.FindGameObjectWithTag("PetGuard");
            if (petGuard != null)
            {
                GameDefine.nTutorial = 16;
                ObscuredPrefs.SetInt("Tutorial",16);
                GameObject.DestroyObject(petGuard);
            }
			BackHomeBtnChange();
			UIManager.Instance.GetUIComponent<UIFigureShelf>().OnBack();
		}
		else if (UIManager.Instance.IsShowUI(UIManager.eUI.UI_PetShelf))
		{
            GameObject petGuard = GameObject.FindGameObjectWithTag("PetGuard");
            if (petGuard != null)
            {
                GameDefine.nTutorial = 23;
                ObscuredPrefs.SetInt("Tutorial",23);
                GameObject.DestroyObject(petGuard);
            }
			BackHomeBtnChange();
			UIManager.Instance.GetUIComponent<UIPetShelf>().OnBack();
		}
    }

    public void OnBtnOption()
    {
        GameObject petGuard = GameObject.FindGameObjectWithTag("PetGuard");
        if (petGuard != null)
        {
            GameDefine.nTutorial = 26;
            ObscuredPrefs.SetInt("Tutorial", 26);
            GameObject.DestroyObject(petGuard);
        }
        OptionPopup.SetActive(true);
    }

    /// <summary>
    /// At level 5 or above the button itself is toggled; below that, _NonStopBG is toggled instead.
    /// </summary>
    public void ShowNonStopBtn(bool bShow)
    {
        if (GameDefine._playerInfo.PlayerLevel >= 5)
        {
            _NonStopBtn.SetActive(bShow);
        }
        else
        {
            _NonStopBG.SetActive(bShow);
        }
    }

    public void OnClickNonStopPopup()
    {
        _NonStopPopup.SetActive(true);
    }

    public void OnClickCommunityBtn()
    {
        Application.OpenURL(_Community_URL);
    }
}
