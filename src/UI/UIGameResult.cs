/*
 * Runs the end-of-stage result window. StartResult is called with the GameManager and the run's
 * score and grade. It applies the level bonus to the score, adds experience and may raise the
 * player level, counts stars, queues reward and message popups through UIManager, saves progress
 * to ObscuredPrefs and GameDefine, fills the labels, and finally activates the window. Show calls
 * Initialize only while _bInitialized is false, and Initialize resets the score label, star
 * sprites and combo badges. ShowBlockBG and the button handlers start or rewind the NGUI tweens,
 * and the back and confirm buttons leave through UILoading.GoLobby, which loads scene 2.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIGameResult : UIBase {
	
	/// <summary>
	/// Set by StartResult and read later by OnBtnReCallenge, so the retry button only works once a
	/// result has been started.
	/// </summary>
	private GameManager _gameManager;
	
	
	public UILabel _scoreLabel;
	public UILabel _levelBounsLabel;
	public UILabel _goldLabel;
	public UILabel _exprienceLabel;
	public UILabel _maxHitLabel;
	/// <summary>
	/// Star sprites shown left to right. Each one must carry TweenScale, TweenRotation and
	/// TweenAlpha, because those are fetched without null checks.
	/// </summary>
	public UISprite[] _arrStarGrade;
	/// <summary>
	/// Read with the same index as _arrStarGrade in StartResult, so it needs at least as many
	/// slots; null slots are skipped.
	/// </summary>
	public UILabel[] starMission;
	public GameObject _gradeObject;
	/// <summary>
	/// Judgement count labels by slot: 0 shows PERFECT plus CRITICAL, 1 EXCELLENT, 2 GREAT, 3 GOOD
	/// and 4 MISS.
	/// </summary>
	public UILabel[] comboAndPanjung;
	public GameObject _exprience;
	public GameObject _LevelupEffect;
	public UISprite _ResultTypeTex;
	public GameObject ResultBlockBG;
	public GameObject _AllCombo;
	public GameObject _AllPerfect;
	
	public override void Show() {
		// Initialize runs only once per setup; OnBtnReCallenge clears _bInitialized so the next
		// Show resets the window again. Show does not activate the window itself; StartResult does
		// that.
		if( !_bInitialized ) {
			Initialize();
		}
	}
	
	public override void Hide() {
		ResultBlockBG.SetActive(false);
		NGUITools.SetActive (gameObject, false);
	}
	
	/// <summary>
	/// Starts the scale tweens on the max-hit and judgement labels; OnBtnConfrim rewinds them so
	/// they can replay on the next result.
	/// </summary>
	public void ShowBlockBG() {
		ResultBlockBG.SetActive(true);
		_maxHitLabel.GetComponent<TweenScale>().enabled = true;
		for(int i = 0; i < comboAndPanjung.Length; i++)
		{
			comboAndPanjung[i].GetComponent<TweenScale>().enabled = true;
		}
	}	
	
	public override void Initialize() {
		_bInitialized = true;
		
		_scoreLabel.text = "0";
		
		// Every star starts hidden with the sprite for the current difficulty; a difficulty
		// outside the three checked keeps whatever sprite the star already had. StartResult later
		// shows only the earned ones.
		for( int i = 0; i < _arrStarGrade.Length; i++ ) {
			_arrStarGrade[i].enabled = false;
			
			if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.NOMAL)
			{
				_arrStarGrade[i].spriteName = "hon_inplay_59";
			}
			else if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.HARD)
			{
				_arrStarGrade[i].spriteName = "hon_inplay_58";
			}
			else if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.EXTREEME)
			{
				_arrStarGrade[i].spriteName = "hon_inplay_26";
			}
		}
		
		// Replays the window's own scale tween, which OnBtnConfrim rewinds.
		GetComponent<TweenScale>().enabled = true;
		
		// Both badges start hidden; StartResult turns on at most one of them.
		_AllCombo.SetActive(false);
		_AllPerfect.SetActive(false);	
	}
	
	void OnBtnBack(UIPelnevanButton sender) {
		UIManager.Instance.HideUI(UIManager.eUI.UI_GameResult);
		UIManager.Instance.GetUIComponent<UILoading>().GoLobby();
	}
	
	/// <summary>
	/// Retries by reloading the stage scene directly, at stage number plus 3, the same index
	/// UILoading.Initialize computes. Clearing both _bInitialized flags makes the game UI and this
	/// window set themselves up again on their next Show.
	/// </summary>
	void OnBtnReCallenge(UIPelnevanButton sender) {
		UIManager.Instance.HideUI(UIManager.eUI.UI_GameResult);
		UIManager.Instance.GetUIComponent<UIGame>()._bInitialized = false;
		_bInitialized = false;
		Application.LoadLevel((int)GameDefine.nCurStageNumber+3);
		_gameManager.GamePause();
	}
	
	void OnBtnConfrim(UIPelnevanButton sender)
	{
		// Rewinds every tween before hiding, so the window, labels and stars animate from the
		// start the next time a result is shown.
		GetComponent<TweenScale>().ResetToBeginning();
		
		_maxHitLabel.GetComponent<TweenScale>().ResetToBeginning();
		
		for(int i = 0; i < comboAndPanjung.Length; i++)
		{
			comboAndPanjung[i].GetComponent<TweenScale>().ResetToBeginning();
		}
		
		for( int i = 0; i < _arrStarGrade.Length; i++ ) 
		{
			_arrStarGrade[i].GetComponent<TweenScale>().ResetToBeginning();
			_arrStarGrade[i].GetComponent<TweenRotation>().ResetToBeginning();
			_arrStarGrade[i].GetComponent<TweenAlpha>().ResetToBeginning();
			_arrStarGrade[i].GetComponent<TweenScale>().enabled = true;
			_arrStarGrade[i].GetComponent<TweenRotation>().enabled = true;
			_arrStarGrade[i].GetComponent<TweenAlpha>().enabled = true;
		}
		
		// The window is hidden and bStopScroll is set before the lobby load starts. GoLobby
		// activates the loading screen and loads scene 2 after a one-second wait.
		UIManager.Instance.HideUI(UIManager.eUI.UI_GameResult);
		
		GameDefine.bStopScroll = true;
		ResultBlockBG.SetActive(false);
		UIManager.Instance.GetUIComponent<UILoading>().GoLobby();
	}
	
	/// <summary>
	/// Works on shared GameDefine state as well as its arguments: it reads bPlayerDie, byStar, the
	/// stage and level tables, and it writes player level, experience, gold and stage data. nGrade
	/// is a starting count that the leading earned stars add to.
	/// </summary>
	public void StartResult(GameManager gm, float fScore, int nGrade, ref FigureInfo figureInfo) {
		this._gameManager = gm;
		int i = 0;
		
		// The grade block appears only on a clear; on death it stays hidden and the save, reward
		// and star steps below are skipped.
		NGUITools.SetActive( _gradeObject, !GameDefine.bPlayerDie );
		
		
		int nBonusScore = GameDefine.dicUserLevelInfo[(byte)(int)GameDefine._playerInfo.PlayerLevel].nBonusScore;

		if(_levelBounsLabel != null)
		{
			_levelBounsLabel.text = string.Format("Level Bonus {0}%", nBonusScore);
		}
		// Adds the level bonus as a percentage, for example a score of 1000 with a bonus of 10
		// becomes 1000 + 1000*10*0.01 = 1100. This boosted value is what gets displayed, saved and
		// sent to the ranking.
		fScore = fScore + (fScore * nBonusScore * 0.01f);
		
		
		byte nNextLevel = (byte)(GameDefine._playerInfo.PlayerLevel+1);
		

		// Caps the next level at the table size, so a player already at the last level reads the
		// last entry instead of one past it. With 30 entries and level 30, 31 is capped to 30.
		if(nNextLevel >= (byte)GameDefine.dicUserLevelInfo.Count)
		{
			nNextLevel = (byte)GameDefine.dicUserLevelInfo.Count;
		}
		
		// The bar shows progress inside the current level, as the exp gained since the previous
		// level's threshold over that level's span. With thresholds 100 and 300 and 150 exp, the
		// fill is 50/200 = 0.25.
		int nMaxExp = GameDefine.dicUserLevelInfo[nNextLevel].nExp - GameDefine.dicUserLevelInfo[(byte)(nNextLevel-1)].nExp;
		int nCurExp = GameDefine._playerInfo.PlayerExp - GameDefine.dicUserLevelInfo[(byte)(nNextLevel-1)].nExp;
		float fCurExp = (float)nCurExp / (float)nMaxExp; 

		_exprience.GetComponent<UISprite>().fillAmount = fCurExp;
		
		// Experience is granted only while the player level is below the table size.
		if(GameDefine._playerInfo.PlayerLevel < GameDefine.dicUserLevelInfo.Count)
		{
			// The experience multiplier grows by 0.5 per note level above 1: note level 3 gives 1
			// + 1.0 = 2.0, so 60 seconds of music yields 120 exp.
			float fExpBonus = (gm.GetNoteLevel() - 1) * 0.5f;
			fExpBonus = 1 + fExpBonus;

			float gameTime = _gameManager.GetBGMManager().GetCurMusicTime() * fExpBonus;
			
			// When the passive equals 17, the time grows by the percentage stored for the figure's
			// level. A value of 10 turns 120 into 132. The percentage is read with
			// figureInfo.byLevel-1, so byLevel must be at least 1.
			if(gm.figureInfo.byPassiveA == 17)
			{
				float fChangeTimeTmp = gameTime * (GameDefine.dicPassiveInfo[figureInfo.byPassiveA].fLevelValue[figureInfo.byLevel-1] * 0.01f);
				gameTime = gameTime + fChangeTimeTmp;
			}
			
			// The gain is floored to whole points and saved to ObscuredPrefs at once, before any
			// level-up check.
			GameDefine._playerInfo.PlayerExp += Mathf.FloorToInt(gameTime);
			ObscuredPrefs.SetInt("PlayerExp", GameDefine._playerInfo.PlayerExp);
			
			// Below the next threshold, only the bar moves: it tweens from the old fraction to the
			// new one over 0.5 seconds.
			if(GameDefine._playerInfo.PlayerExp < GameDefine.dicUserLevelInfo[nNextLevel].nExp)
			{
				int nMaxExpTemp = GameDefine.dicUserLevelInfo[nNextLevel].nExp - GameDefine.dicUserLevelInfo[(byte)(nNextLevel-1)].nExp;
				int nCurExpTemp = GameDefine._playerInfo.PlayerExp - GameDefine.dicUserLevelInfo[(byte)(nNextLevel-1)].nExp;
				float fCurExpTemp = (float)nCurExpTemp / (float)nMaxExpTemp;
				TweenSpriteFillAmount.Begin( _exprience, 0.5f, fCurExpTemp );
			}
			else if(GameDefine._playerInfo.PlayerExp >= GameDefine.dicUserLevelInfo[nNextLevel].nExp)
			{
				// A call raises the level by at most one, even when the gain passes more than one
				// threshold.
				GameDefine._playerInfo.PlayerLevel = nNextLevel;
				ObscuredPrefs.SetInt("PlayerLv", GameDefine._playerInfo.PlayerLevel);
				
				if(nNextLevel == 10)
				{
					UIManager.sPopupItem popup_item = new UIManager.sPopupItem();
					popup_item.StartUI = UIManager.eUI.UI_GameResult;
					popup_item.Type = NOTICE_TYPE.MESSAGE_BOX;
					popup_item.strText = GameDefine.GetLocalText(15);
					UIManager.Instance.AddPopup(popup_item);
					
				}
				
				
				// At the top level, experience is pinned to the last entry's threshold and the bar
				// fills to 1.0.
				if(nNextLevel >= (byte)GameDefine.dicUserLevelInfo.Count)
				{
					GameDefine._playerInfo.PlayerExp = GameDefine.dicUserLevelInfo[(byte)GameDefine.dicUserLevelInfo.Count].nExp;
					ObscuredPrefs.SetInt("PlayerExp", GameDefine._playerInfo.PlayerExp);
					TweenSpriteFillAmount.Begin( _exprience, 0.5f, 1.0f);
					
				}
				else
				{
					// Otherwise the bar snaps to empty and tweens to the progress inside the new
					// level, measured against the next level's span.
					_exprience.GetComponent<UISprite>().fillAmount = 0.0f;
					
					int nMaxExpTemp = GameDefine.dicUserLevelInfo[(byte)(nNextLevel+1)].nExp - GameDefine.dicUserLevelInfo[nNextLevel].nExp;
					int nCurExpTemp = GameDefine._playerInfo.PlayerExp - GameDefine.dicUserLevelInfo[nNextLevel].nExp;
					float fCurExpTemp = (float)nCurExpTemp / (float)nMaxExpTemp;

					TweenSpriteFillAmount.Begin( _exprience, 0.5f, fCurExpTemp );
				}
				
				// The level-up effect is started by coroutine name on UIManager, so it keeps
				// running even if this window is deactivated.
				UIManager.Instance.StartCoroutine("LevelupEffect", _LevelupEffect);
			}
		}
		
		if( !GameDefine.bPlayerDie ) {
			
			// Counts leading earned stars only: the loop stops at the first byStar entry that is
			// not 1. For example, {1,0,1} adds 1 and {1,1,0} adds 2.
			for(int k=0; k<3; k++)
			{
				if(GameDefine.byStar[k] == 1)
				{
					nGrade++;
				}
				else
				{
					break;
				}
			}
			
			
			_gameManager.playerController._attackCollider.enabled = false;
			StageInfoData sdata = GameDefine.GetStageData((int)GameDefine.nCurStageNumber);
		
			// Star count already stored for this stage at the current difficulty. It is left at 0
			// if the difficulty matches none of the three checked.
			int nStarBonus = 0;
			if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.NOMAL)
			{
				nStarBonus = sdata.NomalStarCont;
			}
			else if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.HARD)
			{
				nStarBonus = sdata.HardStarCont;
			}
			else if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.EXTREEME)
			{
				nStarBonus = sdata.EXHardStarCont;
			}

			// All-perfect is checked only inside all-combo, so at most one badge and sound is
			// chosen. The all-perfect reward is (note level - 2) * 10 from note level 3 up, so
			// level 4 pays 20. Plain all-combo pays the note level itself, from 5 up.
			if(_gameManager.isAllCombo() == true)
			{
				int nAllComboCount = _gameManager.GetNoteLevel();
				
				if(_gameManager.isAllPerfect() == true)
				{
					//퍼펙트
					
					SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.PERFECT_CLEAR);
					_AllPerfect.SetActive(true);
					
					
					if(nAllComboCount >= 3)
					{
						UIManager.sPopupItem item = new UIManager.sPopupItem();
						item.StartUI = UIManager.eUI.UI_GameResult;
						item.nRewardType = 2;
						item.Type = NOTICE_TYPE.REWARD_BOX;
						item.nRewardPrice = (nAllComboCount-2) * 10;
						item.strText = GameDefine.GetLocalText(18);
						UIManager.Instance.AddPopup(item);
					}
				}
				else
				{
					//올 콤보
					SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.ALL_COMBO);
					_AllCombo.SetActive(true);
					
					if(nAllComboCount >= 5)
					{
						UIManager.sPopupItem item = new UIManager.sPopupItem();
						item.StartUI = UIManager.eUI.UI_GameResult;
						item.nRewardType = 2;
						item.Type = NOTICE_TYPE.REWARD_BOX;
						item.nRewardPrice = nAllComboCount;
						item.strText = GameDefine.GetLocalText(17);
						UIManager.Instance.AddPopup(item);
					}
				}

			}
			else
			{
				SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.Finish_Great);
			}

			// For these stages, a message popup is queued for the waiting room the first time the
			// current difficulty earns any star, which is when the stored count is still 0. Some
			// carry a reward price.
			if((int)GameDefine.nCurStageNumber == 5)
			{
				if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.NOMAL && nGrade > 0 && sdata.NomalStarCont == 0)
				{
					UIManager.sPopupItem item = new UIManager.sPopupItem();
					item.StartUI = UIManager.eUI.UI_WaitingRoom;
					item.Type = NOTICE_TYPE.SIDO_MESSAGE;
					item.strText = GameDefine.GetLocalText(2009);
					UIManager.Instance.AddPopup(item);
				}
				else if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.HARD && nGrade > 0 && sdata.HardStarCont == 0)
				{
					UIManager.sPopupItem item = new UIManager.sPopupItem();
					item.StartUI = UIManager.eUI.UI_WaitingRoom;
					item.Type = NOTICE_TYPE.SIDO_MESSAGE;
					item.strText = GameDefine.GetLocalText(2011);
					UIManager.Instance.AddPopup(item);
				}
				else if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.EXTREEME && nGrade > 0 && sdata.EXHardStarCont == 0)
				{
					UIManager.sPopupItem item = new UIManager.sPopupItem();
					item.StartUI = UIManager.eUI.UI_WaitingRoom;
					item.Type = NOTICE_TYPE.SIDO_MESSAGE;
					item.strText = GameDefine.GetLocalText(2013);
					UIManager.Instance.AddPopup(item);
				}
			}
			else if((int)GameDefine.nCurStageNumber == 6)
			{
				if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.NOMAL && nGrade > 0 && sdata.NomalStarCont == 0)
				{
					UIManager.sPopupItem item = new UIManager.sPopupItem();
					item.StartUI = UIManager.eUI.UI_WaitingRoom;
					item.Type = NOTICE_TYPE.SIDO_MESSAGE;
					item.strText = GameDefine.GetLocalText(2010);
					item.nRewardPrice = 10;
					UIManager.Instance.AddPopup(item);
				}
				else if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.HARD && nGrade > 0 && sdata.HardStarCont == 0)
				{
					UIManager.sPopupItem item = new UIManager.sPopupItem();
					item.StartUI = UIManager.eUI.UI_WaitingRoom;
					item.Type = NOTICE_TYPE.SIDO_MESSAGE;
					item.strText = GameDefine.GetLocalText(2012);
					item.nRewardPrice = 20;
					UIManager.Instance.AddPopup(item);
				}
				else if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.EXTREEME && nGrade > 0 && sdata.EXHardStarCont == 0)
				{
					UIManager.sPopupItem item = new UIManager.sPopupItem();
					item.StartUI = UIManager.eUI.UI_WaitingRoom;
					item.Type = NOTICE_TYPE.SIDO_MESSAGE;
					item.strText = GameDefine.GetLocalText(2014);
					item.nRewardPrice = 40;
					UIManager.Instance.AddPopup(item);
				}
			}
			else if((int)GameDefine.nCurStageNumber == 12)
			{
				if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.NOMAL && nGrade > 0 && sdata.NomalStarCont == 0)
				{
					UIManager.sPopupItem item = new UIManager.sPopupItem();
					item.StartUI = UIManager.eUI.UI_WaitingRoom;
					item.Type = NOTICE_TYPE.SIDO_MESSAGE;
					item.strText = GameDefine.GetLocalText(2015);
					UIManager.Instance.AddPopup(item);
				}
				else if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.HARD && nGrade > 0 && sdata.HardStarCont == 0)
				{
					UIManager.sPopupItem item = new UIManager.sPopupItem();
					item.StartUI = UIManager.eUI.UI_WaitingRoom;
					item.Type = NOTICE_TYPE.SIDO_MESSAGE;
					item.strText = GameDefine.GetLocalText(2017);
					UIManager.Instance.AddPopup(item);
				}
				else if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.EXTREEME && nGrade > 0 && sdata.EXHardStarCont == 0)
				{
					UIManager.sPopupItem item = new UIManager.sPopupItem();
					item.StartUI = UIManager.eUI.UI_WaitingRoom;
					item.Type = NOTICE_TYPE.SIDO_MESSAGE;
					item.strText = GameDefine.GetLocalText(2019);
					UIManager.Instance.AddPopup(item);
				}
			}
			else if((int)GameDefine.nCurStageNumber == 13)
			{
				if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.NOMAL && nGrade > 0 && sdata.NomalStarCont == 0)
				{
					UIManager.sPopupItem item = new UIManager.sPopupItem();
					item.StartUI = UIManager.eUI.UI_WaitingRoom;
					item.Type = NOTICE_TYPE.SIDO_MESSAGE;
					item.strText = GameDefine.GetLocalText(2016);
					item.nRewardPrice = 20;
					UIManager.Instance.AddPopup(item);
				}
				else if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.HARD && nGrade > 0 && sdata.HardStarCont == 0)
				{
					UIManager.sPopupItem item = new UIManager.sPopupItem();
					item.StartUI = UIManager.eUI.UI_WaitingRoom;
					item.Type = NOTICE_TYPE.SIDO_MESSAGE;
					item.strText = GameDefine.GetLocalText(2018);
					item.nRewardPrice = 40;
					UIManager.Instance.AddPopup(item);
				}
				else if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.EXTREEME && nGrade > 0 && sdata.EXHardStarCont == 0)
				{
					UIManager.sPopupItem item = new UIManager.sPopupItem();
					item.StartUI = UIManager.eUI.UI_WaitingRoom;
					item.Type = NOTICE_TYPE.SIDO_MESSAGE;
					item.strText = GameDefine.GetLocalText(2020);
					item.nRewardPrice = 80;
					UIManager.Instance.AddPopup(item);
				}
			}
			else if((int)GameDefine.nCurStageNumber == 19)
			{
				if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.NOMAL && nGrade > 0 && sdata.NomalStarCont == 0)
				{
					UIManager.sPopupItem item = new UIManager.sPopupItem();
					item.StartUI = UIManager.eUI.UI_WaitingRoom;
					item.Type = NOTICE_TYPE.SIDO_MESSAGE;
					item.strText = GameDefine.GetLocalText(2021);
					UIManager.Instance.AddPopup(item);
				}
				else if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.HARD && nGrade > 0 && sdata.HardStarCont == 0)
				{
					UIManager.sPopupItem item = new UIManager.sPopupItem();
					item.StartUI = UIManager.eUI.UI_WaitingRoom;
					item.Type = NOTICE_TYPE.SIDO_MESSAGE;
					item.strText = GameDefine.GetLocalText(2023);
					UIManager.Instance.AddPopup(item);
				}
				else if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.EXTREEME && nGrade > 0 && sdata.EXHardStarCont == 0)
				{
					UIManager.sPopupItem item = new UIManager.sPopupItem();
					item.StartUI = UIManager.eUI.UI_WaitingRoom;
					item.Type = NOTICE_TYPE.SIDO_MESSAGE;
					item.strText = GameDefine.GetLocalText(2025);
					UIManager.Instance.AddPopup(item);
				}
			}
			else if((int)GameDefine.nCurStageNumber == 20)
			{
				if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.NOMAL && nGrade > 0 && sdata.NomalStarCont == 0)
				{
					UIManager.sPopupItem item = new UIManager.sPopupItem();
					item.StartUI = UIManager.eUI.UI_WaitingRoom;
					item.Type = NOTICE_TYPE.SIDO_MESSAGE;
					item.strText = GameDefine.GetLocalText(2022);
					item.nRewardPrice = 30;
					UIManager.Instance.AddPopup(item);
				}
				else if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.HARD && nGrade > 0 && sdata.HardStarCont == 0)
				{
					UIManager.sPopupItem item = new UIManager.sPopupItem();
					item.StartUI = UIManager.eUI.UI_WaitingRoom;
					item.Type = NOTICE_TYPE.SIDO_MESSAGE;
					item.strText = GameDefine.GetLocalText(2024);
					item.nRewardPrice = 60;
					UIManager.Instance.AddPopup(item);
				}
				else if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.EXTREEME && nGrade > 0 && sdata.EXHardStarCont == 0)
				{
					UIManager.sPopupItem item = new UIManager.sPopupItem();
					item.StartUI = UIManager.eUI.UI_WaitingRoom;
					item.Type = NOTICE_TYPE.SIDO_MESSAGE;
					item.strText = GameDefine.GetLocalText(2026);
					item.nRewardPrice = 120;
					UIManager.Instance.AddPopup(item);
				}
			}
			

			// This check uses the normal-difficulty star count whatever difficulty was played. On
			// the last stage, index StageMexCount-1, a second message is queued after it.
			if(nGrade > 0 && sdata.NomalStarCont == 0)
			{
				UIManager.sPopupItem item = new UIManager.sPopupItem();
				item.StartUI = UIManager.eUI.UI_WaitingRoom;
				item.Type = NOTICE_TYPE.MESSAGE_BOX;
				item.strText = GameDefine.GetLocalText(13);
				UIManager.Instance.AddPopup(item);
				
				if((int)GameDefine.nCurStageNumber == GameDefine.StageMexCount-1)
				{
					UIManager.sPopupItem item3 = new UIManager.sPopupItem();
					item3.StartUI = UIManager.eUI.UI_WaitingRoom;
					item3.Type = NOTICE_TYPE.SIDO_MESSAGE;
					item3.strText = GameDefine.GetLocalText(2005);
					UIManager.Instance.AddPopup(item3);
				}
			}
			
			// Clearing the last stage on hard for the first time queues two messages in a row;
			// they are added in this order.
			if((int)GameDefine.nCurStageNumber == GameDefine.StageMexCount-1 && GameDefine.nCurStageLevel == GameDefine.eStageLevel.HARD && nGrade > 0 && sdata.HardStarCont == 0)
			{
			
				UIManager.sPopupItem item = new UIManager.sPopupItem();
				item.StartUI = UIManager.eUI.UI_WaitingRoom;
				item.Type = NOTICE_TYPE.SIDO_MESSAGE;
				item.strText = GameDefine.GetLocalText(2007);
				UIManager.Instance.AddPopup(item);
				
				UIManager.sPopupItem item2 = new UIManager.sPopupItem();
				item2.StartUI = UIManager.eUI.UI_WaitingRoom;
				item2.Type = NOTICE_TYPE.SIDO_MESSAGE;
				item2.strText = GameDefine.GetLocalText(2008);
				UIManager.Instance.AddPopup(item2);
			}
			
			// The three-star reward is given only while the stored count for this difficulty is
			// below 3. The price is 5, 10 or 20 by difficulty, and it is formatted into the
			// message text.
			if(nGrade == 3 && nStarBonus < 3)
			{
				UIManager.sPopupItem item = new UIManager.sPopupItem();
				item.StartUI = UIManager.eUI.UI_GameResult;
				item.nRewardType = 2;
				item.Type = NOTICE_TYPE.REWARD_BOX;
				if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.NOMAL)
				{
					item.nRewardPrice = 5;
				}
				else if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.HARD)
				{
					item.nRewardPrice = 10;
				}
				else if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.EXTREEME)
				{
					item.nRewardPrice = 20;
				}
				
				item.strText = string.Format(GameDefine.GetLocalText(16), item.nRewardPrice);
				UIManager.Instance.AddPopup(item);
			}
			
			// Shows and animates the first nGrade stars and hides and stops the rest; the mission
			// text for each slot follows the bIsKorean flag.
			for( i = 0; i < _arrStarGrade.Length; i++ ) {
				if( i < nGrade ) {
					_arrStarGrade[i].enabled = true;
					_arrStarGrade[i].GetComponent<TweenScale>().enabled = true;
					_arrStarGrade[i].GetComponent<TweenRotation>().enabled = true;
					_arrStarGrade[i].GetComponent<TweenAlpha>().enabled = true;
				}
				else {
					_arrStarGrade[i].enabled = false;
					_arrStarGrade[i].GetComponent<TweenScale>().enabled = false;
					_arrStarGrade[i].GetComponent<TweenRotation>().enabled = false;
					_arrStarGrade[i].GetComponent<TweenAlpha>().enabled = false;
				}
				
				if(starMission[i] != null)
				{
					if(GameDefine.bIsKorean == true)
					{
						starMission[i].text = GameDefine.currStageMission[i].szScript;						
					}
					else
					{
						starMission[i].text = GameDefine.currStageMission[i].szScript_EN;						
					}
				}
			}
			
			// Progress is saved only for stage numbers below StageMexCount. The last map advances
			// only when this stage is not behind it, so replaying an earlier stage never moves it
			// back.
			if ((int)GameDefine.nCurStageNumber < GameDefine.StageMexCount) {
				if(GameDefine._playerInfo.PlayerLastmap <= GameDefine.nCurStageNumber)
				{
					ObscuredPrefs.SetInt ("LastStageNum", (int)GameDefine.nCurStageNumber);
					GameDefine._playerInfo.PlayerLastmap = GameDefine.nCurStageNumber;
				}
				GameDefine.SaveStageData (nGrade, (int)fScore);
			}
			GPGSManager.Instance.SendRankScore((long)fScore);
		}
		else {
			// Random.Range with int bounds excludes the upper bound, so role is 0 or 1 and each
			// death sound is picked about half the time.
			int role = UnityEngine.Random.Range(0, 2);
			
			if(role == 0)
			{
				SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.GameOver);
			}
			else
			{
				SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.I_BE_BACK);
			}
		}
		
		if( _scoreLabel != null )       
		{
			// The label counts up to the boosted score. ScoreTweenFinish later adds thousands
			// separators.
			_scoreLabel.GetComponent<TweenCount>().AddCount((int)fScore);
		}
		
		if( _goldLabel != null )
		{
			// The stage coins are floored, added to the saved gold and then zeroed, so a later
			// result does not count them again.
			int nAddCoin = Mathf.FloorToInt(GameDefine.nGetGameCoin);
			_goldLabel.text = GameDefine.GetStringByCurrency(nAddCoin);
			GameDefine._playerInfo.PlayerGameMoney += nAddCoin;
			ObscuredPrefs.SetInt("GameCoin", GameDefine._playerInfo.PlayerGameMoney);
			GameDefine.nGetGameCoin = 0;
		}
		
		if( _maxHitLabel != null )
		{
			_maxHitLabel.text = GameDefine.GetStringByCurrency((int)GameDefine.nMaxComboCount);
		}
		
		if(comboAndPanjung[0] != null)
		{
			comboAndPanjung[0].text = GameDefine.GetStringByCurrency(gm.result.eval_count[(int)EVALUATION.PERFECT] + gm.result.eval_count[(int)EVALUATION.CRITICAL]);
		}
		
		if(comboAndPanjung[1] != null)
		{
			comboAndPanjung[1].text = GameDefine.GetStringByCurrency(gm.result.eval_count[(int)EVALUATION.EXCELLENT]);
		}
		
		if(comboAndPanjung[2] != null)
		{
			//음..(중 개수)
			comboAndPanjung[2].text = GameDefine.GetStringByCurrency(gm.result.eval_count[(int)EVALUATION.GREAT]);
		}
		
		if(comboAndPanjung[3] != null)
		{
			//나쁨(하 개수)
			comboAndPanjung[3].text = GameDefine.GetStringByCurrency(gm.result.eval_count[(int)EVALUATION.GOOD]);
		}
		
		if(comboAndPanjung[4] != null)
		{
			comboAndPanjung[4].text = GameDefine.GetStringByCurrency(gm.result.eval_count[(int)EVALUATION.MISS]);
		}
		
		// The window is activated only after every label is filled.
		NGUITools.SetActive (gameObject, true);
		GameDefine.NewFigureCheck();
	}
	
	public void ScoreTweenFinish(){
		// Expects the label to hold a plain integer as left by the count tween; it re-renders it
		// with thousands separators, so 12345 becomes 12,345.
		_scoreLabel.text = string.Format( "{0:n0}", int.Parse( _scoreLabel.text ) );
	}
	
}
