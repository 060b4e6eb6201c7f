/*
 * Shows the pre-game panel for one stage. It fills in the titles, unlocks the difficulty buttons
 * from the player's clear counts and the previous stage's stars, and shows the music level, play
 * time, three mission texts and earned stars for the selected level. _nStageLevel is the shared
 * selection: SetStageInfo and OnSelectorAction write it, and OnBtnGameStart reads it. Starting
 * charges a fee for the level from ObscuredPrefs, writes the stage and level into GameDefine,
 * plays the exit animations, and then a coroutine swaps the world map for the loading screen.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIStartPanel : MonoBehaviour {

	public UILabel[] missionExplain;
	public UILabel StageTitle;
	public UILabel BestScore;
	public UILabel MusicTitle;
	public UILabel MusicLevel;
	public UILabel MusicPlayTime;
	public GameObject EasyButton;
	public GameObject NomalButton;
	public GameObject HardButton;
	public GameObject[] ClearStar;
	public GameObject ResultBG;
	public GameObject ExitButton;
	public GameObject HardCoinDel;
	public GameObject EHardMoneyDel;
	/// <summary>
	/// Stage ID used as the key into GameDefine's stage tables; set only by SetStageInfo.
	/// </summary>
	private int _nStageNum;
	/// <summary>
	/// Selected difficulty as a GameDefine.eStageLevel value; the default comes from SetStageInfo
	/// and button presses change it through OnSelectorAction.
	/// </summary>
	private int _nStageLevel;
	private StageInfoData _StageData;
	private StageData _StageInfo;
	/// <summary>
	/// Guard against a second start tap; it goes back to false when a fee cannot be paid so the
	/// player can try again.
	/// </summary>
	private bool _isGameStart;

	private void SetStageInfo(int nStageID)
	{
		_nStageNum = nStageID;
		_isGameStart = false;
		_StageInfo=GameDefine.dicStageInfoData[nStageID];

		
		StageTitle.text=GameDefine.bIsKorean ? _StageInfo.StageName : _StageInfo.StageName_EN;
		MusicTitle.text=GameDefine.bIsKorean ? _StageInfo.MusicName : _StageInfo.MusicName_EN;

		_StageData = GameDefine.GetStageData(_nStageNum);
		// The fee animators stay off here and are only switched on in OnBtnGameStart once the fee
		// has been taken.
		HardCoinDel.GetComponent<Animator>().enabled=false;
		EHardMoneyDel.GetComponent<Animator>().enabled=false;
		ResultBG.GetComponent<Animator>().enabled=true;
		ResultBG.GetComponent<Animator>().SetTrigger("StartAni");
		ExitButton.GetComponent<Animator>().SetTrigger("StartAni");

		
		// NomalButton unlocks once NomalClearCount reaches StageMexCount. Stage 0 needs nothing
		// more; any later stage also needs at least one HardStarCont on the stage before it. While
		// unlocked, the default level is HARD.
		if(GameDefine._playerInfo.NomalClearCount>=GameDefine.StageMexCount)
		{
			if(_nStageNum==0)
			{
				NomalButton.gameObject.collider.enabled=true;
				NomalButton.transform.FindChild("Lock").gameObject.SetActive(false);
				_nStageLevel=GameDefine.eStageLevel.HARD;
				NomalButton.GetComponent<UIPelnevanButton>().isEnabled=true;
				NomalButton.GetComponent<UIPelnevanButton>().OnGroupAction();
			}
			else
			{
				if(GameDefine.GetStageData(_nStageNum-1).HardStarCont>0)
				{
					NomalButton.gameObject.collider.enabled=true;
					NomalButton.transform.FindChild("Lock").gameObject.SetActive(false);
					_nStageLevel=GameDefine.eStageLevel.HARD;
					NomalButton.GetComponent<UIPelnevanButton>().isEnabled=true;
					NomalButton.GetComponent<UIPelnevanButton>().OnGroupAction();
				}
				else
				{
					NomalButton.gameObject.collider.enabled=false;
					NomalButton.transform.FindChild("Lock").gameObject.SetActive(true);
					_nStageLevel=GameDefine.eStageLevel.NOMAL;
					EasyButton.GetComponent<UIPelnevanButton>().isEnabled=true;
					EasyButton.GetComponent<UIPelnevanButton>().OnGroupAction();
				}
			}
		}
		else
		{
			NomalButton.gameObject.collider.enabled=false;
			NomalButton.transform.FindChild("Lock").gameObject.SetActive(true);
			_nStageLevel=GameDefine.eStageLevel.NOMAL;
			EasyButton.GetComponent<UIPelnevanButton>().isEnabled=true;
			EasyButton.GetComponent<UIPelnevanButton>().OnGroupAction();
		}

		// This check is independent of the block above and runs after it, so once unlocked it
		// overwrites _nStageLevel with EXTREEME. The panel therefore opens on the highest unlocked
		// level.
		if(GameDefine._playerInfo.HardClearCount>=GameDefine.StageMexCount)
		{
			HardButton.gameObject.collider.enabled=true;
			HardButton.transform.FindChild("Lock").gameObject.SetActive(false);
			_nStageLevel=GameDefine.eStageLevel.EXTREEME;
			HardButton.GetComponent<UIPelnevanButton>().isEnabled=true;
			HardButton.GetComponent<UIPelnevanButton>().OnGroupAction();
		}
		else
		{
			HardButton.gameObject.collider.enabled=false;
			HardButton.transform.FindChild("Lock").gameObject.SetActive(true);
		}

		// Fills the labels and stars for the default level chosen above, using _StageInfo and
		// _StageData loaded at the top.
		SetStageData(_nStageLevel);
		ClearStarSetting(_nStageLevel);
		BestScore.text=GameDefine.GetStringByCurrency((int)_StageData.BestScore);
	}
	public void HideAndShowPanel()
	{
		ExitButton.GetComponent<Animator>().SetTrigger("BackAni");
		ResultBG.GetComponent<Animator>().SetTrigger("BackAni");
		// The string name must match the coroutine method exactly.
		StartCoroutine("GameCloseAni");
	}

	public void OnBtnGameStart()
	{
		// A second tap is ignored while a start is already under way.
		if(_isGameStart)
			return;

		_isGameStart=true;
		if(_nStageLevel==GameDefine.eStageLevel.HARD)
		{
			// HARD costs 500 coins; a balance of exactly 500 passes and leaves 0.
			if(ObscuredPrefs.GetInt("GameCoin")<500)
			{
				UIManager.Instance.ShowNoticePopup(10);
				_isGameStart=false;
				return;
			}
			else
			{
				// The fee goes to both the player info and the prefs. For example, 1200 coins
				// become 700 in each.
				GameDefine._playerInfo.PlayerGameMoney=(ObscuredInt)(ObscuredPrefs.GetInt("GameCoin")-500);
				ObscuredPrefs.SetInt("GameCoin",GameDefine._playerInfo.PlayerGameMoney);
			}
		}

		if(_nStageLevel==GameDefine.eStageLevel.EXTREEME)
		{
			// EXTREEME costs 2 units of MyCash. A balance of 1 shows notice 9 and re-enables the
			// start button; a balance of 5 leaves 3.
			int nExFee = 2;

			if(ObscuredPrefs.GetInt("MyCash")==0 || ObscuredPrefs.GetInt("MyCash") < nExFee )
			{
				UIManager.Instance.ShowNoticePopup(9);
				_isGameStart=false;
				return;
			}
			else
			{
				GameDefine._playerInfo.PlayerGameCash=(ObscuredInt)(ObscuredPrefs.GetInt("MyCash")-nExFee);
				ObscuredPrefs.SetInt("MyCash",GameDefine._playerInfo.PlayerGameCash);
			}
		}

		if(GameDefine.bPlayerDie)
		{
			GameDefine.bPlayerDie=false;
		}

		// WaitForSeconds in GameStartAni runs on scaled time, so with timeScale left at 0 the
		// coroutine would never move past its first wait.
		if(Time.timeScale==0f || Time.timeScale!=1f)
		{
			Time.timeScale = 1f;
		}
		GameDefine.nCurStageNumber = (ObscuredInt)_nStageNum;
		GameDefine.nCurStageLevel = (ObscuredInt)_nStageLevel;
		// The last played stage is saved only once HardClearCount has reached StageMexCount.
		if(GameDefine._playerInfo.HardClearCount>=GameDefine.StageMexCount)
		{
			GameDefine._playerInfo.PlayerLastPlayStage=GameDefine.nCurStageNumber;
			ObscuredPrefs.SetInt("LastPlayStage",GameDefine.nCurStageNumber);
		}
		
		if(GameDefine.nCurStageLevel==GameDefine.eStageLevel.HARD)
		{
			HardCoinDel.GetComponent<Animator>().enabled=true;
		}
		if(GameDefine.nCurStageLevel==GameDefine.eStageLevel.EXTREEME)
		{
			EHardMoneyDel.GetComponent<Animator>().enabled=true;
		}
		ExitButton.GetComponent<Animator>().SetTrigger("BackAni");
		ResultBG.GetComponent<Animator>().SetTrigger("BackAni");
		StartCoroutine("GameStartAni");
	}

	/// <summary>
	/// The first 0.5 s lets the BackAni triggers play before the top menu and world map are hidden.
	/// The second wait comes before the loading UI is shown. The panel deactivates itself last,
	/// because deactivating the GameObject stops its coroutines.
	/// </summary>
	private IEnumerator GameStartAni()
	{
		yield return new WaitForSeconds(0.5f);
		SFXController.Instance.StopBGM();
		UIManager.Instance.HideUI(UIManager.eUI.UI_TopMenu);
		UIManager.Instance.HideUI(UIManager.eUI.UI_WorldMap);
		yield return new WaitForSeconds(0.5f);
		UIManager.Instance.ShowUI(UIManager.eUI.UI_GameLoading);
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Waits for the BackAni animations, restores the world-map character, then deactivates the
	/// panel.
	/// </summary>
	private IEnumerator GameCloseAni()
	{
		yield return new WaitForSeconds(0.8f);
		UIManager.Instance.GetUIComponent<UIWorldMap>().Show3DChar();
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Takes the button's _nBtnIndex directly as the level, so each button's index must equal its
	/// eStageLevel value.
	/// </summary>
	private void OnSelectorAction(UIPelnevanButton btn)
	{
		_nStageLevel=btn._nBtnIndex;
		SetStageData(_nStageLevel);
		ClearStarSetting(_nStageLevel);
	}

	/// <summary>
	/// NOMAL reads missions 1–3 and HARD reads 4–6. Any other value falls through to 7–9 and the EX
	/// texts. missionExplain needs at least three labels, and each mission ID must be a key in
	/// dicStageMissionInfo.
	/// </summary>
	private void SetStageData(int nLevel)
	{
		if(nLevel==GameDefine.eStageLevel.NOMAL)
		{
			MusicLevel.text=_StageInfo.NoteLevel_NM;
			MusicPlayTime.text=_StageInfo.MusicNomalTime;

			//mission 1
			int nMissionID = GameDefine.dicStageInfo[_nStageNum].nMission1; //easy mission 1
			missionExplain[0].text=GameDefine.bIsKorean ? GameDefine.dicStageMissionInfo[nMissionID].szScript : GameDefine.dicStageMissionInfo[nMissionID].szScript_EN;
			//mission 2
			nMissionID = GameDefine.dicStageInfo[_nStageNum].nMission2; //easy mission 2
			missionExplain[1].text=GameDefine.bIsKorean ? GameDefine.dicStageMissionInfo[nMissionID].szScript : GameDefine.dicStageMissionInfo[nMissionID].szScript_EN;
			//mission 3
			nMissionID = GameDefine.dicStageInfo[_nStageNum].nMission3; //easy mission 3
			missionExplain[2].text=GameDefine.bIsKorean ? GameDefine.dicStageMissionInfo[nMissionID].szScript : GameDefine.dicStageMissionInfo[nMissionID].szScript_EN;
		}
		else if(nLevel==GameDefine.eStageLevel.HARD)
		{
			MusicLevel.text=_StageInfo.NoteLevel_HD;
			MusicPlayTime.text=_StageInfo.MusicHardTime;

			//mission 1
			int nMissionID = GameDefine.dicStageInfo[_nStageNum].nMission4; //hard mission 1
			missionExplain[0].text=GameDefine.bIsKorean ? GameDefine.dicStageMissionInfo[nMissionID].szScript : GameDefine.dicStageMissionInfo[nMissionID].szScript_EN;
			//mission 2
			nMissionID = GameDefine.dicStageInfo[_nStageNum].nMission5; //hard mission 2
			missionExplain[1].text=GameDefine.bIsKorean ? GameDefine.dicStageMissionInfo[nMissionID].szScript : GameDefine.dicStageMissionInfo[nMissionID].szScript_EN;
			//mission 3
			nMissionID = GameDefine.dicStageInfo[_nStageNum].nMission6; //hard mission 3
			missionExplain[2].text=GameDefine.bIsKorean ? GameDefine.dicStageMissionInfo[nMissionID].szScript : GameDefine.dicStageMissionInfo[nMissionID].szScript_EN;
		}
		else
		{
			MusicLevel.text=_StageInfo.NoteLevel_EX;
			MusicPlayTime.text=_StageInfo.MusicExHardTime;
			//mission 1
			int nMissionID = GameDefine.dicStageInfo[_nStageNum].nMission7; //ex-hard mission 1
			missionExplain[0].text=GameDefine.bIsKorean ? GameDefine.dicStageMissionInfo[nMissionID].szScript : GameDefine.dicStageMissionInfo[nMissionID].szScript_EN;
			//mission 2
			nMissionID = GameDefine.dicStageInfo[_nStageNum].nMission8; //ex-hard mission 2
			missionExplain[1].text=GameDefine.bIsKorean ? GameDefine.dicStageMissionInfo[nMissionID].szScript : GameDefine.dicStageMissionInfo[nMissionID].szScript_EN;
			//mission 3
			nMissionID = GameDefine.dicStageInfo[_nStageNum].nMission9; //ex-hard mission 3
			missionExplain[2].text=GameDefine.bIsKorean ? GameDefine.dicStageMissionInfo[nMissionID].szScript : GameDefine.dicStageMissionInfo[nMissionID].szScript_EN;
		}
	}

	/// <summary>
	/// Sets all three star sprites to the level's sprite and shows the first ownStar of them. For
	/// example, ownStar 2 shows stars 0 and 1 and hides 2, 0 hides all three, and any value of 3 or
	/// more shows all three.
	/// </summary>
	private void ClearStarSetting(int nStageLevel)
	{
		string szStarSprite= string.Empty;
		int ownStar = 0;

		if(nStageLevel==GameDefine.eStageLevel.NOMAL)
		{
			szStarSprite="hon_inplay_59";
			ownStar=(int)_StageData.NomalStarCont;
		}
		else if(nStageLevel==GameDefine.eStageLevel.HARD)
		{
			szStarSprite="hon_inplay_58";
			ownStar=(int)_StageData.HardStarCont;
		}
		else
		{
			szStarSprite="hon_inplay_26";
			ownStar=(int)_StageData.EXHardStarCont;
		}

		for(int i=0; i<3; i++)
		{
			ClearStar[i].GetComponent<UISprite>().spriteName=szStarSprite;
			if(i+1 <= ownStar)
			{
				ClearStar[i].SetActive(true);
			}
			else
			{
				ClearStar[i].SetActive(false);
			}
		}

	}
}
