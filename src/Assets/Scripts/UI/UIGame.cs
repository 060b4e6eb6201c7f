/*
 * Runs the in-game HUD: health and boss bars, a fever gauge that starts a timed show-time phase,
 * score and gold labels, attack and long-note buttons, opening and ending story images, the pause
 * flow, and a progress marker driven by music time. SetMainGameManager must be called before Show,
 * because Initialize and Update read the GameManager. Shared static flags in GameDefine
 * (bShowTime, bBoss, bISNonStopMode, goShowTime, combo counts) decide which widget groups are
 * visible and when show time runs. The pause button opens UIGamePause, whose buttons call back
 * into OnDecisionPauseMenu, and the countdown's finish callback closes the loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIGame : UIBase
{
    /// <summary>
    /// Assigned through SetMainGameManager; Initialize divides by its last time and Update polls
    /// its state, so it must be set before the first Show.
    /// </summary>
    private GameManager _gameManager;
    /// <summary>
    /// Looked up by the "Player" tag on demand in the press handlers if it was never assigned.
    /// </summary>
    private PlayerController _playerController;

    // UI state : battle
    private float _fMaxHealth;
    private float _fBossMaxHealth;
    /// <summary>
    /// Fever points fill the gauge at 50, so ten increments of 5 trigger show time.
    /// </summary>
    private float _fMaxFeverCount = 50.0f;
    private float _fCurFeverCount = 0.0f;
    private float _fMaxLongATimer = 5.0f;
    private float _fCurLongATimer = 0.0f;
    public UILabel _goldLabel;
    public UILabel _scoreLabel;
    public UIGameHit _gameHit;

    public UISlider _hpSlider;
    public UISlider _feverTimeSlider; //코스튬 게이지

    public GameObject _AttackBtn;
    public GameObject _LongNoteBtn;

    public UICounter _counter;
    public UISprite _damage;
    public GameObject _foreBG;

    public UILabel skillLabel;

    public GameObject OpenStory;
    public GameObject EndingStory;
    /// <summary>
    /// HUD widgets hidden while a story image is on screen and restored when play starts or the
    /// ending is skipped.
    /// </summary>
    public GameObject[] hideAndShow;
    /// <summary>
    /// Reset hides bossHide only in boss stages, ShowTimeHide only in the "ShowTime" scene and
    /// NonStopHide only in non-stop mode.
    /// </summary>
    public GameObject[] bossHide;
    public GameObject[] ShowTimeHide;
    public GameObject[] NonStopHide;

    public UISlider _bossHpSlider;

    public GameObject _CharDistance;
    /// <summary>
    /// Set in Initialize to 265 / last time, so the marker travels from x = -130 to x = 135 over
    /// the song.
    /// </summary>
    private float _fCharDistSpeed;

    public bool bIsLongNote = false;
    /// <summary>
    /// Flipped by OnBtnPause and cleared by OnDecisionPauseMenu and FinishCount, so the next pause
    /// press reopens the menu.
    /// </summary>
    private bool _bGamePause;

    /// <summary>
    /// OpenAlphabet matches each object's name against one character taken from a pickup name.
    /// </summary>
    public GameObject[] _AlphabetObject;

    /// <summary>
    /// Added to this object on first Initialize and reused afterwards; plays while a long attack is
    /// held.
    /// </summary>
    private AudioSource _LongNoteSound;

    /// <summary>
    /// Guards the low-health flash so InvokeRepeating starts only once on entering danger and is
    /// cancelled only once on leaving it.
    /// </summary>
    public bool _bDanger;

    void Update()
    {
        if(_gameManager.GameState == eGameState.Play)
        {
            // Character crine process
            Vector3 pos = _CharDistance.transform.localPosition;
            // Example: with a last time of 120 s the speed is about 2.208, so at 60 s x = -130 +
            // 132.5 = 2.5.
            pos.x =  -130 + (_gameManager.GetCurBGMTime() * _fCharDistSpeed);
            _CharDistance.transform.localPosition = pos;

            if(GameDefine.bShowTime)
            {
            // Drains 0.15 per second, so a full gauge empties in about 6.7 s; IsShowTime also
            // zeroes it when show time ends after 7 s.
            _feverTimeSlider.value -= Time.deltaTime * 0.15f;
            }
        }
    }

    public override void Show()
    {
        NGUITools.SetActive(this.gameObject, true);
        // Initialize runs only on the first Show; later Shows only reset the per-round flags
        // below.
        if (false == _bInitialized)
        {
            Initialize();
        }
        bIsLongNote = false;
        _bDanger = false;

        GameDefine.goShowTime = false;

        // Stops any low-health flash left running from a previous round.
        CancelInvoke("RepeatDamage");  
    }
    
    public override void Hide()
    {
        // Empties the fever gauge so the next Show starts from zero.
        ResetFeverCount();
        NGUITools.SetActive(this.gameObject, false);
    }

    public void ChangeAttackBtn() // 버튼이 a 일때 호출
    {
        bIsLongNote = false;

        TweenPosition _longNoteTween;
        _longNoteTween = _LongNoteBtn.GetComponent<TweenPosition>();
        _longNoteTween.enabled = false;
        // Releases any held long attack and stops its sound so a hold doesn't carry over; this
        // call needs _playerController already assigned because it does no tag lookup.
        OnReleaseLongAttack();
        _AttackBtn.SetActive(true);
        _LongNoteBtn.SetActive(false);
    }

    public void ChangeLongNoteBtn() // 버튼이 j 일때 호출
    {
        bIsLongNote = true;

        TweenPosition _longNoteTween;
        _longNoteTween = _LongNoteBtn.GetComponent<TweenPosition>();
        // Rewinds the tween so the long-note button animates from its start on every switch.
        _longNoteTween.ResetToBeginning();
        _longNoteTween.enabled = true;

        _LongNoteBtn.SetActive(true);
        _AttackBtn.SetActive(false);
    }

    public override void Initialize()
    {
        ResetLongATimer();
        ResetFeverCount();
        // When the countdown ends it calls FinishCount, which resumes play through GamePause.
        _counter._onFinish = FinishCount;

        _bInitialized = true;
        _fCharDistSpeed = 265f / _gameManager.GetLastTime();

        Debug.Log("uigame initialize");

        // The literal string "null" means no story; an opening image is looked up only outside
        // non-stop mode and the "ShowTime" scene.
        string szPath = "null";
        if (GameDefine.bISNonStopMode == false && Application.loadedLevelName.Equals("ShowTime") == false)
        {
            szPath = GameDefine.dicStageInfoData[GameDefine.nCurStageNumber].Story_Open;
        }
        OpenStory.SetActive(false);
        EndingStory.SetActive(false);
        _LongNoteBtn.SetActive(false);
        _AttackBtn.SetActive(true);

        if(_LongNoteSound == null)
        {
            _LongNoteSound = gameObject.AddComponent<AudioSource>();
            _LongNoteSound.clip = Resources.Load("Sound/Effect/SCRATCH_IT") as AudioClip;
        }
        // Silences the scratch sound in case it was still playing from a previous round.
        _LongNoteSound.Stop();

        // With a story, the HUD stays hidden behind the opening image until GameStart; without
        // one, the HUD is shown and a 3-count starts at once.
        if(szPath != "null")
        {
            for(int i=0; i<hideAndShow.Length; i++)
            {
                hideAndShow[i].SetActive(false);
            }    
            Sprite OpenSprite = Resources.Load<Sprite>("UISprite/"+szPath);
            OpenStory.GetComponent<UI2DSprite>().sprite2D = OpenSprite;
            OpenStory.SetActive(true);
        }
        else
        {
            for(int i=0; i<hideAndShow.Length; i++)
            {
                hideAndShow[i].SetActive(true);
            }
            UIManager.Instance.GetUIComponent<UIGame>()._counter.SetCount(3);  
        }

        // Letters start hidden; OpenAlphabet reveals them one by one.
        for(int i=0; i<_AlphabetObject.Length; i++)
        {
            _AlphabetObject[i].SetActive(false);
        }

        if(GameDefine.bISNonStopMode)
        {
            _ShowTimeTitle.SetActive(true);
        }
        else
        {
            _ShowTimeTitle.SetActive(false);
        }

        GameDefine.bStopScroll = true;
        _damage.alpha = 0f;
    }

    public void DialogueShow()
    {
        // Ending path: a "null" entry skips the image and simply restores the HUD.
        string szPath = GameDefine.dicStageInfoData[GameDefine.nCurStageNumber].Story_End;
        if(szPath != "null")
        {
            Sprite EndSprite = Resources.Load<Sprite>("UISprite/"+szPath);
            EndingStory.GetComponent<UI2DSprite>().sprite2D = EndSprite;
            // Started by name, so StopAllCoroutines on Exit also cancels it.
            StartCoroutine("ShowEndStory");
        }
        else
        {
            for(int i=0; i<hideAndShow.Length; i++)
            {
                hideAndShow[i].SetActive(true);
            }
        }
        _damage.alpha = 0f;
    }

    /// <summary>
    /// Starts the scale tween, waits 2 seconds, then hides the HUD and activates the ending image.
    /// </summary>
    IEnumerator ShowEndStory()
    {
        TweenScale _endingTween = EndingStory.GetComponent<TweenScale>();
        _endingTween.ResetToBeginning();
        _endingTween.enabled = true;
        
        yield return new WaitForSeconds(2f);

        for(int i=0; i<hideAndShow.Length; i++)
        {
            hideAndShow[i].SetActive(false);
        }
        EndingStory.SetActive(true);
        
    }

    /// <summary>
    /// Dismisses the ending image and moves the game to the End state.
    /// </summary>
    public void EndStory()
    {
        TweenScale _endingTween = EndingStory.GetComponent<TweenScale>();
        _endingTween.enabled = false;
 
        EndingStory.SetActive(false);
        _gameManager.GameState = eGameState.End;
    }

    public void SetBallon(string text)
    {
        
    }

    void OnBtnJump(UIPelnevanButton sender)
    {
        if (null == _playerController )
        {
            _playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        }
        _playerController.OnJumping();
    }

    public void OnBtnAttack(){
        
        if (null == _playerController )
        {
            _playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        }
        _playerController.OnBtnControllerAttack();
        
    }

    /// <summary>
    /// Ignored unless the game is in Play; the scratch sound starts together with the player's long
    /// attack.
    /// </summary>
    public void OnPressLongAttack(){
        
        if(_gameManager.GameState == eGameState.Play)
        {
            if (null == _playerController )
            {
                _playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
            }
            
            _playerController.OnPressConLongAttack();
            _LongNoteSound.Play();
        }
        
    }

    public void OnReleaseLongAttack(){
        _playerController.OnReleaseConLongAttack();
        if(_LongNoteSound.isPlaying)
        {
            _LongNoteSound.Stop();
        }
        
    }

    /// <summary>
    /// First press opens the pause UI and calls GamePause; a second press hides it and starts a
    /// 3-count, whose FinishCount calls GamePause again.
    /// </summary>
    void OnBtnPause(UIPelnevanButton sender)
    {
        if ( false == _bGamePause)
        {
            UIManager.Instance.ShowUI(UIManager.eUI.UI_GamePause);
            _gameManager.GamePause();
            _bGamePause = true;
            
        }
        else
        {
            UIManager.Instance.HideUI(UIManager.eUI.UI_GamePause);
           _counter.SetCount(3); 
           _bGamePause = false;
            
        }
    }

    public void OnDecisionPauseMenu(UIGamePause.eMenuType type)
    {
        _bGamePause = false;

        switch ( type)
        {
           case UIGamePause.eMenuType.Exit:                
                // Coroutines and the low-health flash are stopped before the scene load so none
                // run after leaving.
                StopAllCoroutines();
                CancelInvoke("RepeatDamage");
                Application.LoadLevel("WaitingRoom");
                _gameManager.GamePause();
                break;
            case UIGamePause.eMenuType.Continue:
                // Continue resumes through the same countdown and FinishCount path as the pause
                // button.
                _counter.SetCount(3);
                break;
        }
    }

    public void FinishCount()
    {
        _gameManager.GamePause();
        _bGamePause = false;
    }

    public void ShowSkillEffect(string strText)
    {
        _SkillEffect.GetComponent<UILabel>().text = strText;
        _SkillEffect.SetActive(true);
    }

    public void HideSkillEffect()
    {
        _SkillEffect.SetActive(false); 
        _SkillEffect.GetComponent<TweenPosition>().enabled = true;
    }

    public void ShowSkillCount(string strText)
    {
        _SkillCount.GetComponent<UILabel>().text = strText;
        _SkillCount.SetActive(true);
    }

    public void HideSkillCount()
    {
        _SkillCount.SetActive(false); 
        _SkillCount.GetComponent<TweenAlpha>().enabled = true;
    }

    public void DrawGainScore(int nScore)
    {
        if( null != _scoreLabel )
        {
            _scoreLabel.text = GameDefine.GetStringByCurrency(nScore);
        }
    }
    public void DrawGainGold(int nGold)
    {
        
        if( null != _goldLabel )
        {
            _goldLabel.text = GameDefine.GetStringByCurrency(nGold);
        }
    }

    public void SetMaxHealth( float fMaxHealth)
    {
        // Scales the bar 0.0075 per health point, e.g. 200 health gives a width scale of 1.5; the
        // trailing fill is reset to full.
        float fSizeValue = fMaxHealth * 0.0075f;

        _hpSlider.transform.localScale = new Vector3(fSizeValue,1f,1f);

        _fMaxHealth = fMaxHealth;
        _foreBG.GetComponent<UISprite>().fillAmount = 1f;

        _bDanger = false;
    }

    public void SetBossMaxHealth(float fMaxHealth)
    {
        _fBossMaxHealth = fMaxHealth;
    }

    void RepeatDamage()
    {
        // Each pulse fades in over 0.1 s; InvokeRepeating fires it every 0.4 s while in danger.
        SetDamage(0.1f);
    }

    public void SetDamage(float ftime)
    {
        StartCoroutine("SetDamageRemain", ftime);
    }

    /// <summary>
    /// Fades alpha from its current value to 1 over ftime seconds, then fades down for half of
    /// ftime; since t stops at 0.5 the Lerp only gets halfway to 0, so alpha is snapped to 0 at the
    /// end. With ftime 0.1 this is 0.1 s up and 0.05 s down.
    /// </summary>
    IEnumerator SetDamageRemain(float ftime)
    {
        float startValue = _damage.alpha;
        float t = 0f; 
        float lerpValue = 0f;
        while (t < 1f)
        {
            lerpValue = Mathf.Lerp(startValue, 1f, t);
            _damage.alpha = lerpValue;
            yield return null;
            t += Time.deltaTime / ftime;
        }

        startValue = _damage.alpha;

        t = 0f;

        while (t < 0.5f)
        {
            lerpValue = Mathf.Lerp(startValue, 0f, t);
            _damage.alpha = lerpValue;
            yield return null;
            t += Time.deltaTime / ftime;
        }

        _damage.alpha = 0f;
    }

    public void SetHp( float fCurHp)
    {
        // The ratio drives the bar at once, while the foreground sprite follows to the same fill
        // over 0.8 s.
        _hpSlider.value = fCurHp / _fMaxHealth;

        TweenSpriteFillAmount.Begin(_foreBG, 0.8f,_hpSlider.value);

        // Danger starts at a ratio of 0.1 or less, e.g. 20 of 200 health; rising above 0.1 cancels
        // the flash.
        if(_bDanger == false && _hpSlider.value <= 0.1f)
        {
            _bDanger = true;
            InvokeRepeating("RepeatDamage", 0f, 0.4f);
        }
        else if(_bDanger == true && _hpSlider.value > 0.1f)
        {
            _bDanger = false;
            CancelInvoke("RepeatDamage");  
        }
    }


    public void SetFeverCount( float fCurCount)
    {
        // Points gained during show time are dropped, so the gauge only drains then.
        if(GameDefine.bShowTime)
        {
            return;
        }

        _fCurFeverCount += fCurCount;
        _feverTimeSlider.value = _fCurFeverCount / _fMaxFeverCount;

        // A full gauge starts show time: combo display handling for 4 s and show time ending after
        // 7 s.
        if(_feverTimeSlider.value >= 1f)
        {
            GameDefine.bShowTime = true;
            _gameManager.SetShowTime();
            StartCoroutine("ComboHide", 4f);
            StartCoroutine("IsShowTime", 7f);
        }
    }

    public void SetLongACount( float fCurTime)
    {
        _fCurLongATimer = fCurTime;
    }


    public void ResetFeverCount()
    {
        _fCurFeverCount = 0f;
        _feverTimeSlider.value = 0f;
    }

    public void ResetLongATimer()
    {
        _fCurLongATimer = 0f;
    }

    IEnumerator ComboHide(float fTime)
    {
        // SetComboHide is called at the start and again after fTime.
        _gameHit.SetComboHide();
        yield return new WaitForSeconds(fTime);
        _gameHit.SetComboHide();
    }

    IEnumerator IsShowTime(float fTime)
    {
        // Random.Range with ints excludes the upper bound, so ran is 0 or 1 and each sound has
        // equal odds.
        int ran = Random.Range(0,2);
        if(ran == 0)
        {
            SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.FV_Fever);
        }
        else if(ran == 1)
        {
            SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.SWAG);
        }
        yield return new WaitForSeconds(fTime);
        // Ends show time, tells the manager and empties the gauge so points can build up again.
        GameDefine.bShowTime = false;
        _gameManager.SetShowTime();
        ResetFeverCount();
    }

    public void SetBossHp( float fCurBossHp)
    {
        // Uses the value from SetBossMaxHealth as the divisor, so that must be set first.
        _bossHpSlider.value = fCurBossHp / _fBossMaxHealth;
    }

    public void SetMainGameManager( GameManager game)
    {
        _gameManager = game;
    }

    public void SetPlayerController( PlayerController player)
    {
        _playerController = player;
    }

    public GameObject _ShowTimeTitle;
    public GameObject _SkillEffect;
    public GameObject _SkillCount;
    /// <summary>
    /// Clears combo counts, labels and hit display, puts the marker back at x = -130, then picks
    /// one layout; boss stages are checked first and win over the scene and mode checks.
    /// </summary>
    public void Reset()
    {
        GameDefine.nComboCount = 0;
        GameDefine.nMaxComboCount = 0;
        GameDefine.bShowTime = false;
        DrawGainGold(0);
        DrawGainScore(0);
        _gameHit.ResetHit();
        _gameHit._bisHide = false;

        Vector3 pos = _CharDistance.transform.localPosition;
        pos.x = -130f;
        _CharDistance.transform.localPosition = pos;

        if(GameDefine.bBoss)
        {   for(int i=0; i<ShowTimeHide.Length; i++)
            {
                ShowTimeHide[i].SetActive(true);
            }
            for(int i=0; i<NonStopHide.Length; i++)
            {
                NonStopHide[i].SetActive(true);
            }
            _ShowTimeTitle.SetActive(false);
            for(int i=0; i<bossHide.Length; i++)
            {
                bossHide[i].SetActive(false);
            }
            _bossHpSlider.gameObject.SetActive(true);
        }
        else if(Application.loadedLevelName.Equals("ShowTime"))
        {
            for(int i=0; i<bossHide.Length; i++)
            {
                bossHide[i].SetActive(true);
            }
            for(int i=0; i<NonStopHide.Length; i++)
            {
                NonStopHide[i].SetActive(true);
            }
            _ShowTimeTitle.SetActive(false);
            for(int i=0; i<ShowTimeHide.Length; i++)
            {
                ShowTimeHide[i].SetActive(false);
            }
            _bossHpSlider.gameObject.SetActive(false);
        }
        else if(GameDefine.bISNonStopMode)
        {
            for(int i=0; i<bossHide.Length; i++)
            {
                bossHide[i].SetActive(true);
            }
            for(int i=0; i<ShowTimeHide.Length; i++)
            {
                ShowTimeHide[i].SetActive(true);
            }
            _bossHpSlider.gameObject.SetActive(false);
            for(int i=0; i<NonStopHide.Length; i++)
            {
                NonStopHide[i].SetActive(false);
            }
            _ShowTimeTitle.SetActive(true);
        }
        else
        {
            for(int i=0; i<bossHide.Length; i++)
            {
                bossHide[i].SetActive(true);
            }
            for(int i=0; i<NonStopHide.Length; i++)
            {
                NonStopHide[i].SetActive(true);
            }
            _ShowTimeTitle.SetActive(false);
            for(int i=0; i<ShowTimeHide.Length; i++)
            {
                ShowTimeHide[i].SetActive(true);
            }
            _bossHpSlider.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Dismisses the opening image, restores the HUD, resets the round and starts the 3-count.
    /// </summary>
    public void GameStart()
    {
        OpenStory.SetActive(false); 
        for(int i=0; i<hideAndShow.Length; i++)
        {
            hideAndShow[i].SetActive(true);
        } 
        Reset();
        _counter.SetCount(3);
    }

    public void OpenAlphabet(string strName)
    {
        // Takes the tenth character (index 9), so strName needs at least 10 characters; an object
        // named with that character is activated.
        string resultValue = strName.Substring(9, 1);
        int count = 0;

        for(int i=0; i<_AlphabetObject.Length; i++)
        {
            if(_AlphabetObject[i].name.Equals(resultValue))
            {
                _AlphabetObject[i].SetActive(true);
            }
            
            // activeInHierarchy also depends on parents, so a letter under an inactive parent
            // isn't counted; once every letter counts, goShowTime is set.
            if(_AlphabetObject[i].activeInHierarchy)
            {
                count++;
            }      
        }

        if(count == _AlphabetObject.Length)
        {
            GameDefine.goShowTime = true;
        }
    }
}

/// <summary>
/// One mission row on the pause screen: label, clear mark and the object that holds them.
/// </summary>
[System.Serializable]
public class GamePauseMission
{
    public GameObject _missionGo;
    public UILabel    _missionLabel;
    public UISprite   _successSprite;
    private bool _bMissionClear = false;

    public void SetActive( bool bActive)
    {

        NGUITools.SetActive( _missionGo, bActive );
    }

    public void SetMission( string szMission, bool bClear)
    {
        SetActive( true );
        if ( null != _missionLabel)
        {
             _missionLabel.text = szMission;
        }

        SetMissionClear( bClear );
       
        // Shifts the row left by half of the label and sprite widths combined, e.g. 200 + 40 gives
        // x = -120, centering it on x = 0.
        float width = (_missionLabel.width + _successSprite.width) * 0.5f;

        _missionGo.transform.localPosition = new Vector3( -width, _missionGo.transform.localPosition.y, _missionGo.transform.localPosition.z );
    }

    public void SetMissionClear( bool bClear)
    {
        _bMissionClear = bClear;

        if ( null != _successSprite)
        {
            _successSprite.enabled = bClear;
            
        }
    }

    /// <summary>
    /// Shows the row with empty text and the clear mark hidden.
    /// </summary>
    public void Reset()
    {
        SetMission(string.Empty, false);
    }
}

/// <summary>
/// Pause menu: caches the UIGame on first Initialize and forwards the chosen option to it.
/// </summary>
public class UIGamePause :UIBase
{
    public enum eMenuType
    {
        Exit = 0,
        Continue,
    }
    private UIGame _gameUI;

    public GamePauseMission[] _missions;

    public override void Show()
    {
        NGUITools.SetActive(this.gameObject, true);
        if (false == _bInitialized)
        {
            Initialize();
        }
    }

    public override void Hide()
    {
        NGUITools.SetActive(this.gameObject, false);
    }

    public override void Initialize()
    {
        if (null == _gameUI )
        {
            _gameUI = UIManager.Instance.GetUIComponent<UIGame>();
        }
        _bInitialized = true;
    }

    void OnBtnExit( UIPelnevanButton sender){
        // Hides the pause UI before forwarding, so OnDecisionPauseMenu runs with the menu already
        // closed.
        UIManager.Instance.HideUI( UIManager.eUI.UI_GamePause);
        _gameUI.OnDecisionPauseMenu( eMenuType.Exit);
    }

    void OnBtnContinue( UIPelnevanButton sender){
        UIManager.Instance.HideUI( UIManager.eUI.UI_GamePause);
        _gameUI.OnDecisionPauseMenu(UIGamePause.eMenuType.Continue);
    }
}
