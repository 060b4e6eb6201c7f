/*
 * Shows the non-stop mode result screen and applies its rewards. StartResult adds the level bonus
 * percent to the score and fills the judgement labels. It then credits and saves the run's coins,
 * adds experience from music time and note level, animates the experience bar and advances the
 * level at a threshold. The object is activated last. ScoreTweenFinish reformats the score after
 * its count tween, and OnClickOK clears the non-stop flags and loads the ShowTime or WaitingRoom
 * scene.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class UINonStopResult : UIBase
{
	/// <summary>
	/// Indexed by LabelType up to Bonus; a null slot only skips that label's update.
	/// </summary>
	public UILabel[] _Labels;

	public UISprite _Exp;

	public GameObject _LevelupEffect;

	private enum LabelType
	{
		Score, 		
		Combo,
		Perfect,
		Excellent,
		Great,
		Good,
		Miss,
		Gold,
		Bonus,
		Max
	}
	
	public override void Show()
	{
		if(false == _bInitialized)
			Initialize();
	}


	public override void Hide()
	{
		NGUITools.SetActive( gameObject, false );		
	}


	public override void Initialize()
	{
		_bInitialized = true;
	}

	public void OnClickOK()
	{
		StopAllCoroutines();
		UIManager.Instance.HideUI( UIManager.eUI.UI_NonStopResult );		
		GameDefine.bStopScroll = true;
		GameDefine.bISNonStopMode = false;
		// For show time, UIGame is marked uninitialized and the stage is set past StageMexCount.
		// The notice box's flag is also set so its next close goes to the lobby.
		if(GameDefine.goShowTime)
		{
			UIManager.Instance.HideUI( UIManager.eUI.UI_Game );
			UIManager.Instance.GetUIComponent<UIGame>()._bInitialized = false;
			GameDefine.goShowTime = false;			
			GameDefine.nCurStageNumber = GameDefine.StageMexCount+1;
			GameDefine.nCurStageLevel = GameDefine.eStageLevel.NOMAL;
			UIManager.Instance.GetNoticeBox().SetShowTimeZone(true);
			Application.LoadLevel("ShowTime");
		}
		else
		{
			Application.LoadLevel("WaitingRoom");
		}
		GC.Collect();
	}

	public void StartResult(GameManager gm, float fScore, ref FigureInfo figureInfo)
	{
		int nBonusPer = GameDefine.dicUserLevelInfo[(byte)(int)GameDefine._playerInfo.PlayerLevel].nBonusScore;

		if(_Labels[(int)LabelType.Bonus] != null)
			_Labels[(int)LabelType.Bonus].text = string.Format("Level Bonus {0}%", nBonusPer);

		// Example: 1000 points with a 10% bonus gives 1000 + 1000*10*0.01 = 1100. The int cast
		// below truncates any fraction before the tween and GPGSManager.SendNonStopScore.
		fScore += ( fScore * nBonusPer * 0.01f);
		if(_Labels[(int)LabelType.Score] != null)
		{
			int getScore = (int)fScore;
			_Labels[(int)LabelType.Score].GetComponent<TweenCount>().AddCount(getScore);

			GPGSManager.Instance.SendNonStopScore(getScore);
		}

		if(_Labels[(int)LabelType.Combo] != null)
			_Labels[(int)LabelType.Combo].text = GameDefine.GetStringByCurrency((int)GameDefine.nMaxComboCount);
		
		if(_Labels[(int)LabelType.Perfect] != null)
			_Labels[(int)LabelType.Perfect].text = GameDefine.GetStringByCurrency(gm.result.eval_count[(int)EVALUATION.PERFECT] + gm.result.eval_count[(int)EVALUATION.CRITICAL]);
		
		if(_Labels[(int)LabelType.Excellent] != null)
			_Labels[(int)LabelType.Excellent].text = GameDefine.GetStringByCurrency(gm.result.eval_count[(int)EVALUATION.EXCELLENT]);
		
		if(_Labels[(int)LabelType.Great] != null)
			_Labels[(int)LabelType.Great].text = GameDefine.GetStringByCurrency(gm.result.eval_count[(int)EVALUATION.GREAT]);
		
		if(_Labels[(int)LabelType.Good] != null)
			_Labels[(int)LabelType.Good].text = GameDefine.GetStringByCurrency(gm.result.eval_count[(int)EVALUATION.GOOD]);
		
		if(_Labels[(int)LabelType.Miss] != null)
			_Labels[(int)LabelType.Miss].text = GameDefine.GetStringByCurrency(gm.result.eval_count[(int)EVALUATION.MISS]);
		
		// Coins are credited only when the Gold label exists: floored, added, saved as GameCoin,
		// then zeroed so a later call cannot credit them again.
		if(_Labels[(int)LabelType.Gold] != null)
		{
			int addCoin = Mathf.FloorToInt(GameDefine.nGetGameCoin);
			_Labels[(int)LabelType.Gold].text = GameDefine.GetStringByCurrency(addCoin);			
			GameDefine._playerInfo.PlayerGameMoney += addCoin;
			ObscuredPrefs.SetInt( "GameCoin", GameDefine._playerInfo.PlayerGameMoney);					
			GameDefine.nGetGameCoin = 0;
		}
		
		// maxLv is the next level, clamped to the table's Count. The bar shows progress between
		// the thresholds at maxLv-1 and maxLv; thresholds 100 and 250 with 160 exp give
		// (160-100)/(250-100) = 0.4.
		byte maxLv = (byte)(GameDefine._playerInfo.PlayerLevel + 1);
		if(maxLv >= GameDefine.dicUserLevelInfo.Count)
			maxLv = (byte)GameDefine.dicUserLevelInfo.Count;			

		if(_Exp != null)
		{
			int maxExp = GameDefine.dicUserLevelInfo[maxLv].nExp - GameDefine.dicUserLevelInfo[(byte)(maxLv-1)].nExp;
			int curExp = (int)GameDefine._playerInfo.PlayerExp - GameDefine.dicUserLevelInfo[(byte)(maxLv-1)].nExp;

			float per = (float)curExp/(float)maxExp;			
			_Exp.fillAmount = per;

			// Exp is awarded only below level Count: music time times 1 + 0.5*(note level-1), so
			// 60 seconds at note level 3 gives 120.
			if(GameDefine._playerInfo.PlayerLevel < GameDefine.dicUserLevelInfo.Count)
			{
				float noteSpeed = 1f + 0.5f*(gm.GetNoteLevel()-1);
				float fAddExp = gm.GetBGMManager().GetCurMusicTime() * noteSpeed;

				// A passive id of 17 raises the gain by that passive's level value as a percent,
				// read via the figureInfo argument.
				if(gm.figureInfo.byPassiveA == 17)
				{
					float fAddValue = fAddExp * (GameDefine.dicPassiveInfo[figureInfo.byPassiveA].fLevelValue[figureInfo.byLevel-1]*0.01f);
					fAddExp += fAddValue;
				}

				GameDefine._playerInfo.PlayerExp += Mathf.FloorToInt(fAddExp);
				ObscuredPrefs.SetInt( "PlayerExp", GameDefine._playerInfo.PlayerExp);			
				
				if(GameDefine._playerInfo.PlayerExp < GameDefine.dicUserLevelInfo[maxLv].nExp)
				{
					int refreshMaxExp = GameDefine.dicUserLevelInfo[maxLv].nExp - GameDefine.dicUserLevelInfo[(byte)(maxLv-1)].nExp;
					int refreshcurExp = (int)GameDefine._playerInfo.PlayerExp - GameDefine.dicUserLevelInfo[(byte)(maxLv-1)].nExp;
					
					float refreshper = (float)refreshcurExp/(float)refreshMaxExp;
					
					TweenSpriteFillAmount.Begin(_Exp.gameObject, 0.5f, refreshper);							
				}
				else if(GameDefine._playerInfo.PlayerExp >= GameDefine.dicUserLevelInfo[maxLv].nExp)
				{
					GameDefine._playerInfo.PlayerLevel = maxLv;
					ObscuredPrefs.SetInt( "PlayerLv", GameDefine._playerInfo.PlayerLevel);
					
					if(maxLv >= GameDefine.dicUserLevelInfo.Count)
					{
						GameDefine._playerInfo.PlayerExp = GameDefine.dicUserLevelInfo[(byte)GameDefine.dicUserLevelInfo.Count].nExp;
						ObscuredPrefs.SetInt( "PlayerExp", GameDefine._playerInfo.PlayerExp);

						TweenSpriteFillAmount.Begin(_Exp.gameObject, 0.5f, 1f);							
					}
					else
					{
						_Exp.fillAmount = 0;
						int refreshMaxExp = GameDefine.dicUserLevelInfo[(byte)(maxLv+1)].nExp - GameDefine.dicUserLevelInfo[maxLv].nExp;
						int refreshcurExp = (int)GameDefine._playerInfo.PlayerExp - GameDefine.dicUserLevelInfo[maxLv].nExp;
						
						float refreshper = (float)refreshcurExp/(float)refreshMaxExp;					

						TweenSpriteFillAmount.Begin(_Exp.gameObject, 0.5f, refreshper);							
					}
					
					// Runs on UIManager, so StopAllCoroutines in OnClickOK does not cut the effect
					// short.
					UIManager.Instance.StartCoroutine("LevelupEffect", _LevelupEffect);
				}
			}
		}
				
		NGUITools.SetActive(gameObject, true);
	}

	public void ScoreTweenFinish()
	{
		// Rewrites the tweened plain integer with group separators, e.g. 1234567 becomes 1,234,567
		// under a comma-grouping culture.
		_Labels[(int)LabelType.Score].text = string.Format("{0:n0}", int.Parse(_Labels[(int)LabelType.Score].text));
	}


}
