/*
 * Drives one figure card on a shelf. It fills the name, passive text, health, level and exp bar
 * from GameDefine tables and the player's owned figure. It then picks which of the select,
 * selected and buy buttons to show. ConditionsCheck gates the card behind its unlock rule. A
 * purchase opens the notice box; FigureBuyOK then plays the selection animation and starts the
 * Reset coroutine, which saves ownership, adds the figure to GameDefine._playerInfo and refreshes
 * the card. Each frame, Update enables button colliders only while the card sits inside a fixed
 * horizontal window.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class UiFigureInfoSet : MonoBehaviour {

	public GameObject selectBtn;
	public GameObject buyBtn;
	public GameObject selectedBtn;
	public GameObject LockBG;
	public GameObject targetFigure;
	
	public UILabel healthLabel;
	public UILabel abilityLabel;
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UILabel PriceLabel;
	public UILabel LockText;	
	
	public UIPelnevanBar expBar;
	
	public UIFigureShelf uiFigureShelf;
	public UIPelnevanButton buttonSelect;

	public GameObject _LockAni;
	public UISprite _BG;
	public UISprite _BuyIcon;
	
	public UILabel _SelectButtonText;
	public UILabel _SelectedButtonText;
	public GameObject _FigureGridIcon;
	
	/// <summary>
	/// A value of -1 means no figure is assigned, and OnEnable and Start fill the card only for 0
	/// or more. The value is the key into GameDefine.dicCharacterInfo.
	/// </summary>
	public int index = -1;
	/// <summary>
	/// Set true once ConditionsCheck finds the figure unlocked. Nothing here sets it back to false,
	/// and Update does nothing while it is false.
	/// </summary>
	public bool bCondition = false;
	
	private bool bPossessFigure = false;
	/// <summary>
	/// True from FigureBuyOK until Reset finishes, so that Update leaves the colliders alone during
	/// the purchase animation.
	/// </summary>
	private bool bLockAni = false;
	
	void OnEnable(){
		
		// Refreshes the card every time it is re-enabled, so changes to ownership or selection
		// made while it was hidden show up.
		if(index >= 0){

			SetPigureInfo(index);
		}
	}
	
	void Start () {
		if(index >= 0){
			
			SetPigureInfo(index);
		}
		
		// Sends both select buttons' messages to the shelf object.
		selectBtn.GetComponent<UIPelnevanSendMessage>()._msgTarget = uiFigureShelf.gameObject.transform;
		selectedBtn.GetComponent<UIPelnevanSendMessage>()._msgTarget = uiFigureShelf.gameObject.transform;
	}
	
	public void OnBtnSelect() {
		NGUITools.SetActive(selectBtn, false);
		NGUITools.SetActive(selectedBtn, true);
	}
		
	public void OnBtnBuy() {
		FigureInfo info = GameDefine.dicCharacterInfo[index];

		UIManager.Instance.GetNoticeBox().gameObject.SetActive(true);
		// Opens the notice box with the figure's sale type and price and passes this card along
		// with them.
		UIManager.Instance.GetNoticeBox().BuyFigure( info.bySaleType, info.nSaleCost, this);
	}
	
	public void FigureBuyOK() {
		uiFigureShelf.ShowFigureCollider();
		UIManager.Instance.GetUIComponent<UITopMenu>()._BtnHome.collider.enabled = false;
		bLockAni = true;
		_LockAni.SetActive(true);
		
		string szIdleClip = targetFigure.animation.clip.name;
		// Plays the selection clip once, then queues the figure's default clip so it returns to
		// that clip afterwards.
		targetFigure.animation.Play("Select_Ani");
		targetFigure.animation.PlayQueued(szIdleClip);
		
		// Starts Reset by name, which finishes the purchase after 3.3 seconds.
		StartCoroutine("Reset", 3.3f);
	}
	
	IEnumerator Reset(float ftime) {
		
		// Disabling the buy collider before the wait keeps it from being pressed again while the
		// animation plays.
		buyBtn.GetComponent<BoxCollider>().enabled = false;
		yield return new WaitForSeconds(ftime);
		UIManager.Instance.GetUIComponent<UITopMenu>()._BtnHome.collider.enabled = true;
		_LockAni.SetActive(false);

		UIManager.Instance.TimeNoticePopup(GameDefine.GetLocalText(1), 2.0f);

		FigureInfo info = GameDefine.dicCharacterInfo[index];

		string strFiguerSet = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("MyFigures");

		// MyFigures keeps one character per figure ID, and the character at position nID becomes
		// "1". For example, "0100" with nID 2 becomes "0110". The string must be longer than nID,
		// or Remove throws.
		strFiguerSet = strFiguerSet.Remove(info.nID, 1);
		strFiguerSet = strFiguerSet.Insert(info.nID, "1");

		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("MyFigures", strFiguerSet);
		
		// A new figure starts at level 1 with 0 exp. AddFigure ignores an ID that is already
		// owned.
		GameDefine._playerInfo.AddFigure(new PlayerFigure(info.nID, 1, 0.0f));
				
		SetPigureInfo(index);
		
		bLockAni = false;
		
		uiFigureShelf.OnBtnSelect(buttonSelect);
		
		uiFigureShelf.HideFigureColloder();

	}
	
	void SetPigureInfo(int nIndex) {
		if(GameDefine.dicCharacterInfo.ContainsKey(nIndex)){
			
			FigureInfo info = GameDefine.dicCharacterInfo[nIndex];
			// Stays default unless the figure is owned, and is only read in the owned branches
			// below.
			PlayerFigure pInfo = new PlayerFigure();
		
			bool bCanSelect = ConditionsCheck(info);
			
			if(targetFigure == null) {

				targetFigure = uiFigureShelf._selector._itemList[index].gameObject;
			}

			// A locked card stops here after its lock state is applied, so its labels and buttons
			// keep whatever they showed before.
			targetFigure.GetComponent<UIPelnevanCharacterSelectorItem>().setCondition(bCanSelect);
			
			if(bCanSelect == false) {
				return;
			}

			buttonSelect._nBtnIndex = info.nID;			
			bPossessFigure = GameDefine._playerInfo.IsExistFigure(info.nID);
			if(bPossessFigure){

				pInfo = GameDefine._playerInfo.GetFigureInfo(info.nID);
			}
			
			if(info.bySaleType == (byte)SaleType_Figure.JK_SALETYPE_COIN) {
				_BuyIcon.spriteName = "char_coin";	
			}
			else if(info.bySaleType == (byte)SaleType_Figure.JK_SALETYPE_CASH) {
				_BuyIcon.spriteName = "char_cash";
			}

			
			if(info.byType == 3){
				_FigureGridIcon.SetActive(true);
			}
			else{
				_FigureGridIcon.SetActive(false);
			}
		
			
			// Uses thousands separators, so 12500 becomes "12,500" and 0 becomes "0".
			PriceLabel.text = info.nSaleCost.ToString("###,##0");
			
			if(nameLabel != null) {

				if (GameDefine.bIsKorean) {

					nameLabel.text = info.szCharName;
				}
				else { 
					nameLabel.text = info.szCharName_EN;
				}
			}
			
			if(abilityLabel != null) {
				
				string szTemp =  GameDefine.bIsKorean ? 
							 GameDefine.dicPassiveInfo[info.byPassiveA].szExplainPassive : 
							 GameDefine.dicPassiveInfo[info.byPassiveA].szExplainPassive_EN;
				
				if(bPossessFigure){
					// Level arrays are zero-based. An owned figure at level 3 reads element 2,
					// while an unowned one reads element byLevel - 1 of its table row.
					abilityLabel.text = string.Format(szTemp, GameDefine.dicPassiveInfo[info.byPassiveA].fLevelValue[(int)pInfo._nFigureLevel - 1]);
				}
				else{
					abilityLabel.text = string.Format(szTemp, GameDefine.dicPassiveInfo[info.byPassiveA].fLevelValue[info.byLevel - 1]);
				}
			}
			
			
			if(healthLabel != null) {
				if(bPossessFigure) {
					healthLabel.text = GameDefine.dicFigureTypeInfo[info.byType].nLevelHealth[(int)pInfo._nFigureLevel - 1] + "";
				}
				else {
					healthLabel.text = GameDefine.dicFigureTypeInfo[info.byType].nLevelHealth[info.byLevel - 1] + "";
				}
			}
			
			
			if(levelLabel != null) {
				if(bPossessFigure) {
					levelLabel.text = "Lv." + (int)pInfo._nFigureLevel;
				}
				else {
					levelLabel.text = "Lv.1";
				}
			}
			
			if(expBar != null) {
				if(bPossessFigure) {
					expBar.SetVisibleBar((int)pInfo._nFigureLevel);
				}
				else {
					expBar.SetVisibleBar(0);
				}
			}
			
			_SelectButtonText.text = GameDefine.GetLocalText(5001);
			_SelectedButtonText.text = GameDefine.GetLocalText(5000);
			
		}
		else{
			
			// With no table row, only the grid icon is hidden. The button logic below then runs
			// with bPossessFigure left from the previous call.
			_FigureGridIcon.SetActive(false);
		}
		
		// "014" is the normal background and "010" the highlighted one, used here for the player's
		// current figure.
		_BG.spriteName = "014";
		
		if(bPossessFigure) {
			
			if((int)GameDefine._playerInfo.PlayerSelectFigure == nIndex) {
				
				_BG.spriteName = "010";
				NGUITools.SetActive(selectBtn, false);
				NGUITools.SetActive(selectedBtn, true);
				NGUITools.SetActive(buyBtn, false);
			}
			else {
				NGUITools.SetActive(selectBtn, true);
				NGUITools.SetActive(selectedBtn, false);
				NGUITools.SetActive(buyBtn, false);
			}
		}
		else {
			NGUITools.SetActive(selectBtn, false);
			NGUITools.SetActive(selectedBtn, false);
			NGUITools.SetActive(buyBtn, true);
		}
	}
	
	bool ConditionsCheck(FigureInfo pInfo) {
		
		// Each branch returns true when its rule passes. A failed rule or an unknown lock type
		// falls through to the locked state below.
		if(pInfo.szLockType.Equals("0")) {
			
			bCondition = true;
			LockBG.SetActive(false);
			return true;
		}
		else if(pInfo.szLockType.Equals("stage_normal")) {
			
			// nLockCount is a stage number counted from one, so stage 5 is looked up at index 4.
			if(GameDefine.GetStageData(pInfo.nLockCount - 1).NomalStarCont > 0) {
				bCondition = true;
				LockBG.SetActive(false);
				return true;
			}
		}
		else if(pInfo.szLockType.Equals("stage_hard")) {
		
			if(GameDefine.GetStageData(pInfo.nLockCount - 1).HardStarCont > 0) {
				bCondition = true;
				LockBG.SetActive(false);
				return true;
			}
		}
		else if(pInfo.szLockType.Equals("stage_EXhard")) {
		
			if(GameDefine.GetStageData(pInfo.nLockCount - 1).EXHardStarCont > 0) {
				bCondition = true;
				LockBG.SetActive(false);
				return true;
			}
		}
		else if(pInfo.szLockType.Equals("user_level")) {
			
			// For example, nLockCount 10 unlocks the figure at player level 10 or above.
			if(pInfo.nLockCount <= GameDefine._playerInfo.PlayerLevel) {
				bCondition = true;
				LockBG.SetActive(false);
				return true;
			}
		}
		if(bCondition == false) {
			LockBG.SetActive(true);

			if (GameDefine.bIsKorean) {

				LockText.text = pInfo.szLockText_KR;
			}
			else {

				LockText.text = pInfo.szLockText_EN;
			}
		}
		
		return false;
	}
	
	void Update () {
		if(bLockAni || bCondition == false) {
			return;
		}
		
		if(!bPossessFigure) {
				// Buttons respond only while the card's local x lies strictly between 0 and 190.
				// At exactly 0 or 190 they are off.
				if(transform.localPosition.x > 0 && transform.localPosition.x < 190) {
					if(buyBtn.GetComponent<BoxCollider>().enabled == false) {
						buyBtn.GetComponent<BoxCollider>().enabled = true;
					}
				}
				else {
					if(buyBtn.GetComponent<BoxCollider>().enabled) {
						buyBtn.GetComponent<BoxCollider>().enabled = false;
					}
				}
			
			
			return;
		}
		
		if(selectBtn.activeInHierarchy) {
				if(transform.localPosition.x > 0 && transform.localPosition.x < 190) {
					if(_BG.spriteName.Equals("010") == false) {
						_BG.spriteName = "010";
					}
					if(buttonSelect._enableColor != Color.white) {
						buttonSelect.SetColor(Color.white);
					}
					if(selectBtn.GetComponent<BoxCollider>().enabled == false) {
						selectBtn.GetComponent<BoxCollider>().enabled = true;
					}
				}
				else {
					// The switch to gray and the normal background runs only while the collider is
					// still on, so it happens once as the card leaves the window.
					if(selectBtn.GetComponent<BoxCollider>().enabled) {
						if(_BG.spriteName.Equals("014") == false) {
							_BG.spriteName = "014";
						}
						if(buttonSelect._enableColor != Color.gray) {
							buttonSelect.SetColor(Color.gray);
						}
						selectBtn.GetComponent<BoxCollider>().enabled = false;
					}
				}
		}
		else {
			// If another figure has become the player's choice, the card goes back to showing the
			// select button.
			if(((int)GameDefine._playerInfo.PlayerSelectFigure) != index) {
				NGUITools.SetActive(selectBtn, true);
				NGUITools.SetActive(selectedBtn, false);
				NGUITools.SetActive(buyBtn, false);
			}
		}
	}
}

/// <summary>
/// An owned figure's ID, level and exp, stored in the anti-cheat obscured types so the values are
/// kept encrypted in memory.
/// </summary>
public struct PlayerFigure {
    public ObscuredInt _nFigureID;
    public ObscuredInt _nFigureLevel;
    public ObscuredFloat _fFigureExp;
	
	public PlayerFigure(int nID, int nLv, float fExp) {
        _nFigureID = nID;
        _nFigureLevel = nLv;
        _fFigureExp = fExp;
    }
}
