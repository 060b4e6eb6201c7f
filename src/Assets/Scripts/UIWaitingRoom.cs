/*
 * Drives the lobby screen. Show activates the screen and runs Initialize when _bInitialized is
 * false. Initialize finds the shelf and reaction objects, rebuilds the saved lobby character and
 * pet from ObscuredPrefs, and decides whether the whale event is visible. Update polls Escape for
 * the exit popup and shows the event again once more than 180 seconds of real time have passed
 * since _eventTime. The trigger handlers hide this screen and hand off to
 * WaitingRoomReactionController. The event either pays 300 coins or opens the ad prompt, and the
 * Vungle ad-ended callback pays 3 cash and restarts the same event timer.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIWaitingRoom : UIBase 
{
    /// <summary>
    /// Found by path in Initialize and toggled by Show and Hide, so Show must not touch them before
    /// Initialize has assigned them.
    /// </summary>
    ShakeShelf _figureShake;
    ShakeShelf _albumShake;
    
    /// <summary>
    /// Public, but Initialize overwrites it with the component found on the WaitingRoomReaction
    /// object.
    /// </summary>
    public WaitingRoomReactionController _reaction;
    
    public int _nLobbyCharacterID;
    public int _nLobbyPetID;
    /// <summary>
    /// Real-time stamp of the last event hide, reset by OnTriggerEvent, EventHIde and
    /// onAdEndedEvent. It starts at 0, so the event first appears once more than 180 seconds have
    /// passed since startup.
    /// </summary>
    private float _eventTime;
    private float _EVENTTIME = 180.0f;
    
    public GameObject _EventTrigger;
    public GameObject _EventObj;
    public GameObject _Sido_Box;
    public GameObject _NewChar;

    public GameObject _ExitPopup;
    public UILabel _ExitText;

    GameObject _lobbyCharacter;
    GameObject _lobbyPet;

    public int LobbyCharacterID { get { return _nLobbyCharacterID; } }
    public int LobbyPetID { get { return _nLobbyPetID; } }

    public GameObject LobbyCharacter { get { return _lobbyCharacter;} }
    public GameObject LobbyPet { get { return _lobbyPet; } }

    public override void Show()
    {
        NGUITools.SetActive(this.gameObject, true);

        // The SDK init, achievement push, fade and non-stop reset all sit in this one-time branch.
        // Later calls to Show only restart the idle motion, the shelf shakes and the tip.
        if (!_bInitialized)
        {
            if (!GameDefine.bVungleAD)
            {
                // Vungle.init runs only while bVungleAD is false. Initialize then sets bVungleAD
                // from Vungle.isAdvertAvailable, after the init call.
                Vungle.init("YOUR_ANDROID_APP_ID", "YOUR_IOS_APP_ID");
            }
            GPGSManager.Instance.SendAchievement();
            UIManager.Instance.ScreenFade(0.2f);
            Initialize();
            GameDefine.bISNonStopMode = false;
        }
        // 캐릭터 웨이팅 모션 시작
        _lobbyCharacter.GetComponent<Animation>().Play();
        GameDefine.bStopScroll = false;
        _figureShake.Active = true;
        _albumShake.Active = true;

        // Frees loaded assets that no object still references, such as prefabs of characters or
        // pets replaced earlier.
        Resources.UnloadUnusedAssets();

        //사이드바
        OnTrggerCharSpeech(_Sido_Box);

        UIManager.Instance.GetUIComponent<UITopMenu>().ShowNonStopBtn(true);
    }

    public override void Hide()
    {
        _figureShake.Active = false;
        _albumShake.Active = false;
        NGUITools.SetActive(this.gameObject, false);
        UIManager.Instance.GetUIComponent<UITopMenu>().ShowNonStopBtn(false);
    }

    public override void Initialize()
    {
        // GameObject.Find returns null when the path is absent, and GetComponent on that null
        // would throw, so these lobby objects must exist before the first Show.
        _figureShake = GameObject.Find("LobbySunBan/sunban_l").GetComponent<ShakeShelf>();
        _albumShake = GameObject.Find("LobbySunBan/sunban_r").GetComponent<ShakeShelf>();
        _reaction = GameObject.Find("WaitingRoomReaction").GetComponent<WaitingRoomReactionController>();
        SFXController.Instance.PlayBGM(SFXController.eSoundType.LB_BGMLoop);

        // The pet is created only when its key exists, but the character is always created. With
        // no saved key GetInt yields 0, which loads Character_00.
        int nCharacterID = ObscuredPrefs.GetInt("LobbyCharacterID");
        CreateCharacter(nCharacterID, true);

        if (ObscuredPrefs.HasKey("LobbyPetID"))
        {
            int nPetID = ObscuredPrefs.GetInt("LobbyPetID");
            CreatePet(nPetID, true);
        }
        //광고 동영상 확인
        GameDefine.bVungleAD = Vungle.isAdvertAvailable();

        /// 로비 이벤트 카메라

        _EventObj = GameObject.Find("Lobby/whale/plane_2");

        // Same 180-second test as Update. With _eventTime still 0 at startup, a value of 200 - 0 >
        // 180 shows the event, while 120 - 0 hides it.
        if(Time.realtimeSinceStartup - _eventTime > _EVENTTIME)
        {
            _EventTrigger.SetActive(true);
            _EventObj.GetComponent<Animator>().enabled = true;
            _EventObj.transform.FindChild("whale_item").gameObject.SetActive(true);
        }
        else
        {
            _EventTrigger.SetActive(false);
            _EventObj.GetComponent<Animator>().enabled = false;
            _EventObj.transform.FindChild("whale_item").gameObject.SetActive(false);
        }
        
        _bInitialized = true;
    }

    public void Update()
    {
        // Escape toggles the exit popup and returns early, so the event timer is not checked on
        // that frame.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OpenExitPopup();
            return;
        }

        // The timer is tested only while the trigger is hidden, so an already visible event is
        // left alone.
        if(!_EventTrigger.activeInHierarchy)
        {
            if(Time.realtimeSinceStartup - _eventTime > _EVENTTIME)
            {
                _EventTrigger.SetActive(true);
                _EventObj.GetComponent<Animator>().enabled = true;
                _EventObj.transform.FindChild("whale_item").gameObject.SetActive(true);
            }
        }
    }

    void OpenExitPopup()
    {
        // Each call flips the popup's state, and the localized text is written only when the popup
        // opens.
        if(!_ExitPopup.activeInHierarchy)
        {
            _ExitText.text = GameDefine.GetLocalText(20);
            _ExitPopup.SetActive(true);
        }
        else
        {
            _ExitPopup.SetActive(false);
        }
    }

    public void OnClickExit()
    {
        Application.Quit();
    }

    public void OnClickCancel()
    {
        if (_ExitPopup.activeInHierarchy)
        {
            _ExitPopup.SetActive(false);
        }
    }

    /// <summary>
    /// Replaces any current pet with Prefabs/Pet/Pet_NN, padding the ID to two digits (7 gives
    /// Pet_07). The new pet gets a fixed lobby position, an initialised but disabled SmoothFollow
    /// and 0.8 scale, and its ID is saved so Initialize restores it.
    /// </summary>
    public void CreatePet(int nPetID, bool bActive)
    {
        if (_lobbyPet != null)
        {
            Destroy(_lobbyPet);
            _lobbyPet.SetActive(false);
        }

        string strResourcePath = string.Format("Prefabs/Pet/Pet_{0}", nPetID.ToString("00"));
        _lobbyPet = Instantiate(Resources.Load(strResourcePath), new Vector3(0.221f, 0.159f, 0), Quaternion.identity) as GameObject;
        _lobbyPet.GetComponent<SmoothFollow>().Init(false);
        _lobbyPet.GetComponent<SmoothFollow>().enabled = false;
        _lobbyPet.transform.localScale = Vector3.one * 0.8f;
        
        _lobbyCharacter.tag = "WaitingRoomCharacter";
        _lobbyCharacter.name = "LobbyCharacter";

        _nLobbyPetID = nPetID;
        ObscuredPrefs.SetInt("LobbyPetID", _nLobbyPetID);
        _lobbyPet.SetActive(bActive);
    }

    /// <summary>
    /// Overload that leaves the new character inactive.
    /// </summary>
    public void CreateCharacter(int nCharacterID)
    {
        CreateCharacter(nCharacterID, false);
    }

    /// <summary>
    /// Replaces the lobby character with Prefabs/Characters/Character_NN (ID 3 gives Character_03).
    /// Show plays the Animation on this object, so it must exist first. The ID is persisted under
    /// LobbyCharacterID for the next Initialize and for UIWorldMap.
    /// </summary>
    public void CreateCharacter(int nCharacterID, bool bActive)
    {
        
        if(_lobbyCharacter != null)
        {
            Destroy(_lobbyCharacter);
            _lobbyCharacter.SetActive(false);
        }

        string strResourcePath = string.Format("Prefabs/Characters/Character_{0}", nCharacterID.ToString("00"));
        _lobbyCharacter = Instantiate(Resources.Load(strResourcePath) as GameObject, Vector3.zero, Quaternion.identity) as GameObject;
        _lobbyCharacter.tag = "WaitingRoomCharacter";
        _lobbyCharacter.name = "LobbyCharacter";
        _lobbyCharacter.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

        _nLobbyCharacterID = nCharacterID;
        ObscuredPrefs.SetInt("LobbyCharacterID", _nLobbyCharacterID);
        
        _lobbyCharacter.SetActive(bActive);
    }



    /// <summary>
    /// Reached from OnBtnStartGame. Unlike the figure and pet handlers, this one switches to the
    /// second BGM loop, which onAdEndedEvent sets back to the first.
    /// </summary>
    void OnTriggerAlbumShelf() // 앨범 컬렉션
    {
        UIManager.Instance.HideUI(UIManager.eUI.UI_WaitingRoom);   // 대기실 닫고
        UIManager.Instance.GetUIComponent<UITopMenu>().OptionBtnChange();

        _reaction.StartReaction(WaitingRoomReactionController.eActionType.OpenAlbum);
        SFXController.Instance.PlayBGM(SFXController.eSoundType.LB_BGMLoop2);
    }

    // 캐릭터
    void OnTriggerPigureShelf()
    {
        // When a PetGuard-tagged object exists, the tutorial value becomes 5 in GameDefine and
        // ObscuredPrefs and the guard is destroyed. OnTriggerOpenPet and OnBtnStartGame do the
        // same with 18 and 31.
        GameObject Guard = GameObject.FindGameObjectWithTag("PetGuard");

        if (Guard != null)
        {
            GameDefine.nTutorial = 5;
            ObscuredPrefs.SetInt("Tutorial", 5);
            DestroyObject(Guard);
        }
        
        UIManager.Instance.HideUI(UIManager.eUI.UI_WaitingRoom);   // 대기실 닫고
        UIManager.Instance.GetUIComponent<UITopMenu>().OptionBtnChange();
        _reaction.StartReaction(WaitingRoomReactionController.eActionType.OpenFigureShelf);
    }
    void OnTrggerCharSpeech(GameObject obj)
    {
        // Random.Range's int overload excludes the maximum, so nRandom runs from 0 to Count-1. For
        // example, 10 tips give 0 to 9. The tips must therefore be reachable by those indexes.
        int nCount = GameDefine.dicTipData.Count;
        int nRandom = Random.Range(0, nCount);
        string strText = GameDefine.bIsKorean ? GameDefine.dicTipData[nRandom].Tip_KR : GameDefine.dicTipData[nRandom].Tip_EN;
            

        SidoSpeechBox(strText);
    }

    void SidoSpeechBox(string strText)
    {
        // Rewinding the fade tween before showing the box makes every new tip fade from its start,
        // and enabling the TweenAlpha starts it.
        _Sido_Box.GetComponent<TweenAlpha>().ResetToBeginning();
        _Sido_Box.SetActive(true);
        _Sido_Box.GetComponent<UILabel>().text = strText;
        _Sido_Box.GetComponent<TweenAlpha>().enabled = true;
    }

    void OnTriggerEvent()
    {
        // Range(0,2) yields 0 or 1. A 1 always pays coins, while a 0 pays coins only when no ad is
        // available and otherwise opens the ad prompt.
        int Rand =  Random.Range(0,2);

        if( (Rand == 0 && !GameDefine.bVungleAD) || Rand == 1)
        {
            // Restarting _eventTime makes Update wait another 180 seconds before showing the event
            // again.
            _eventTime = Time.realtimeSinceStartup;
            _EventTrigger.SetActive(false);
            _EventObj.GetComponent<Animator>().enabled = false;
            _EventObj.transform.FindChild("whale_item").gameObject.SetActive(false);
            
            //코인 저장
            GameDefine._playerInfo.PlayerGameMoney += 300;
            // The new coin total is saved at once, so it persists even if the popup is dismissed.
            ObscuredPrefs.SetInt("GameCoin", GameDefine._playerInfo.PlayerGameMoney);
            
            //코인 보상 팝업
            string strNotice = GameDefine.GetLocalText(22);
            // The localized notice is a format string whose {0} receives the 300-coin amount.
            string strResult = string.Format(strNotice, 300);
            UIManager.Instance.GetNoticeBox().gameObject.SetActive(true);
            UIManager.Instance.GetNoticeBox().RewardPopup(1, 300, strResult);
        }
        else
        {
            UIManager.Instance.ADViewBox();
        }
    }

    /// <summary>
    /// Performs the same hide-and-restart-timer steps as OnTriggerEvent and onAdEndedEvent, for
    /// callers outside this class.
    /// </summary>
    public void EventHIde()
    {
        _eventTime = Time.realtimeSinceStartup;
        _EventTrigger.SetActive(false);
        _EventObj.GetComponent<Animator>().enabled = false;
        _EventObj.transform.FindChild("whale_item").gameObject.SetActive(false);
    }
    public void SpeechBoxHide(GameObject obj)
    {
        // Rewinds the tween so that the next SidoSpeechBox fades in from the beginning.
        obj.GetComponent<TweenAlpha>().ResetToBeginning();
        obj.SetActive(false);
    }
    void OnTrggerCharTouch()
    {
        // The idle clip name must be read before TouchIdle0 plays, because it is queued to resume
        // once the touch clip ends.
        string strIdleClip = _lobbyCharacter.animation.clip.name; // 기본 애니메이션

        _lobbyCharacter.animation.Play("TouchIdle0"); //터치 애니메이션 실행후
        _lobbyCharacter.animation.PlayQueued(strIdleClip); // 다시 기본 애니메이션으로 복귀
    }

    void OnTriggerOpenPet() // 펫 창
    {

        GameObject Guard = GameObject.FindGameObjectWithTag("PetGuard");
        if (Guard != null)
        {
            GameDefine.nTutorial = 18;
            ObscuredPrefs.SetInt("Tutorial", 18);
            DestroyObject(Guard);
        }
        UIManager.Instance.HideUI(UIManager.eUI.UI_WaitingRoom);   // 대기실 닫고
        
        UIManager.Instance.GetUIComponent<UITopMenu>().OptionBtnChange();
        _reaction.StartReaction(WaitingRoomReactionController.eActionType.OpenPet);
    }


    #region Button Event

    void OnBtnSelectedCharacter(UIPelnevanButton sender)
    {
        OnTriggerPigureShelf();
    }

    void OnBtnNonStopPlay()
    {
        SFXController.Instance.StopBGM();

        // Sets the stage number two past StageMexCount, outside the 0..StageMexCount-1 range that
        // the world map indexes, before the loading UI opens.
        GameDefine.nCurStageNumber = GameDefine.StageMexCount + 2;

        UIManager.Instance.HideUI(UIManager.eUI.UI_TopMenu);
        UIManager.Instance.HideUI(UIManager.eUI.UI_WaitingRoom);
        UIManager.Instance.ShowUI(UIManager.eUI.UI_GameLoading);
    }

    void OnBtnRanking()
    {
        GPGSManager.Instance.ShowLeaderboard();
    }

    void OnBtnupjuk()
    {
        GPGSManager.Instance.ShowAchievement();
    }

    void OnBtnStartGame(UIPelnevanButton sender)
    {
        GameObject Guard = GameObject.FindGameObjectWithTag("PetGuard");
        if (Guard != null)
        {
            GameDefine.nTutorial = 31;
            ObscuredPrefs.SetInt("Tutorial", 31);
            DestroyObject(Guard);
        }
        OnTriggerAlbumShelf();
    }

    #endregion Button Event

    /// <summary>
    /// Does nothing when no ad is available. The BGM stopped here is restarted in onAdEndedEvent.
    /// </summary>
    public void ADPlay()
    {
        if (GameDefine.bVungleAD)
        {
            SFXController.Instance.StopBGM();
            Vungle.playAd(false, string.Empty);
        }
    }

    public void SetNewCharMark()
    {
        _NewChar.SetActive(true);
    }

    public void HideNewCharMark()
    {
        _NewChar.SetActive(false);
    }

    /// <summary>
    /// Subscriptions follow the object's active state, and Show and Hide toggle that state. The
    /// handlers therefore fire only while the screen is active and are never added twice.
    /// </summary>
    void OnEnable()
    {
        // Listen to all impression-related events
        Vungle.onAdStartedEvent += onAdStartedEvent;
        Vungle.onAdEndedEvent += onAdEndedEvent;
        Vungle.onAdViewedEvent += onAdViewedEvent;

        // Listen to the only cache-related event
        Vungle.onCachedAdAvailableEvent += onCachedAdAvailableEvent;
    }

    void OnDisable()
    {
        // Stop listening to all impression-related events
        Vungle.onAdStartedEvent -= onAdStartedEvent;
        Vungle.onAdEndedEvent -= onAdEndedEvent;
        Vungle.onAdViewedEvent -= onAdViewedEvent;

        // Stop listening to the only cache-related event
        Vungle.onCachedAdAvailableEvent -= onCachedAdAvailableEvent;
    }

    // Event handler called when an ad unit becomes active and is onscreen
    void onAdStartedEvent()
    {
        Debug.Log("onAdStartedEvent");
    }


    // Event handler called when an impression is considered finished
    void onAdEndedEvent()
    {
        // Grants 3 cash, saves it under MyCash and shows the reward popup. It then restarts the
        // lobby BGM that ADPlay stopped and hides the event with a fresh 180-second timer.
        Debug.Log("onAdEndedEvent");

        //캐쉬 적립
        GameDefine._playerInfo.PlayerGameCash += 3;
        ObscuredPrefs.SetInt("MyCash", GameDefine._playerInfo.PlayerGameCash);
        UIManager.Instance.GetNoticeBox().gameObject.SetActive(true);
        UIManager.Instance.GetNoticeBox().RewardPopup(2, 3);
        
        SFXController.Instance.PlayBGM(SFXController.eSoundType.LB_BGMLoop);
        //이벤트 숨김
        _eventTime = Time.realtimeSinceStartup;
        _EventTrigger.SetActive(false);
        _EventObj.GetComponent<Animator>().enabled = false;
        _EventObj.transform.FindChild("whale_item").gameObject.SetActive(false);
    }

    // Event handler called when a user viewed a video. watched is the amount of seconds (double) that the user watched, length is the total length of the video (in seconds) 
    void onAdViewedEvent(double watched, double length)
    {

    }

    // Event handler called when a new cached ad becomes available; indicates a new video unlock is possible
    void onCachedAdAvailableEvent()
    {
        Debug.Log("onCachedAdAvailableEvent");
    }
}
