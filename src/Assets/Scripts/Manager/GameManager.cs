/*
 * Runs one stage of the rhythm game from the camera object. Start clears the shared GameDefine
 * counters and binds either NonStopMain or MainManager according to GameDefine.bISNonStopMode. It
 * also spawns the player and the equipped pet and loads the three stage missions. The stage waits
 * in Wait until the UI countdown calls GameStart; from then on Update polls player death, boss
 * death and the active manager's finish check to move Play to Dialogue or End, and End shows a
 * result screen before parking the state in Wait. Hits arrive through AddDefeatNum, which grades
 * the absolute timing offset, applies figure and pet passives and adds to result, while pet skills
 * run on Invoke timers that Update cancels when the stage stops.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Upper bounds for the absolute hit offset in AddDefeatNum. They are tested from PERFECT
    /// outward, so an offset gets the narrowest window it falls under. evalRange widens all four
    /// windows; passiveEvalRange widens only PERFECT.
    /// </summary>
    public const float ATTACK_TIME_PERFECT = 0.1f; //퍼팩트 타이밍
    public const float ATTACK_TIME_EXCELLENT = 0.14f; //익설런트 타이밍
    public const float ATTACK_TIME_GREAT = 0.2f; //그레이트 타이밍
    public const float ATTACK_TIME_GOOD = 0.33f; //굿 타이밍
    /// <summary>
    /// Base points per grade, looked up through the point arrays in AddDefeatNum and
    /// AddSkillDefeatNum. eval_rate_good also serves as the 0–100 range of the critical roll.
    /// </summary>
    private const float eval_rate_good = 100;  //score
    private const float eval_rate_great = 200;
    private const float eval_rate_excellent = 300;
    private const float eval_rate_perfect = 400;
    public static string[] evaluationStr = { "cool", "good", "great", "perfect", "miss"}; //평가별 텍스트

    public PlayerController playerController;
    /// <summary>
    /// Grade of the latest hit. AddDefeatNum resets it to NONE before grading, and
    /// AddSkillDefeatNum forces it to PERFECT.
    /// </summary>
    public EVALUATION evaluation = EVALUATION.NONE;

    private AudioSource _BeatSound;
    public int eval_rate = 1;  //평가 적용 뱨율
	/// <summary>
	/// Multiplier on every score addition in AddDefeatNum and AddSkillDefeatNum, including the box
	/// score in objDestroyScore.
	/// </summary>
	public float eval_plus_point = 1.0f;
	public float evalRange = 0.0f;
    /// <summary>
    /// Extra PERFECT window from figure passive 8 and pet passive 8, added up in SpawnPlayer.
    /// Nothing here resets it, so it relies on SpawnPlayer running once per Start.
    /// </summary>
    public float passiveEvalRange = 0.0f;
    private UIGame _gameUI;

    public GameObject FeverTimeObject;
	public GameObject DirectLight;
    private BGMManager _bgmmanager;
    //하드코딩
    private MainManager _mainManager;
    ///Infinty Mode
    private NonStopMain _NonStopMain;
	private GameObject currentPlayer;
	private Camera cam;
	private bool shake;
	/// <summary>
	/// Camera rest position captured in Start; ShakeCamera and GamePause snap the camera back to
	/// it.
	/// </summary>
	private Vector3 tempPos;

    private float _attack_Time;

    private eGameState _eStageState;

    /// <summary>
    /// Light intensity saved by SetShowTime before dimming. While show time is off, Update eases
    /// the light back toward this value; zero means nothing was saved.
    /// </summary>
    private float _LightIntensity;
    /// <summary>
    /// Hit total needed for all-combo and all-perfect. It stays 0 in NonStop mode and in the
    /// ShowTime scene, so both checks then compare against zero.
    /// </summary>
    private int _StageAllComboCount;

    public BGMManager GetBGMManager()
    {
        return _bgmmanager;
    }
   public float GetCurBGMTime()
    {
        // Valid only after Start, which assigns _bgmmanager.
        return _bgmmanager.GetCurMusicTime();
    }

    //하드코딩
   public MainManager GetMainManager()
    {
        return _mainManager;
    }
   public NonStopMain GetNonStopManager()
   {
       return _NonStopMain;
   }
   /// <summary>
   /// Copied in Start from whichever manager is active. From 3 upward it adds a flat per-hit score
   /// bonus in AddDefeatNum.
   /// </summary>
   int nNoteLevel;
   /// <summary>
   /// Object name the pet's drop skill passes to CreatObject or SetChangeEnemy. It stays empty when
   /// the pet has no drop skill.
   /// </summary>
   string _PetDrowObject;
    public int GetNoteLevel()
    {
        return nNoteLevel;
    }

    public FigureInfo figureInfo;
    GameObject _PetSkillChangeEffect;
    public eGameState GameState
    {
        get { return _eStageState; }
        // Update polls this every frame, so setting it to End or Dialogue from outside triggers
        // those sequences on the next frame.
        set { _eStageState = value; }
    }

	// Use this for initialization
	void Start ()
    {
        cam = GetComponent<Camera>();
        shake = false;
        // Saved before any shake can move the camera.
        tempPos = cam.transform.position;
        
        // These statics outlive the scene, so they are cleared here to keep values from a previous
        // stage out of this one.
        GameDefine.nGetGameCoin = 0;
        GameDefine.nMaxComboCount = 0;
        GameDefine.nComboCount = 0;
        GameDefine.bPlayerDie = false;
        GameDefine.bBossDie = false;
        _PetDrowObject = string.Empty;

        _bgmmanager = GetComponent<BGMManager>();

        // Only one of _NonStopMain and _mainManager is assigned. Every later branch on
        // bISNonStopMode picks the one set here, and the other stays null.
        if (GameDefine.bISNonStopMode== true)
        {
            _NonStopMain = GetComponent<NonStopMain>();
            nNoteLevel = _NonStopMain.GetNoteLevel();
        }
        else
        {
            _mainManager = GetComponent<MainManager>();
            nNoteLevel = _mainManager.GetNoteLevel();
        }
    

        _gameUI = UIManager.Instance.GetUIComponent<UIGame>();
        _gameUI.SetMainGameManager(this);
        UIManager.Instance.ShowUI(UIManager.eUI.UI_Game);
        // The stage stays in Wait until the countdown finishes; GameStart then sets Play and
        // unsubscribes itself.
        _gameUI._counter._onFinish += GameStart;

        _gameUI.Reset();
        SpawnPlayer();

        result.enemy_defeat_num = 0;
        // Sized by EVALUATION.NUM so every grade's integer value is a valid index.
        result.eval_count = new int[(int)EVALUATION.NUM];
        result.rank = 0;
        result.score = 0;
        result.score_max = 0;

        // Added at runtime; BeatSoundPlay plays it only during Play.
        _BeatSound = gameObject.AddComponent<AudioSource>();
        _BeatSound.volume = 0.3f;
        _BeatSound.clip = Resources.Load("Sound/Effect/Hit_4") as AudioClip;

        for (int i = 0; i < result.eval_count.Length; i++)
        {
            result.eval_count[i] = 0;
        }

        // The all-combo target comes from stage data only for story stages outside the ShowTime
        // scene, using the column for the current difficulty.
        if (GameDefine.bISNonStopMode == false && Application.loadedLevelName.Equals("ShowTime") == false)
        {
            if (GameDefine.nCurStageLevel == GameDefine.eStageLevel.NOMAL)
            {
                _StageAllComboCount = GameDefine.dicStageInfoData[GameDefine.nCurStageNumber].AllCombo_NM;
            }
            else if (GameDefine.nCurStageLevel == GameDefine.eStageLevel.HARD)
            {
                _StageAllComboCount = GameDefine.dicStageInfoData[GameDefine.nCurStageNumber].AllCombo_HD;
            }
            else if (GameDefine.nCurStageLevel == GameDefine.eStageLevel.EXTREEME)
            {
                _StageAllComboCount = GameDefine.dicStageInfoData[GameDefine.nCurStageNumber].AllCombo_EX;
            }
        }

        // Wait is not handled by Update, so nothing happens until GameStart switches to Play.
        _eStageState = eGameState.Wait;
    }
	
    /// <summary>
    /// Builds the player and optional pet from the selected figure and saved prefs, sets stats,
    /// passives and pet timers, fills the three mission slots, and leaves both objects hidden until
    /// Update reveals them.
    /// </summary>
    private void SpawnPlayer()
    {
        figureInfo = GameDefine.dicCharacterInfo[(int)GameDefine._playerInfo.PlayerSelectFigure];


        PlayerFigure fPlyData = GameDefine._playerInfo.GetFigureInfo(figureInfo.nID);
        // The owned level overrides the table level. Every passive lookup below indexes
        // fLevelValue with byLevel - 1, so levels are 1-based: level 1 reads element 0.
        figureInfo.byLevel = (byte)fPlyData._nFigureLevel;
        currentPlayer = Instantiate(Resources.Load("Prefabs/RealChar/" + figureInfo.szCharPrefabName)) as GameObject;
        // Removes the "(Clone)" suffix Unity appends, so the object name equals the prefab name.
        currentPlayer.name = currentPlayer.name.Replace("(Clone)", string.Empty);

        playerController = currentPlayer.GetComponent<PlayerController>();

        //critical 설정
        if (GameDefine.bISNonStopMode)
        {
            // NonStop mode uses the player's own critical and defense grades; story stages use the
            // figure's.
            playerController.critical = GameDefine.dicCriticalInfo[(byte)GameDefine._playerInfo.PlayerCritical].fcritical;
        }
        else
        {
            playerController.critical = GameDefine.dicCriticalInfo[figureInfo.byCritical].fcritical;
        }

        //defence 설정
        if (GameDefine.bISNonStopMode)
        {
            playerController.defence = GameDefine.dicDefenseInfo[(byte)GameDefine._playerInfo.PlayerDefense].fdefense;
        }
        else
        {
            playerController.defence = GameDefine.dicDefenseInfo[figureInfo.byDefensive].fdefense;
        }
        
        // Used by AddSkillDefeatNum as a percent bonus: 1 adds 1% of the base points.
        playerController.jumsuPercent = 1;
        ///_jumpHeigth를 점프 힘으로 변경함...
        playerController.jumpHeight = 6.5f;

        //스킬
        GameDefine.bySkillCount = 0;
        GameDefine.bSkillUseComplete = true;

        //스킬 판정 시간 증가
        if (figureInfo.byPassiveA == 8)
        {
            // Figure passive 8 widens only the PERFECT window, by the value for the figure's
            // level.
            passiveEvalRange += (GameDefine.dicPassiveInfo[figureInfo.byPassiveA].fLevelValue[figureInfo.byLevel - 1]);
        }

        //소지하고 있던 펫 장착
        if (ObscuredPrefs.HasKey("SelectedPetID"))
        {
            // The saved pet id is cast straight to Pet and selects the prefab by enum name.
            playerController.petEnum = (Pet)ObscuredPrefs.GetInt("SelectedPetID");

            playerController.petObj = Instantiate(Resources.Load("Prefabs/Pet/" + playerController.petEnum.ToString())) as GameObject;

            string _myPetstring = ObscuredPrefs.GetString("MyPets");
            // "MyPets" holds one digit per pet at the pet's enum position, read as a 1-based
            // level. For example, "0310" with pet 1 gives level 3, which reads fLevelValue[2]
            // below.
            int _myPetLevel = int.Parse(_myPetstring.Substring((int)playerController.petEnum, 1));

            PetInfo petInfo = GameDefine.dicPetInfo[(int)playerController.petEnum];
            //찍찍이
            if(petInfo.Passive ==9)
            {
                // Passive 9 uses its level value as both the first delay and the repeat interval.
                // The timer is only started in NonStop mode, since CAlphabetSpawn needs
                // _NonStopMain.
                float fCreateAlphabetTime = GameDefine.dicPassiveInfo[(byte)petInfo.Passive].fLevelValue[_myPetLevel - 1];

                //Infinity Mode Only
                if(GameDefine.bISNonStopMode ==true)
                {
                    InvokeRepeating("AlphabetCreate", fCreateAlphabetTime, fCreateAlphabetTime);
                }
            }
            //판정 판대 펫
            else if(petInfo.Passive ==8)
            {
                // Pet passive 8 stacks with figure passive 8 in passiveEvalRange.
                passiveEvalRange += (GameDefine.dicPassiveInfo[(byte)petInfo.Passive].fLevelValue[_myPetLevel - 1]);
            }
            //레벨업 펫
            if (petInfo.Passive == 0 && petInfo.Drow != 0)
            {
                // A drop pet (passive 0, nonzero Drow) takes its interval from dicDrowInfo, and
                // its object name through nObjectID into dicDrowObject.
                float fCreateTime = GameDefine.dicDrowInfo[petInfo.Drow].fLevelValue[_myPetLevel - 1];
                int nObjectID = GameDefine.dicDrowInfo[petInfo.Drow].nObjectID;
                _PetDrowObject = GameDefine.dicDrowObject[nObjectID];

				// Drop kinds 9, 10 and 16 transform existing enemies through ChangePetSkillObject;
				// every other kind spawns a new object through CreatPetSkillObject. Both repeat at
				// fCreateTime.
				if(petInfo.Drow == 9 || petInfo.Drow == 10 || petInfo.Drow == 16)
					InvokeRepeating("ChangePetSkillObject", fCreateTime, fCreateTime);
				else InvokeRepeating("CreatPetSkillObject", fCreateTime, fCreateTime);
            }
        }

        //MissionInfo정보 얻어 오기.
        int nMissionID = 0;
        // Each difficulty owns three mission columns: NOMAL uses 1–3, HARD 4–6, EXTREEME 7–9. They
        // fill slots 0–2 in order.
        if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.NOMAL)
        {
            nMissionID = GameDefine.dicStageInfo[GameDefine.nCurStageNumber].nMission1;
            GameDefine.SetMission(nMissionID,0, out GameDefine.currStageMission[0]);
            nMissionID = GameDefine.dicStageInfo[GameDefine.nCurStageNumber].nMission2;
            GameDefine.SetMission(nMissionID,1, out GameDefine.currStageMission[1]);
            nMissionID = GameDefine.dicStageInfo[GameDefine.nCurStageNumber].nMission3;
            GameDefine.SetMission(nMissionID,2, out GameDefine.currStageMission[2]);
        }
        else if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.HARD)
        {
            nMissionID = GameDefine.dicStageInfo[GameDefine.nCurStageNumber].nMission4;
            GameDefine.SetMission(nMissionID,0, out GameDefine.currStageMission[0]);
            nMissionID = GameDefine.dicStageInfo[GameDefine.nCurStageNumber].nMission5;
            GameDefine.SetMission(nMissionID,1, out GameDefine.currStageMission[1]);
            nMissionID = GameDefine.dicStageInfo[GameDefine.nCurStageNumber].nMission6;
            GameDefine.SetMission(nMissionID,2, out GameDefine.currStageMission[2]);
        }
        else if (GameDefine.nCurStageLevel == GameDefine.eStageLevel.EXTREEME)
        {
            nMissionID = GameDefine.dicStageInfo[GameDefine.nCurStageNumber].nMission7;
            GameDefine.SetMission(nMissionID,0, out GameDefine.currStageMission[0]);
            nMissionID = GameDefine.dicStageInfo[GameDefine.nCurStageNumber].nMission8;
            GameDefine.SetMission(nMissionID,1, out GameDefine.currStageMission[1]);
            nMissionID = GameDefine.dicStageInfo[GameDefine.nCurStageNumber].nMission9;
            GameDefine.SetMission(nMissionID,2, out GameDefine.currStageMission[2]);
        }

        // Both stay hidden until Update sees GameDefine.bStopScroll false.
        playerController.petObj.SetActive(false);
        playerController.gameObject.SetActive(false);

        if (Application.loadedLevelName.Equals("ShowTime") == true)
        {
            playerController.SetIsShowTimeScene(true);
        }
        else
        {
            playerController.SetIsShowTimeScene(false);
        }
    }
    /// <summary>
    /// Sends the pet along a four-point bounce path ending at its current position over 4 seconds,
    /// starts its Skill animation and effect, and spawns the alphabet 0.55 seconds later.
    /// </summary>
    private void AlphabetCreate()
    {
        Vector3 target = playerController.petObj.transform.position;

        Hashtable petHt = new Hashtable();

        Vector3[] path = new Vector3[4];
        path[0] = new Vector3(-2f, 0.546f, 0);
        path[1] = new Vector3(-0.8f, 1.200f, 0);
        path[2] = new Vector3(0.10f, 0.10f, 0.0f);
        path[3] = target;

        petHt.Add("path", path);
        petHt.Add("time", 4.0f);
        petHt.Add("easeType", "bounce");
        iTween.MoveTo(playerController.petObj, petHt);
        playerController.petObj.GetComponent<Animator>().SetBool("Skill", true);
        Effect ef = playerController._attackCollider.effect;
        Vector3 pos = transform.localPosition;
        ef.playPetSkillEffect(pos);

        Invoke("CAlphabetSpawn", 0.55f);
    }

    private void CAlphabetSpawn()
    {
        // Checked again because _NonStopMain is null outside NonStop mode.
        if (GameDefine.bISNonStopMode == true)
        {
            _NonStopMain.CreateAlphabet();
        }
    }

    /// <summary>
    /// Same pet animation as AlphabetCreate, but after 0.55 seconds it asks the active manager to
    /// spawn the drop object.
    /// </summary>
    private void CreatPetSkillObject()
    {
        Vector3 target = playerController.petObj.transform.position;

        Hashtable petHt = new Hashtable();

        Vector3[] path = new Vector3[4];
        path[0] = new Vector3(-2f, 0.546f, 0);
        path[1] = new Vector3(-0.8f, 1.200f, 0);
        path[2] = new Vector3(0.10f, 0.10f, 0.0f);
        path[3] = target;

        petHt.Add("path", path);
        petHt.Add("time", 4.0f);
        petHt.Add("easeType", "bounce");
        iTween.MoveTo(playerController.petObj, petHt);
        playerController.petObj.GetComponent<Animator>().SetBool("Skill", true);
        Effect ef = playerController._attackCollider.effect;
        Vector3 pos = transform.localPosition;
        ef.playPetSkillEffect(pos);

        Invoke("EnemySpawn", 0.55f);
    }

    private void EnemySpawn()
    {
		if(GameDefine.bISNonStopMode == true )
		{
			// Sends the drop name to whichever manager Start bound.
			_NonStopMain.CreatObject(_PetDrowObject);
		}
		else
		{
			_mainManager.CreatObject (_PetDrowObject);
		}
    }

	/// <summary>
	/// Attaches the change effect to the pet and plays its Skill animation, then has the active
	/// manager swap enemies for the drop object.
	/// </summary>
	private void ChangePetSkillObject()
	{
		PetSkillEffect();
		playerController.petObj.GetComponent<Animator>().SetBool("Skill", true);
		//GameManager.ATTACK_TIME_PERFECT 다음에 실행됨.
		Invoke("PetChangeObject", GameManager.ATTACK_TIME_PERFECT);
	
		
	}
	private void PetChangeObject()
	{
		if(GameDefine.bISNonStopMode == true )
		{
			_NonStopMain.SetChangeEnemy(_PetDrowObject);
		}
		else
		{
			_mainManager.SetChangeEnemy(_PetDrowObject);
		}
	}


    private void ShieldActive()
    {
        playerController.SetShieldActive();
    }

    #region Pet Skill Effect
    public void PetSkillEffect()
    {
        Vector3 target = playerController.petObj.transform.position;
        // Parented to the pet so the effect follows it. NcAutoDestruct removes it after a delay;
        // each call overwrites _PetSkillChangeEffect.
        _PetSkillChangeEffect = Instantiate(Resources.Load("Prefabs/UI/petSkillChangeEffect"), target, Quaternion.identity) as GameObject;
        _PetSkillChangeEffect.transform.parent = playerController.petObj.transform;
        NcAutoDestruct.CreateAutoDestruct(_PetSkillChangeEffect, 1.0f, 1.0f, true, false);
    }
    #endregion

	// Update is called once per frame
	void Update ()
    {
        //실험
        if (GameDefine.bShowTime == false 
            && _LightIntensity != 0.0f && _LightIntensity != DirectLight.GetComponent<Light>().intensity)
        {
            // Eases the light back toward the saved intensity at speed 3 each frame after show
            // time ends. The condition stops the easing once the light reaches the value.
            DirectLight.GetComponent<Light>().intensity = iTween.FloatUpdate(DirectLight.GetComponent<Light>().intensity, _LightIntensity, 3);
        }
	
        // Runs every frame once scrolling is allowed, revealing the player and pet hidden in
        // SpawnPlayer.
        if(GameDefine.bStopScroll ==false && playerController !=null)
        {
            playerController.petObj.SetActive(true);
            playerController.gameObject.SetActive(true);
        }

        if (GameDefine.bPlayerDie == true || _eStageState == eGameState.End)
        {
            // On death or End this stops the music and cancels every Invoke timer on this
            // component, including the pet skill repeats, as well as the UI's RepeatDamage.
            _bgmmanager.SetPauseBGM();

            CancelInvoke();
            _gameUI.CancelInvoke("RepeatDamage");

            // Death during Play becomes End, so the End block below runs in this same frame.
            if(_eStageState == eGameState.Play)
                _eStageState = eGameState.End;

            _gameUI.OnReleaseLongAttack();
        }
		if (GameDefine.bBossDie == true ||(_eStageState == eGameState.Play && IsFinishGame() == true))
        {
            // Cleared so a boss kill is handled once; the finish check applies only during Play.
            GameDefine.bBossDie = false;

            _bgmmanager.SetPauseBGM();

            CancelInvoke();
            _gameUI.CancelInvoke("RepeatDamage");
            _gameUI.OnReleaseLongAttack();
            if (GameDefine.bISNonStopMode == false)
            {
                string szStoryEnd = GameDefine.dicStageInfoData[GameDefine.nCurStageNumber].Story_End;
                // In stage data, the literal string "null" means no ending dialogue; any other
                // value routes through Dialogue first.
                if (szStoryEnd != "null")
                    _eStageState = eGameState.Dialogue;
                else _eStageState = eGameState.End;
            }
            else
            {   
				_eStageState = eGameState.End;
            }
        }

        if(_eStageState == eGameState.Dialogue)
        {
            // Stops coroutines such as a running camera shake. Setting None keeps this from
            // repeating; the state then waits for outside code to change it.
            StopAllCoroutines();
            _eStageState = eGameState.None;
            ///Dialogue
            _gameUI.DialogueShow();
        }

        if(_eStageState == eGameState.End)
        {
            _eStageState = eGameState.None;
            GameDefine.bShowTime = false;
            // Finish, combo and no-miss missions are scored only if the player survived.
            if (GameDefine.bPlayerDie == false)
            {
                GameDefine.CalcStageMissionCondition(MISSION.MISSION_Finish);
                GameDefine.CalcStageMissionCondition(MISSION.MISSION_Combo);
                for(int i =0; i < 3; i++)
                {
                    // Mission types are stored as enum-name strings. A NoMiss slot earns its star
                    // only when no MISS was counted.
                    if(GameDefine.currStageMission[i].missionType.CompareTo(MISSION.MISSION_NoMiss.ToString()) == 0)
                    {
                        if(result.eval_count[(int)EVALUATION.MISS] < 1)
                        {
                            GameDefine.byStar[i] = 1;
                        }
                        else
                        {
                            GameDefine.byStar[i] = 0;
                        }
                    }
                }
            }
            // Passed as the result value to UIGameResult; it is always 0 here.
            int nResult = 0;
            // Wait is not handled by Update, so the result screen below opens once.
            _eStageState = eGameState.Wait;

            ///Show Time List Add
            if (Application.loadedLevelName.Equals("ShowTime") == true)
            {
                // ShowTime pays out the floored coin total, saves the new balance under "GameCoin"
                // and clears the run's counter.
                int nGainCoin = Mathf.FloorToInt(GameDefine.nGetGameCoin);
                UIManager.Instance.GetNoticeBox().gameObject.SetActive(true);
                UIManager.Instance.GetNoticeBox().RewardPopup(1, nGainCoin);

                GameDefine._playerInfo.PlayerGameMoney += nGainCoin;

                ObscuredPrefs.SetInt("GameCoin", GameDefine._playerInfo.PlayerGameMoney);

                GameDefine.nGetGameCoin = 0;
            }
            else if (GameDefine.bISNonStopMode == true)
            {
                UIManager.Instance.ShowUI(UIManager.eUI.UI_NonStopResult);
                UINonStopResult _NonStopResult = UIManager.Instance.GetUIComponent<UINonStopResult>();

				if(_NonStopResult !=null)
					_NonStopResult.StartResult(this, result.score, ref figureInfo);
            }
            else
            {
                UIManager.Instance.ShowUI(UIManager.eUI.UI_GameResult);
                UIGameResult _gameResult = UIManager.Instance.GetUIComponent<UIGameResult>();

                if(_gameResult !=null)
                    _gameResult.StartResult(this, result.score, nResult, ref figureInfo);
            }
        }
    }

    /// <summary>
    /// Delegates to whichever manager Start bound.
    /// </summary>
    private bool IsFinishGame()
    {
        if(GameDefine.bISNonStopMode == true)
        {
            return _NonStopMain.IsFinishGame();
        }
        else return _mainManager.IsFinishGame();
    }
    public float GetLastTime()
    {
        if(GameDefine.bISNonStopMode == true)
        {
            return _NonStopMain.GetLastTime(); 
        }
        return _mainManager.GetLastTime();
    }

	public void SetTimeScale(float fTimeScale)
	{
		// Global: 0 also freezes deltaTime and scaled Invoke timers, including ShakeCamera's
		// progress.
		Time.timeScale = fTimeScale;
	}

	/// <summary>
	/// Grades one hit from its signed offset and adds its score. With both extra ranges at 0, an
	/// offset of -0.12 fails PERFECT (0.12 ≥ 0.1) and passes EXCELLENT (&lt; 0.14). A
	/// PERFECT-window hit rolls 0–100 against playerController.critical, so a critical of 20 makes
	/// roughly one in five such hits CRITICAL; both grades count toward the Perfect mission.
	/// </summary>
	public void AddDefeatNum(float time)
	{
        evaluation = EVALUATION.NONE;

		///시간 판정으로 바꾸기.
		_attack_Time = Mathf.Abs(time);

        if (_attack_Time < ATTACK_TIME_PERFECT + evalRange + passiveEvalRange)
		{
            //크리티컬 패시브 발동
            float fCritical = Random.Range(0, eval_rate_good);
            if (fCritical > playerController.critical)
            {
                evaluation = EVALUATION.PERFECT;
                GameDefine.CalcStageMissionCondition(MISSION.MISSION_Perfect);
            }
            else
            {
                evaluation = EVALUATION.CRITICAL;
                GameDefine.CalcStageMissionCondition(MISSION.MISSION_Perfect);

                // Figure passive 10 raises the maximum combo, not the current one, so it feeds
                // isAllCombo.
                if (figureInfo.byPassiveA == 10)
                {
                    float legendSkill = GameDefine.dicPassiveInfo[figureInfo.byPassiveA].fLevelValue[figureInfo.byLevel - 1];
                    GameDefine.nMaxComboCount += ((int)legendSkill);
                    _gameUI.ShowSkillEffect(string.Format(" + {0} COMBO", legendSkill));
                }
                // Read on every CRITICAL using the pet enum set in SpawnPlayer, with the same
                // one-digit-per-pet layout.
                string _myPetstring = ObscuredPrefs.GetString("MyPets");
                int _myPetLevel = int.Parse(_myPetstring.Substring((int)playerController.petEnum, 1));

                PetInfo petInfo = GameDefine.dicPetInfo[(int)playerController.petEnum];

                if (petInfo.Passive == 10)
                {
					PetSkillEffect();
					playerController.petObj.GetComponent<Animator>().SetBool("Skill", true);

                    float petSkillCombo = GameDefine.dicPassiveInfo[(byte)petInfo.Passive].fLevelValue[_myPetLevel - 1];

                    // Pet passive 10 adds to the live combo, subtracts the same amount from the
                    // player's skill combo and refreshes the hit counter.
                    GameDefine.nComboCount += ((int)petSkillCombo);
                    playerController._nSkillCombo -= (int)petSkillCombo;
                    _gameUI._gameHit.SetHit(GameDefine.nComboCount);
                    _gameUI.ShowSkillEffect(string.Format(" + {0} BONUS COMBO", (int)petSkillCombo));
                }
            }
			// Both PERFECT and CRITICAL shake the camera.
			ActiveShake();
            //HP passive
            if (figureInfo.byPassiveA == 11)
            {
                float hpPassive1 = GameDefine.dicPassiveInfo[figureInfo.byPassiveA].fLevelValue[figureInfo.byLevel - 1];
                playerController.health += hpPassive1;
                _gameUI.SetHp(playerController.health);
                _gameUI.ShowSkillEffect(string.Format("+ {0} HP", hpPassive1));
                if (playerController._EffectSkill != null)
                {
                    playerController._EffectSkill.SetActive(true);
                }
            }

            //score passive
            else if (figureInfo.byPassiveA == 13)
            {
                float scorePassive = GameDefine.dicPassiveInfo[figureInfo.byPassiveA].fLevelValue[figureInfo.byLevel - 1];
                result.score += scorePassive;
                _gameUI.ShowSkillEffect(string.Format("+ {0} SCORE", (int)scorePassive));
            }
            //ShowTime에 경우 //coin passive
            {
                // This block has no condition, so every PERFECT or CRITICAL adds 3 coins in any
                // scene. Figure passive 12 adds its level value on top.
                GameDefine.nGetGameCoin += 3;
                
				int nGainCoin = Mathf.FloorToInt(GameDefine.nGetGameCoin);
                //인게임에서.
                _gameUI.DrawGainGold(nGainCoin);

                if (figureInfo.byPassiveA == 12)
                {
                    float coinPassive = GameDefine.dicPassiveInfo[figureInfo.byPassiveA].fLevelValue[figureInfo.byLevel - 1];
                    GameDefine.nGetGameCoin += coinPassive;
                
					_gameUI.DrawGainGold((int)GameDefine.nGetGameCoin);
                    _gameUI.ShowSkillEffect(string.Format("+ {0} COIN", (int)coinPassive));
                }
            }
            //피버 수치
            if (GameDefine.bBoss == false)
            { 
                // Fever builds only while no boss is active.
                _gameUI.SetFeverCount(1.0f); 
            }
		}

		else if (_attack_Time < ATTACK_TIME_EXCELLENT + evalRange)
		{
			evaluation = EVALUATION.EXCELLENT;
            GameDefine.CalcStageMissionCondition(MISSION.MISSION_Smash);
		}

		else if (_attack_Time < ATTACK_TIME_GREAT + evalRange)
		{
			evaluation = EVALUATION.GREAT;
            GameDefine.CalcStageMissionCondition(MISSION.MISSION_Hit);
		}

		else if (_attack_Time < ATTACK_TIME_GOOD + evalRange)
		{
			evaluation = EVALUATION.GOOD;
            GameDefine.CalcStageMissionCondition(MISSION.MISSION_Hit);
		}

        //Auto 
        if (GameDefine.bTestCritical)
        {
            //크리티컬 패시브 발동
            float fCritical = Random.Range(0, eval_rate_good);
            if (fCritical > 50)
                evaluation = EVALUATION.CRITICAL;
            else evaluation = EVALUATION.PERFECT;
        }

        // Any hit still ungraded, such as an offset beyond the GOOD window, counts as GOOD, so
        // this method never records MISS.
        if(evaluation != EVALUATION.CRITICAL && 
            evaluation != EVALUATION.PERFECT && 
            evaluation != EVALUATION.GREAT && 
            evaluation != EVALUATION.EXCELLENT && 
            evaluation != EVALUATION.GOOD)evaluation = EVALUATION.GOOD;

		result.eval_count[(int)evaluation]++;

		// Indexed by the grade's integer value, so the order must follow EVALUATION. A base of 400
		// with eval_plus_point 1 adds 400 + 4 = 404.
		float[] point = { eval_rate_good, eval_rate_great, eval_rate_excellent, eval_rate_perfect, eval_rate_perfect, 0 };

		result.score += ((point[(int)evaluation] + point[(int)evaluation] * 0.01f)*eval_plus_point);

        // From note level 3 upward each hit gets (level - 1) × 20, so level 3 adds 40.
        if (nNoteLevel > 2)
            result.score += (nNoteLevel - 1) * 20;

        if (GameDefine.bShowTime == true)
        {
            //스코어2배
            if (figureInfo.byPassiveA == 2)
            {
                float doubleScore = GameDefine.dicPassiveInfo[figureInfo.byPassiveA].fLevelValue[figureInfo.byLevel - 1];
                result.score += doubleScore;
                _gameUI.ShowSkillEffect(string.Format(" + {0} SCORE", doubleScore));
            }
        }

        // From 10 combo upward each hit adds half the combo, so 30 combo adds 15.
        if (GameDefine.nComboCount >= 10)
        {
            result.score += GameDefine.nComboCount * 0.5f;
        }
		_gameUI.DrawGainScore(Mathf.FloorToInt(result.score));
	}

	/// <summary>
	/// Scores a skill kill as PERFECT. Box hits skip the grade count, combo bonus and UI, and add a
	/// flat 1000 × eval_plus_point to objDestroyScore instead.
	/// </summary>
	public void AddSkillDefeatNum(float time, bool bBox)
	{
		evaluation = EVALUATION.PERFECT;
        if (bBox == false)
        {
            result.eval_count[(int)evaluation]++;
            float[] point = { eval_rate_good, eval_rate_great, eval_rate_excellent, eval_rate_perfect, 0 };

            // With jumsuPercent 1 from SpawnPlayer and a 400 base, this adds 404, the same as a
            // timed hit; the combo bonus here is only 0.1 per combo.
            result.score += ((point[(int)evaluation] + point[(int)evaluation] * (playerController.jumsuPercent * 0.01f)) * eval_plus_point);

            if (GameDefine.nComboCount >= 10)
            {
                result.score += GameDefine.nComboCount * 0.1f;
            }

            _gameUI.DrawGainScore(Mathf.FloorToInt(result.score));
        }
        else
        {
            result.objDestroyScore += (1000f * eval_plus_point);
        }

	}

	/// <summary>
	/// Toggles on the music state. Resuming restores time scale 1 only during Play. Pausing first
	/// cancels any shake and resets the camera, then freezes time during Play or after a boss kill.
	/// </summary>
	public void GamePause ()
    {
        if (_bgmmanager.IsPlayBGM == false)
        {
            _bgmmanager.PlayBackGroundMusic();
            if(_eStageState == eGameState.Play)

                SetTimeScale(1.0f);
        }
        else
        {
            shake = false;
            transform.position = tempPos;
            _bgmmanager.SetPauseBGM();

            if (_eStageState == eGameState.Play || GameDefine.bBossDie == true)
                SetTimeScale(0.0f);
        }
	}

    public void GameStart()
    {
        _eStageState = eGameState.Play;

        // Unsubscribed so a later countdown finish cannot call it again.
        _gameUI._counter._onFinish -= GameStart;
    }

	/// <summary>
	/// Each call starts another coroutine. Overlapping shakes each push the camera back until one
	/// of them finishes and snaps it to tempPos.
	/// </summary>
	public void ActiveShake()
	{
		shake = true;
		StartCoroutine(ShakeCamera ());
	}

	/// <summary>
	/// Pushes the camera 0.025 back along z each frame for about 0.15 seconds of scaled time,
	/// roughly ten frames or 0.25 units at 60 fps, then snaps it to tempPos. When shake is cleared
	/// it stops without restoring the camera; GamePause restores it itself.
	/// </summary>
	IEnumerator ShakeCamera()
	{
		float count = 0f;

		Vector3 pos = Vector3.zero;

		while (count <= 0.15f)
		{
			if (shake == false) yield break;

			count += 1f * Time.deltaTime;

			pos.x = transform.position.x;
			pos.y = transform.position.y;
			pos.z = transform.position.z - 0.025f;

			transform.position = pos;

			yield return 0;
		}
		
		transform.position = tempPos;
		shake = false;
	}
	
	/// <summary>
	/// Turning show time on enables the fever object and effect, saves the light intensity and dims
	/// it to 0.01. Turning it off only hides the fever object; Update then eases the light back.
	/// </summary>
	public void SetShowTime()
	{
		if (GameDefine.bShowTime == true)
		{
            if (FeverTimeObject != null)
            {
                FeverTimeObject.SetActive(true);
            }
            playerController._attackCollider.effect.playFeverEffect(transform.position);

          _LightIntensity =   DirectLight.GetComponent<Light>().intensity;
          DirectLight.GetComponent<Light>().intensity = 0.01f;
		}
		else if (FeverTimeObject != null) 
		{
			FeverTimeObject.SetActive(false);
		}
	}

	public void BeatSoundPlay()
	{
        if(_eStageState == eGameState.Play)
        {
		    _BeatSound.Play();
        }
	}

    /// <summary>
    /// Compares the maximum combo, which figure passive 10 can raise, against the stage's hit
    /// total.
    /// </summary>
    public bool isAllCombo()
    {
        if ((int)GameDefine.nMaxComboCount >= _StageAllComboCount)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// CRITICAL counts as perfect here too; the sum is compared against the same stage total.
    /// </summary>
    public bool isAllPerfect()
    {
        int nPerfectCount = result.eval_count[(int)EVALUATION.PERFECT] + result.eval_count[(int)EVALUATION.CRITICAL];

        if (nPerfectCount >= _StageAllComboCount)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A struct held in a field, so writes such as result.score += change this stored copy
    /// directly.
    /// </summary>
    public Result result;
    public struct Result
	{
		public int enemy_defeat_num;
		public int[] eval_count;
		public int rank;
		public float score;
        /// <summary>
        /// Box-kill score from AddSkillDefeatNum, kept apart from score and not shown by
        /// DrawGainScore.
        /// </summary>
        public float objDestroyScore;
		public float score_max;
	}
}
