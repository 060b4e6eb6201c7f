/*
 * Coordinates the lobby screens: a list of UIBase panels indexed by the eUI enum, one shared
 * notice box for popups, a screen fade, and a step-by-step tutorial. StartLobbyUI runs the
 * Initalize coroutine. It hides every active panel except the starting one, shows the starting
 * panel and the top menu, caches the UINoticeBox, and only then sets _bDataLoad so Update starts
 * working. From then on, each frame Update first asks TutoCheck whether a tutorial step fires on
 * the current screen. If none does, it shows at most one queued sPopupItem whose StartUI matches
 * that screen. ShowUI records the current screen through SetCurrentUI, and both the tutorial and
 * the popup queue key on that value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// The numeric values double as indices into _uiList, so the list's order must match the enum.
    /// UI_Count is the number of screens and also serves as the "no screen recorded yet" value of
    /// _eCurrentUI.
    /// </summary>
    public enum eUI
    {
        UI_TopMenu = 0,         //마을UI, 콘테이너
        UI_WaitingRoom,    //대기실
        UI_FigureShelf,     //피규어 선반
        UI_FigureDescription,   //피규어 설명
        UI_Game,    //인게임
        UI_GamePause,       //게임중 일시정지
        UI_GameResult,      //게임 종료 결과UI
        UI_GameLoading,     //게임 로딩
        UI_PetShelf,        //펫 선반
        UI_WorldMap,        //지도
        UI_Shop,            //상점 UI 팝업 모음
        UI_NonStopResult, //무한의 길 결과
        UI_Count,
    }

    //ui목록
    public List<UIBase> _uiList;
    /// <summary>
    /// Initalize shows this panel first and hides every other active panel.
    /// </summary>
    public eUI _eStartingUI = eUI.UI_TopMenu;

    //전환용 화면 페이드
    public GameObject _ScreenFade;
    
    //각종 메세지 팝업 박스
    public GameObject _NoticeBox;

    //팝업 내용
    public struct sPopupItem
    {
        /// <summary>
        /// Update shows the queued item only once _eCurrentUI equals this screen; until then the
        /// item stays in the list.
        /// </summary>
        public eUI StartUI;
        public NOTICE_TYPE Type;
        public string strText;
        /// <summary>
        /// For REWARD_BOX items, Update adds nRewardPrice to game money when this is 1 and to cash
        /// when it is 2. Other values change no balance, but the reward popup is still shown.
        /// </summary>
        public int nRewardType;
        /// <summary>
        /// For SIDO_MESSAGE items this is passed as the second argument of SidoMessage rather than
        /// used as an amount.
        /// </summary>
        public int nRewardPrice;
    };
    /// <summary>
    /// Filled through AddPopup and drained by Update, one item per frame at most.
    /// </summary>
    public List<sPopupItem> _PopupList = null;  //게임 밖에서 뜨는 팝업


    /// <summary>
    /// Starts at UI_Count, which no tutorial case or popup StartUI compares equal to, so nothing
    /// fires until a screen other than the top menu has been shown.
    /// </summary>
    eUI _eCurrentUI = eUI.UI_Count;
    eUI _eSaveUI = eUI.UI_TopMenu;

    /// <summary>
    /// Gates all of Update; it is set only at the end of Initalize, after a one-frame yield.
    /// </summary>
    private bool _bDataLoad = false;

    /// <summary>
    /// Assigned in Initalize from _NoticeBox, so the popup methods below depend on StartLobbyUI
    /// having run first.
    /// </summary>
    private UINoticeBox _PopupManager = null;
    
    //대기실에서 표시되는 튜토리얼(수도)
    private GameObject _TutoObject = null;

    /// <summary>
    /// Backing field for Instance; filled lazily on first access.
    /// </summary>
    private static UIManager _instance = null;

    //인스턴스
    public static UIManager Instance
    {
        // The first access finds the GameObject named "UI" and takes the UIManager on it or one of
        // its children. The result is cached, so later calls skip the scene search.
        get
        {
            if(_instance == null)
                _instance = GameObject.Find("UI").GetComponentInChildren<UIManager>();

            return _instance;
        }
    }

    // Use this for initialization
    void Awake()
    {
        // Created in Awake so the queue already exists when other objects call AddPopup during
        // their Start.
        _PopupList = new List<sPopupItem>();
    }

    void Start()
    {
    }


    //UI초기 세팅
    private IEnumerator Initalize()
    {

        // Indexes _uiList for every value below UI_Count, so the list must hold at least that many
        // entries.
        for (int i = 0; i < (int)eUI.UI_Count; ++i)
        {
            eUI uiType = (eUI)i;
            // Reset for every panel, including the starting one, before any Show call below.
            _uiList[i]._bInitialized = false;
            // Only panels currently active in the hierarchy get Hide, and the starting panel is
            // skipped so it is not hidden and then shown again.
            if (uiType != _eStartingUI && _uiList[i].gameObject.activeInHierarchy == true)
            {
                _uiList[i].Hide();
            }
        }

        // The starting screen is shown first so that SetCurrentUI records it. The top-menu call
        // that follows leaves _eCurrentUI unchanged because SetCurrentUI ignores UI_TopMenu. For
        // example, with _eStartingUI = UI_WaitingRoom, _eCurrentUI ends as UI_WaitingRoom. With
        // UI_TopMenu as the start, the top menu is shown twice and _eCurrentUI stays at UI_Count.
        ShowUI(_eStartingUI);
        //상단 메뉴는 항상 출력됨
        ShowUI(eUI.UI_TopMenu);
        // Update and TutoCheck use this component only after _bDataLoad is set below, so it is
        // always cached before they touch it.
        _PopupManager = _NoticeBox.GetComponent<UINoticeBox>();

        //마을(대기실)로 돌아오면 없는 피규어 검색
        GameDefine.NewFigureCheck();

        // Waits one frame before enabling Update's tutorial and popup handling.
        yield return null;
                
        _bDataLoad = true;
    }

    //UI 첫 출력
    public void StartLobbyUI()
    {
        // Each call starts a new Initalize coroutine, which re-runs the hide and show pass.
        StartCoroutine(Initalize());
    }


    //각 UI출력
    public void ShowUI(eUI ui)
    {
        // Values at or past the list length are silently ignored instead of throwing.
        if ((int)ui < _uiList.Count)
        {
            _uiList[(int)ui].Show();
            // The screen is recorded only after its panel has been shown.
            SetCurrentUI(ui);
        }
    }

    public void HideUI(eUI ui)
    {
        // Uses the same length check as ShowUI. Hiding does not change _eCurrentUI, so the
        // tutorial and popup queue still see the last shown screen.
        if ((int)ui < _uiList.Count)
            _uiList[(int)ui].Hide();
    }

    /// <summary>
    /// 마지막 UI 설정, 튜토리얼용
    /// </summary>
    /// <param name="ui"></param>
    public void SetCurrentUI(eUI ui)
    {
        // The top menu is shown alongside other screens, so skipping it keeps _eCurrentUI on the
        // main screen. For example, ShowUI(UI_FigureShelf) followed by ShowUI(UI_TopMenu) leaves
        // _eCurrentUI at UI_FigureShelf.
        if (ui != eUI.UI_TopMenu)
            _eCurrentUI = ui;
    }

    public bool IsShowUI(eUI ui)
    {
        // Unlike ShowUI, there is no length check here; an index past the list end throws
        // ArgumentOutOfRangeException from the List indexer.
        return _uiList[(int)ui].gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Scans _uiList in order, skips null entries, and returns the first panel of type T or a
    /// subclass of it. Returns null when no panel matches.
    /// </summary>
    public T GetUIComponent<T>() where T : UIBase
    {
        UIBase uiControl;
        for (int i = 0; i < _uiList.Count; i++)
        {
            uiControl = _uiList[i];

            if (uiControl != null && uiControl is T)
                return uiControl as T;
        }
        return null;
    }


    /// <summary>
    /// 코드로 호출되는 팝업
    /// </summary>
    /// <param name="strNotice">팝업 내용</param>
    public void ShowMessagePopup(string strNotice) 
    {
        // Every popup wrapper activates the shared box before calling into the UINoticeBox, so the
        // box is active before it is given content.
        _NoticeBox.SetActive(true);
        _PopupManager.SetText(strNotice);
    }

    /// <summary>
    /// 텍스트 ID로 호출
    /// </summary>
    /// <param name="nStrID"></param>
    public void ShowNoticePopup(int nStrID)
    {
        // Takes a text ID instead of text; the UINoticeBox does the lookup.
        _NoticeBox.SetActive(true);
        _PopupManager.ShowMessageBox(nStrID);
    }

    public void TimeNoticePopup(string strtext, float fTime)
    {
        // fTime is passed straight to TimeBox; its meaning is handled there.
        _NoticeBox.SetActive(true);
        _PopupManager.TimeBox(strtext, fTime);
    }

    /// <summary>
    /// 이변 출현 시간 출현 예고 팝업
    /// </summary>
    public void ShowTimeBox()
    {
        _NoticeBox.SetActive(true);
        _PopupManager.ShowEventZoneBox();
    }

    /// <summary>
    /// AD뉴스 시청 팝업
    /// </summary>
    public void ADViewBox()
    {
        _NoticeBox.SetActive(true);
        _PopupManager.ShowADBox();
    }

    public void CashBuyBox(string strID, bool isCash)
    {
        // strID and isCash go unchanged to ShowCashBox.
        _NoticeBox.SetActive(true);
        _PopupManager.ShowCashBox(strID, isCash);
    }


    public UINoticeBox GetNoticeBox()
    {
        // Returns the cached component, which is null until Initalize has run.
        return _PopupManager;
    }

    /// <summary>
    /// 게임 밖에서 뜨는 팝업
    /// </summary>
    /// <param name="pPopup"></param>
    public void AddPopup(sPopupItem pPopup)
    {
        // Nothing is shown here. Update shows the item on a later frame once its StartUI is
        // current, no popup is showing, and no tutorial step fired that frame. Duplicate items are
        // kept and shown one after another.
        _PopupList.Add(pPopup);
    }

    /// <summary>
    /// 튜토리얼 팝업 및 설명
    /// </summary>
    /// <returns></returns>
    private bool TutoCheck()
    {
        // No step fires while a popup is open or a guide object exists, so tutorial prompts never
        // stack on each other.
        if (_PopupManager.IsShowPopup() == true || _TutoObject != null)
            return false;

        // Each step is keyed on GameDefine.nTutorial and fires only on a specific screen. Text
        // steps show a SidoMessage, advance the counter by one and save it under "Tutorial". Guide
        // steps instantiate a prefab under this manager and leave the counter unchanged here. A
        // value with no case, or a case whose screen is not current, returns false.
        switch (GameDefine.nTutorial)
        {
            // Example: with nTutorial 0 on the waiting room, text 2000 is shown and the counter
            // becomes 1 in memory and in ObscuredPrefs. Step 1 then fires on a later frame, once
            // the guard above passes again.
            case 0:         //대기실 UI
                if (_eCurrentUI == eUI.UI_WaitingRoom)
                {
                    _NoticeBox.SetActive(true);

                    string strText = GameDefine.GetLocalText(2000);
                    _PopupManager.SidoMessage(strText, 0/*nPrice*/);

                    GameDefine.nTutorial = 1;
                    // The saved value is kept equal to the in-memory counter on every text step.
                    ObscuredPrefs.SetInt("Tutorial", 1);

                    return true;
                }
                break;

            case 1:
                if (_eCurrentUI == eUI.UI_WaitingRoom)
                {
                    _NoticeBox.SetActive(true);

                    string strText = GameDefine.GetLocalText(2001);
                    _PopupManager.SidoMessage(strText, 0/*nPrice*/);

                    GameDefine.nTutorial = 2;
                    ObscuredPrefs.SetInt("Tutorial", 2);

                    return true;
                }
                break;

            case 2:
                if (_eCurrentUI == eUI.UI_WaitingRoom)
                {
                    _NoticeBox.SetActive(true);

                    string strText = GameDefine.GetLocalText(2002);
                    _PopupManager.SidoMessage(strText, 0/*nPrice*/);

                    GameDefine.nTutorial = 3;
                    ObscuredPrefs.SetInt("Tutorial", 3);

                    return true;
                }
                break;

            case 3:
                if (_eCurrentUI == eUI.UI_WaitingRoom)
                {
                    _NoticeBox.SetActive(true);

                    string strText = GameDefine.GetLocalText(2003);
                    _PopupManager.SidoMessage(strText, 0/*nPrice*/);

                    GameDefine.nTutorial = 4;
                    ObscuredPrefs.SetInt("Tutorial", 4);

                    return true;
                }
                break;

            case 4:         //피규어 안내
                if (_eCurrentUI == eUI.UI_WaitingRoom)
                {
                    // Guide steps load a prefab from Resources, parent it under this manager at
                    // the local origin with unit scale, and give its UIPelnevanSendMessage the
                    // panel transform in _msgTarget.
                    GameObject _popup = Resources.Load("Prefabs/UI/Guard1") as GameObject;
                    _TutoObject = Instantiate(_popup) as GameObject;

                    _TutoObject.transform.parent = this.transform;
                    _TutoObject.transform.localPosition = Vector3.zero;
                    _TutoObject.transform.localScale = Vector3.one;

                    // Here _msgTarget points to the waiting-room panel.
                    _TutoObject.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget = this._uiList[(int)eUI.UI_WaitingRoom].transform;
                    return true;
                }

                break;

            //피규어 선반 도착
            case 5:
                if (_eCurrentUI == eUI.UI_FigureShelf)
                {
                    _NoticeBox.SetActive(true);

                    string strText = GameDefine.GetLocalText(2004);
                    _PopupManager.SidoMessage(strText, 0/*nPrice*/);

                    GameDefine.nTutorial = 6;
                    ObscuredPrefs.SetInt("Tutorial", 6);

                    return true;
                }
                break;
            case 6:
                if (_eCurrentUI == eUI.UI_FigureShelf)
                {
                    _NoticeBox.SetActive(true);

                    string strText = GameDefine.GetLocalText(2027);
                    _PopupManager.SidoMessage(strText, 0/*nPrice*/);

                    GameDefine.nTutorial = 7;
                    ObscuredPrefs.SetInt("Tutorial", 7);

                    return true;
                }
                break;
            case 7:
                if (_eCurrentUI == eUI.UI_FigureShelf)
                {
                    _NoticeBox.SetActive(true);

                    string strText = GameDefine.GetLocalText(2028);
                    _PopupManager.SidoMessage(strText, 0/*nPrice*/);

                    GameDefine.nTutorial = 8;
                    ObscuredPrefs.SetInt("Tutorial", 8);

                    return true;
                }
                break;
            case 8:
                if (_eCurrentUI == eUI.UI_FigureShelf)
                {
                    GameObject _popup = null;

                    // GameDefine.bIsKorean chooses between the two prefab variants; the rest of
                    // the setup is the same.
                    if (GameDefine.bIsKorean == true)
                        _popup = Resources.Load("Prefabs/UI/Guard2") as GameObject;
                    else
                        _popup = Resources.Load("Prefabs/UI/Guard2_EN") as GameObject;

                    _TutoObject = Instantiate(_popup) as GameObject;

                    _TutoObject.transform.parent = this.transform;
                    _TutoObject.transform.localPosition = Vector3.zero;
                    _TutoObject.transform.localScale = Vector3.one;

                    _TutoObject.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget = this._uiList[(int)eUI.UI_FigureShelf].transform;
                    return true;                    
                }
                break;
            //피규어 상세 설명 도착
            case 9:
                if (_eCurrentUI == eUI.UI_FigureDescription)
                {
                    _NoticeBox.SetActive(true);

                    string strText = GameDefine.GetLocalText(2029);
                    _PopupManager.SidoMessage(strText, 0/*nPrice*/);

                    GameDefine.nTutorial = 10;
                    ObscuredPrefs.SetInt("Tutorial", 10);

                    return true;
                }
                break;
            case 10:
                if (_eCurrentUI == eUI.UI_FigureDescription)
                {
                    _NoticeBox.SetActive(true);

                    string strText = GameDefine.GetLocalText(2030);
                    _PopupManager.SidoMessage(strText, 0/*nPrice*/);

                    GameDefine.nTutorial = 11;
                    ObscuredPrefs.SetInt("Tutorial", 11);

                    return true;
                }
                break;
            case 11:
                if (_eCurrentUI == eUI.UI_FigureDescription)
                {                    
                    GameObject _popup = Resources.Load("Prefabs/UI/Guard3") as GameObject;
                    _TutoObject = Instantiate(_popup) as GameObject;

                    _TutoObject.transform.parent = this.transform;
                    // This guide sits at local z -500, unlike the other guides, which are placed
                    // at the origin.
                    _TutoObject.transform.localPosition = new Vector3(0.0f, 0.0f, -500.0f);
                    _TutoObject.transform.localScale = Vector3.one;

                    _TutoObject.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget = this._uiList[(int)eUI.UI_FigureDescription].transform;

                    return true;
                }
                break;
            case 12:
                if (_eCurrentUI == eUI.UI_FigureDescription)
                {
                    _NoticeBox.SetActive(true);

                    string strText = GameDefine.GetLocalText(2031);
                    _PopupManager.SidoMessage(strText, 0/*nPrice*/);

                    GameDefine.nTutorial = 13;
                    ObscuredPrefs.SetInt("Tutorial", 13);

                    return true;
                }
                break;
            case 13:
                if (_eCurrentUI == eUI.UI_FigureDescription)
                {
                    _NoticeBox.SetActive(true);

                    string strText = GameDefine.GetLocalText(2032);
                    _PopupManager.SidoMessage(strText, 0/*nPrice*/);

                    GameDefine.nTutorial = 14;
                    ObscuredPrefs.SetInt("Tutorial", 14);

                    return true;
                }
                break;
            case 14:
                if (_eCurrentUI == eUI.UI_FigureDescription)
                {
                    GameObject _popup = Resources.Load("Prefabs/UI/Guard4") as GameObject;
                    _TutoObject = Instantiate(_popup) as GameObject;

                    _TutoObject.transform.parent = this.transform;
                    _TutoObject.transform.localPosition = Vector3.zero;
                    _TutoObject.transform.localScale = Vector3.one;

                    _TutoObject.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget = this._uiList[(int)eUI.UI_FigureDescription].transform;
                    return true;
                }
                break;
            case 15:
                // This step fires on the figure shelf, but its _msgTarget below is the top-menu
                // panel.
                if (_eCurrentUI == eUI.UI_FigureShelf)
                {
                    GameObject _popup = Resources.Load("Prefabs/UI/PetGuard3") as GameObject;
                    _TutoObject = Instantiate(_popup) as GameObject;

                    _TutoObject.transform.parent = this.transform;
                    _TutoObject.transform.localPosition = Vector3.zero;
                    _TutoObject.transform.localScale = Vector3.one;

                    // Targets the top-menu transform rather than the current screen's panel.
                    _TutoObject.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget = this._uiList[(int)eUI.UI_TopMenu].transform;
                    return true;
                }
                break;
            case 16:
                if (_eCurrentUI == eUI.UI_WaitingRoom)
                {
                    _NoticeBox.SetActive(true);

                    string strText = GameDefine.GetLocalText(2033);
                    _PopupManager.SidoMessage(strText, 0/*nPrice*/);

                    GameDefine.nTutorial = 17;
                    ObscuredPrefs.SetInt("Tutorial", 17);
                    return true;
                }
                break;
            case 17:
                if (_eCurrentUI == eUI.UI_WaitingRoom)
                {
                    GameObject _popup = Resources.Load("Prefabs/UI/PetGuard") as GameObject;
                    _TutoObject = Instantiate(_popup) as GameObject;

                    _TutoObject.transform.parent = this.transform;
                    _TutoObject.transform.localPosition = Vector3.zero;
                    _TutoObject.transform.localScale = Vector3.one;

                    _TutoObject.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget = this._uiList[(int)eUI.UI_WaitingRoom].transform;
                    return true;
                }
                break;
            case 18:
                if (_eCurrentUI == eUI.UI_PetShelf)
                {
                    GameObject _popup = Resources.Load("Prefabs/UI/PetGuard1") as GameObject;
                    _TutoObject = Instantiate(_popup) as GameObject;

                    _TutoObject.transform.parent = this.transform;
                    _TutoObject.transform.localPosition = Vector3.zero;
                    _TutoObject.transform.localScale = Vector3.one;

                    _TutoObject.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget = this._uiList[(int)eUI.UI_PetShelf].transform;
                    return true;
                }
                break;
            case 19:
                if (_eCurrentUI == eUI.UI_PetShelf)
                {
                    GameObject _popup = null;

                    if (GameDefine.bIsKorean == true)
                        _popup = Resources.Load("Prefabs/UI/PetGuard2") as GameObject;
                    else
                        _popup = Resources.Load("Prefabs/UI/PetGuard2_EN") as GameObject;

                    _TutoObject = Instantiate(_popup) as GameObject;

                    _TutoObject.transform.parent = this.transform;
                    _TutoObject.transform.localPosition = Vector3.zero;
                    _TutoObject.transform.localScale = Vector3.one;

                    _TutoObject.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget = this._uiList[(int)eUI.UI_PetShelf].transform;
                    return true;
                }
                break;
            case 21:
                if (_eCurrentUI == eUI.UI_PetShelf)
                {
                    _NoticeBox.SetActive(true);

                    string strText = GameDefine.GetLocalText(2034);
                    _PopupManager.SidoMessage(strText, 0/*nPrice*/);

                    GameDefine.nTutorial = 22;
                    ObscuredPrefs.SetInt("Tutorial", 22);

                    return true;
                }
                break;
            case 22:
                if (_eCurrentUI == eUI.UI_PetShelf)
                {
                    GameObject _popup = Resources.Load("Prefabs/UI/PetGuard3") as GameObject;
                    _TutoObject = Instantiate(_popup) as GameObject;

                    _TutoObject.transform.parent = this.transform;
                    _TutoObject.transform.localPosition = Vector3.zero;
                    _TutoObject.transform.localScale = Vector3.one;

                    // Like step 15, this loads PetGuard3 and points it at the top menu, but it
                    // fires on the pet shelf.
                    _TutoObject.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget = this._uiList[(int)eUI.UI_TopMenu].transform;
                    return true;
                }
                break;
            case 23:
                if (_eCurrentUI == eUI.UI_WaitingRoom)
                {
                    _NoticeBox.SetActive(true);

                    string strText = GameDefine.GetLocalText(2035);
                    _PopupManager.SidoMessage(strText, 0/*nPrice*/);

                    GameDefine.nTutorial = 24;
                    ObscuredPrefs.SetInt("Tutorial", 24);
                    return true;
                }
                break;
            case 24:
                if (_eCurrentUI == eUI.UI_WaitingRoom)
                {
                    _NoticeBox.SetActive(true);

                    string strText = GameDefine.GetLocalText(2036);
                    _PopupManager.SidoMessage(strText, 0/*nPrice*/);

                    GameDefine.nTutorial = 25;
                    ObscuredPrefs.SetInt("Tutorial", 25);
                    return true;
                }
                break;
            case 25:
                if (_eCurrentUI == eUI.UI_WaitingRoom)
                {
                    GameObject _popup = Resources.Load("Prefabs/UI/Guard5") as GameObject;
                    _TutoObject = Instantiate(_popup) as GameObject;

                    _TutoObject.transform.parent = this.transform;
                    _TutoObject.transform.localPosition = Vector3.zero;
                    _TutoObject.transform.localScale = Vector3.one;

                    // Shown on the waiting room but aimed at the top-menu panel.
                    _TutoObject.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget = this._uiList[(int)eUI.UI_TopMenu].transform;
                    return true;
                }
                break;
            case 26:
                // Also requires the top menu's OptionPopup to be active. GetUIComponent runs here
                // and again below, each time as a linear scan of _uiList.
                if (_eCurrentUI == eUI.UI_WaitingRoom && GetUIComponent<UITopMenu>().OptionPopup.activeInHierarchy == true)
                {
                    GameObject _popup = Resources.Load("Prefabs/UI/Guard6") as GameObject;
                    _TutoObject = Instantiate(_popup) as GameObject;

                    _TutoObject.transform.parent = this.transform;
                    _TutoObject.transform.localPosition = Vector3.zero;
                    _TutoObject.transform.localScale = Vector3.one;

                    // _msgTarget is the option popup itself rather than a panel from _uiList.
                    _TutoObject.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget = GetUIComponent<UITopMenu>().OptionPopup.transform;
                    return true;
                }
                break;
            case 28:
                if (_eCurrentUI == eUI.UI_WaitingRoom)
                {
                    _NoticeBox.SetActive(true);

                    string strText = GameDefine.GetLocalText(2037);
                    // Passes 10 as the second argument, where every other text step passes 0.
                    _PopupManager.SidoMessage(strText, 10/*nPrice*/);

                    GameDefine.nTutorial = 29;
                    ObscuredPrefs.SetInt("Tutorial", 29);

                    return true;
                }
                break;
            case 29:
                if (_eCurrentUI == eUI.UI_WaitingRoom)
                {
                    _NoticeBox.SetActive(true);

                    string strText = GameDefine.GetLocalText(2038);
                    _PopupManager.SidoMessage(strText, 0/*nPrice*/);

                    GameDefine.nTutorial = 30;
                    ObscuredPrefs.SetInt("Tutorial", 30);

                    return true;
                }
                break;
            case 30:
                if (_eCurrentUI == eUI.UI_WaitingRoom)
                {
                    GameObject _popup = Resources.Load("Prefabs/UI/PetGuard4") as GameObject;
                    _TutoObject = Instantiate(_popup) as GameObject;

                    _TutoObject.transform.parent = this.transform;
                    _TutoObject.transform.localPosition = Vector3.zero;
                    _TutoObject.transform.localScale = Vector3.one;

                    _TutoObject.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget = this._uiList[(int)eUI.UI_WaitingRoom].transform;
                    return true;
                }
                break;
        }
        // No step fired, so Update may go on to the popup queue this frame.
        return false;
    }

    // Update is called once per frame
    void Update()
    {
        //튜토리얼
        if (_bDataLoad == false)
            return;

        // A tutorial step that fires uses up the frame, so queued popups wait at least one more
        // frame.
        if (TutoCheck())
            return;


        //튜토리얼 이벤트 후 받을 팝업
        if (_PopupList != null && _PopupList.Count > 0 && _PopupManager.IsShowPopup() == false)
        {
            // Removing an item inside the loop is harmless because each removal is followed
            // immediately by break. An item of any other NOTICE_TYPE is neither shown nor removed,
            // and the scan moves on.
            for (int i = 0; i < _PopupList.Count; i++)
            {
                // Items queued for other screens are skipped and stay in the list.
                if (_eCurrentUI == _PopupList[i].StartUI)
                {
                    sPopupItem Item = _PopupList[i];

                    //텍스트 팝업
                    if (Item.Type == NOTICE_TYPE.MESSAGE_BOX)
                    {
                        _NoticeBox.SetActive(true);
                        ShowMessagePopup(Item.strText);
                        // Removed only after it is shown, so each queued item appears once.
                        _PopupList.RemoveAt(i);
                        break;
                    }
                    //재화 보상 팝업
                    else if (Item.Type == NOTICE_TYPE.REWARD_BOX)
                    {
                        _NoticeBox.SetActive(true);

                        //코드상에서 계산
                        if (Item.nRewardType == 1)
                        {
                            // The balance is updated and saved before the popup appears. Example:
                            // money 500 with nRewardPrice 100 becomes 600 and is stored under
                            // "GameCoin".
                            GameDefine._playerInfo.PlayerGameMoney += Item.nRewardPrice;
                            ObscuredPrefs.SetInt("GameCoin", GameDefine._playerInfo.PlayerGameMoney);
                        }
                        else if (Item.nRewardType == 2)
                        {
                            // Type 2 credits cash and stores it under "MyCash" the same way.
                            GameDefine._playerInfo.PlayerGameCash += Item.nRewardPrice;
                            ObscuredPrefs.SetInt("MyCash", GameDefine._playerInfo.PlayerGameCash);
                        }

                        // Shown for every reward type, including ones that changed no balance
                        // above.
                        _PopupManager.RewardPopup(Item.nRewardType, Item.nRewardPrice, Item.strText);
                        _PopupList.RemoveAt(i);
                        break;
                    }
                    else if (Item.Type == NOTICE_TYPE.SIDO_MESSAGE)
                    {
                        _NoticeBox.SetActive(true);
                        //코드상 버튼 생성 번호가 필요함
                        _PopupManager.SidoMessage(Item.strText, Item.nRewardPrice);
                        // As with the other types, removal plus break limits the queue to one
                        // popup per frame.
                        _PopupList.RemoveAt(i);
                        break;
                    }
                }
            }
        }
    }


    //UI 전용 전환 화면
    public void SetFedeScreen(bool bSet)
    {
        // Toggles the fade object directly, with no tween.
        _ScreenFade.SetActive(bSet);
    }
    public void ScreenFade(float fTime)
    {
        // Started by string name, which lets StopCoroutine("FadeOut") stop it.
        StartCoroutine("FadeOut", fTime);
    }

    private IEnumerator FadeOut(float fTime)
    {
        _ScreenFade.SetActive(true);
        // Tweens the fade object's alpha to 0 over fTime, then waits the same time so the
        // deactivation happens after the tween ends.
        TweenAlpha.Begin(_ScreenFade, fTime, 0.0f);
        yield return new WaitForSeconds(fTime);
        // Rewinds the tween so the next fade starts from the tween's starting alpha again.
        _ScreenFade.GetComponent<TweenAlpha>().ResetToBeginning();
        _ScreenFade.SetActive(false);
    }

    /// <summary>
    /// Waits 1 second, spawns the effect under this manager at the local origin with unit scale,
    /// plays the level-up sound, and destroys the effect 3 seconds later, about 4 seconds in total.
    /// </summary>
    private IEnumerator LevelupEffect(GameObject _LevelupEffect)
    {
        yield return new WaitForSeconds(1.0f);
        GameObject objEffect = Instantiate(_LevelupEffect) as GameObject;
        objEffect.transform.parent = this.transform;
        objEffect.transform.localPosition = Vector3.zero;
        objEffect.transform.localScale = Vector3.one;
        SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.EffectSound_result_LevelUp);
        yield return new WaitForSeconds(3.0f);
        DestroyObject(objEffect);
    }
}
