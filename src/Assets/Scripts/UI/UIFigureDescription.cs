/*
 * Shows a detail panel for one character figure or one pet, filling labels with current and
 * next-level values and placing a 3D model of it on a shared display stand in the UI layer.
 * Callers pick the mode with SetPigureDescription or SetPetsDescription, which record the ID and
 * the _bFigure flag that OnBtnLevelUp and OnBtnBack later read. A level-up charges the coin
 * balance kept in ObscuredPrefs, raises the level through the player info, redraws the labels and
 * bumps one digit in a saved per-ID grade string. Hide removes the figure model and OnBtnBack
 * removes the pet model before returning to the shelf that matches the mode.
 */
using UnityEngine;
using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIFigureDescription : UIBase
{
	//캐릭터명
	public UILabel _healthLabel;
	/// <summary>
	/// _healthLabel and _abilityLable show the current level's values.
	/// </summary>
	public UILabel _abilityLable;

	/// <summary>
	/// These show the next level's values; at level 8 or higher they repeat the current ones.
	/// </summary>
	public UILabel _healthLabel1;
	public UILabel _abilityLable1;

	public UILabel _nameLabel;
	//캐릭터레벨
	public UILabel _levelLabel;
	//캐릭터설명서
	public UILabel _SkillScript;
	//캐릭터 설명서
	public UILabel _IntroScript;
	//캐릭터 가격
	public UILabel _LevelPrice;
	//캐릭터 도감 만렙보상 이름
	public UILabel _FullLevelGift;
	//캐릭터 도감 만렙보상 이미지
	public UISprite _FullLevelIcon;

	/// <summary>
	/// Given the level number, or 1 when the figure is not owned.
	/// </summary>
	public UIPelnevanBar _expBar;
	public Transform _figureRootTrans;
	public Transform _PetRootTrans;
	public Transform _propRootTrans;
	public GameObject _levelUpEffect;
	/// <summary>
	/// Grade stars: pets light only the one at grade-1, figures turn all of them off.
	/// </summary>
	public GameObject[] _PetGrid;


	/// <summary>
	/// Model spawned by SetPigureDescription and destroyed in Hide; _petGo is destroyed in
	/// OnBtnBack instead.
	/// </summary>
	private GameObject _figureGo;
	private GameObject _petGo;
	/// <summary>
	/// Stand prop created on first use and kept for both figure and pet views.
	/// </summary>
	private GameObject _figureBottom;

	private int _figureID;
	private int _PetID;
	/// <summary>
	/// True in figure mode, false in pet mode; it picks the branch OnBtnLevelUp runs and the shelf
	/// OnBtnBack returns to.
	/// </summary>
	private bool _bFigure;

	public override void Show ()
	{
		NGUITools.SetActive(gameObject, true);
		if( !_bInitialized )
			Initialize();
	}

	public override void Hide ()
	{
		if( _figureGo != null )
			Destroy(_figureGo);

		// With both IDs at -1, a later level-up press stops before changing any level or grade
		// data.
		_figureID = -1;
		_PetID = -1;
		// Turns the model root back to its 180-degree facing so the next model starts from the
		// same view.
		_figureRootTrans.localRotation = Quaternion.Euler( new Vector3( 0.0f, 180.0f, 0.0f ) );
		NGUITools.SetActive(gameObject, false);
	}

	public override void Initialize ()
	{
		_bInitialized = true;
	}

    void OnBtnBack()
	{
		// While the tutorial guard object exists, leaving saves tutorial step 15 and removes the
		// guard.
		GameObject petguard = GameObject.FindGameObjectWithTag("PetGuard");
		if(petguard != null)
		{
			GameDefine.nTutorial = 15;
			ObscuredPrefs.SetInt("Tutorial", 15);
			DestroyObject(petguard);
		}

		// Turns off the effect in case LevelUpDelay has not hidden it yet.
		_levelUpEffect.SetActive( false );

		UIManager.Instance.HideUI(UIManager.eUI.UI_FigureDescription);
		UIManager.Instance.ScreenFade(.15f);
		// The figure model is left for Hide to destroy; the pet model is destroyed here because
		// Hide does not touch it.
		if(_bFigure)
			UIManager.Instance.ShowUI(UIManager.eUI.UI_FigureShelf);
		else
		{
			Destroy(_petGo);
			UIManager.Instance.ShowUI(UIManager.eUI.UI_PetShelf);
		}

		WaitingRoomReactionController controller = GameObject.Find("WaitingRoomReaction").GetComponent<WaitingRoomReactionController>();
	}

	void OnBtnLevelUp()
	{
		// These are the two non-numeric texts FigureinfoSet and PetinfoSet write, so returning
		// here keeps int.Parse below from seeing them.
		if(_LevelPrice.text.Equals("MAX") || _LevelPrice.text.Equals("--"))
			return;

		GameObject petguard = GameObject.FindGameObjectWithTag("PetGuard");
		if(petguard != null)
		{
			GameDefine.nTutorial = 12;
			ObscuredPrefs.SetInt("Tutorial", 12);
			DestroyObject(petguard);
		}

		//가격검사
		string strCost = _LevelPrice.text.Replace(",", string.Empty);

		// When the stored coin balance is below the cost, notice popup 10 is shown and nothing is
		// charged.
		if(ObscuredPrefs.GetInt("GameCoin") < int.Parse(strCost))
		{
			UIManager.Instance.ShowNoticePopup(10);
			return;
		}

		//가격차감
		GameDefine._playerInfo.PlayerGameMoney = ObscuredPrefs.GetInt("GameCoin") - int.Parse(strCost);
		ObscuredPrefs.SetInt("GameCoin", GameDefine._playerInfo.PlayerGameMoney);
		SFXController.Instance.PlayInteractionSound( SFXController.eSoundType.UpgradeLevelUp );

		//진행상황을 체크하여 업데이트하고 UI최신화
		if(_bFigure)
		{
			if(_figureID == -1)
				return;

			// The level is raised before FigureinfoSet so the redrawn labels, bar and price show
			// the new level.
			GameDefine._playerInfo.FigureLevelup(_figureID);
			FigureinfoSet(_figureID);
			
			// "MyFigures" holds one digit per figure at the position equal to its ID; with "1231"
			// and ID 2, digit 3 becomes 4 and "1241" is saved, and a digit of 8 is left as is.
			string FigInfo = ObscuredPrefs.GetString("MyFigures");
			int nGrade = int.Parse(FigInfo.Substring(_figureID, 1));
			if( nGrade < 8 ) //8은 최고레벨
			{
				nGrade += 1;
				FigInfo = FigInfo.Remove(_figureID, 1);	
				FigInfo = FigInfo.Insert(_figureID, nGrade.ToString());
				ObscuredPrefs.SetString("MyFigures", FigInfo);
				
				// Plays the select clip once, then queues the model's default clip to resume after
				// it.
				string clipName = _figureGo.animation.animation.clip.name;
				_figureGo.animation.Play("Select_Ani");	
				_figureGo.animation.PlayQueued(clipName);	
				
				_levelUpEffect.SetActive( true );
				// Started by name; the effect stays on for one second.
				StartCoroutine("LevelUpDelay", 1.0f);
			}
		}
		else
		{
			if(_PetID == -1)
				return;

			// Mirrors the figure path, using the digit in "MyPets" and the Animator's "Skill" flag
			// instead of clip playback.
			GameDefine._playerInfo.MyPetLevelup(_PetID);
			PetinfoSet(_PetID);			

			string petsInfo = ObscuredPrefs.GetString("MyPets");
			int nGrade = int.Parse(petsInfo.Substring(_PetID, 1));
			if( nGrade < 8 ) //8은 최고레벨
			{
				nGrade += 1;
				petsInfo = petsInfo.Remove(_PetID, 1);	
				petsInfo = petsInfo.Insert(_PetID, nGrade.ToString());
				ObscuredPrefs.SetString("MyPets", petsInfo);
				
				_petGo.GetComponent<Animator>().SetBool("Skill", true);

				_levelUpEffect.SetActive( true );
				StartCoroutine("LevelUpDelay", 1.0f);
			}
		}
	}
	
	/// <summary>
	/// Hides the level-up effect after duration seconds.
	/// </summary>
	IEnumerator LevelUpDelay(float duration)
	{
		yield return new WaitForSeconds( duration );
		_levelUpEffect.SetActive( false );
	}

	/// <summary>
	/// The ID is stored even when dicCharacterInfo has no entry for it; then no labels, model or
	/// mode change happen.
	/// </summary>
	public void SetPigureDescription(int nFigureID)
	{
		_figureID = nFigureID;
		if (GameDefine.dicCharacterInfo.ContainsKey(nFigureID))
		{
			FigureinfoSet(nFigureID);
			FigureInfo info = GameDefine.dicCharacterInfo[nFigureID];
			PlayerFigure figInfo = GameDefine._playerInfo.GetFigureInfo(nFigureID);
			_bFigure = true;
			
			// ID 7 loads "Prefabs/Characters/Character_07".
			string prefabName = string.Format("Prefabs/Characters/Character_{0}", info.nID.ToString("00"));
			
			_figureGo = Instantiate(Resources.Load(prefabName) as GameObject) as GameObject;
			_figureGo.transform.parent = _figureRootTrans;
			_figureGo.transform.localPosition = Vector3.zero;
			_figureGo.transform.localRotation = Quaternion.identity;
			_figureGo.transform.localScale = Vector3.one * 0.5f;
			// The model sits at the root origin at half scale, on the GameUI layer like the rest
			// of the panel.
			NGUITools.SetLayer(_figureGo, LayerMask.NameToLayer("GameUI"));
			
			if(_figureBottom == null)
			{
				_figureBottom = Instantiate(Resources.Load("Prefabs/Characters/Prop")) as GameObject;
				_figureBottom.transform.parent = _propRootTrans;
				_figureBottom.transform.localPosition = new Vector3(0.0f, -0.09f, 0.0f);
				_figureBottom.transform.localRotation = Quaternion.Euler( new Vector3( -81.0f, 0.0f, 0.0f ) );
				_figureBottom.transform.localScale = Vector3.one;
				NGUITools.SetLayer(_figureBottom, LayerMask.NameToLayer("GameUI"));
			}

			// Starts the default clip only if the prefab has an Animation component.
			Animation getAnim = _figureGo.GetComponent<Animation>();
			if( getAnim != null )
			{
				getAnim.Play();
			}
		}
	}
	
	/// <summary>
	/// Fills the panel for a figure; levels are 1-based while the value tables are 0-based, and an
	/// unowned figure shows level 1 values and a "--" price.
	/// </summary>
	void FigureinfoSet(int nFigureID)
	{
		FigureInfo info = GameDefine.dicCharacterInfo[nFigureID];
		
		bool bPlayerHold = GameDefine._playerInfo.IsExistFigure(nFigureID);
		PlayerFigure figInfo = GameDefine._playerInfo.GetFigureInfo(nFigureID);
		
		if( _nameLabel != null )
		{
			if(GameDefine.bIsKorean)
				_nameLabel.text = info.szCharName;
			else
				_nameLabel.text = info.szCharName_EN;
		}
		
		if( _healthLabel != null )
		{
			FigureType figType = GameDefine.dicFigureTypeInfo[info.byType];
			if(bPlayerHold)
			{
				// Level 3 reads nLevelHealth[2] for now and nLevelHealth[3] for the next level.
				_healthLabel.text = figType.nLevelHealth[ figInfo._nFigureLevel-1 ].ToString();

				//8렙 다음 레벨 수치는 최대롤 적용
				if(figInfo._nFigureLevel >= 8)
				{
					_healthLabel1.text = _healthLabel.text;
				}
				else
				{
					_healthLabel1.text = figType.nLevelHealth[ figInfo._nFigureLevel ].ToString();
				}
			}
			else
			{
				// Not owned: level 1 (index 0) as current and level 2 (index 1) as next.
				_healthLabel.text = figType.nLevelHealth[ 0 ].ToString();
				_healthLabel1.text = figType.nLevelHealth[ 1 ].ToString();
			}
		}
		
		if( _abilityLable != null )
		{	
			// The passive text is a format string whose {0} takes the per-level value from
			// fLevelValue, indexed the same way as health.
			string szExplainPassive =
				GameDefine.bIsKorean ?
				GameDefine.dicPassiveInfo[info.byPassiveA].szExplainPassive :
				GameDefine.dicPassiveInfo[info.byPassiveA].szExplainPassive_EN;

			if(bPlayerHold)
			{
				_abilityLable.text = string.Format( szExplainPassive, GameDefine.dicPassiveInfo[ info.byPassiveA ].fLevelValue[ figInfo._nFigureLevel-1 ] );

				//8렙 다음 레벨 수치는 최대롤 적용
				if(figInfo._nFigureLevel >= 8)
				{
					_abilityLable1.text = _abilityLable.text;
					
				}
				else
				{
					_abilityLable1.text = string.Format( szExplainPassive, GameDefine.dicPassiveInfo[ info.byPassiveA ].fLevelValue[ figInfo._nFigureLevel ] );
				}
			}
			else
			{
				_abilityLable.text = string.Format( szExplainPassive, GameDefine.dicPassiveInfo[ info.byPassiveA ].fLevelValue[ 0 ] );
				_abilityLable1.text = string.Format( szExplainPassive, GameDefine.dicPassiveInfo[ info.byPassiveA ].fLevelValue[ 1 ] );
			}
		}
		
		if( _levelLabel != null )
		{
			if(bPlayerHold)
			{
				_levelLabel.text = string.Format("Lv.{0}", figInfo._nFigureLevel);
			}
			else
			{
				_levelLabel.text = string.Format("Lv.{0}", 1 );
			}
		}

		if( _SkillScript != null )
		{
			_SkillScript.text = GameDefine.bIsKorean ? info.szSkillScript : info.szSkillScript_EN;
		}

		if( _IntroScript != null )
		{
			_IntroScript.text = GameDefine.bIsKorean ? info.szIntroScript : info.szIntroScript_EN;
		}
		
		if( _FullLevelGift != null )
		{
			_FullLevelGift.text = info.szFullLevelGift;
		}
		
		if( _FullLevelIcon != null )
		{
			_FullLevelIcon.spriteName = info.szFullLevelImage;
		}
		
		if( _expBar != null )
		{			
			if(bPlayerHold)
			{
				_expBar.SetVisibleBar(figInfo._nFigureLevel);
			}
			else
			{
				_expBar.SetVisibleBar(1);
			}
		}
		
		if( _LevelPrice != null )
		{
			if(bPlayerHold)
			{
				if( figInfo._nFigureLevel >= 8 )
				{
					_LevelPrice.text = "MAX";
				}
				else
				{				
					// Cost from the current level to the next, read at nLevelCost[level-1] and
					// formatted with separators, so 12500 shows as "12,500"; OnBtnLevelUp strips
					// the commas back out.
					_LevelPrice.text = GameDefine.dicFigureCostInfo[ info.byCost ].
						nLevelCost[ figInfo._nFigureLevel-1 ].ToString("###,##0");
				}
			}
			else
			{
				_LevelPrice.text = "--";
			}
		}
		
		//모든 별 비활성화
		for(int i=0; i<_PetGrid.Length; i++)
		{
			// Figures show no grade stars, so every star is turned off.
			_PetGrid[i].SetActive(false);
		}
	}
	
	/// <summary>
	/// Fills the panel for an owned pet from its player data; pets have no health value, so both
	/// health labels show "--".
	/// </summary>
	void PetinfoSet(int nPetID)
	{
		PetInfo getInfo = GameDefine._playerInfo.GetMyPetDataByID(nPetID);
		
		if( _nameLabel != null )
		{
			if(GameDefine.bIsKorean)
				_nameLabel.text = getInfo.PetName;
			else
				_nameLabel.text = getInfo.PetName_EN;
		}
		
		if( _healthLabel != null )
		{
			_healthLabel.text = "--";
			_healthLabel1.text = "--";
		}
		
		if( _abilityLable != null )
		{	
			// A Passive of 0 means the pet has none, and its Drow table entry supplies the text
			// and per-level values instead.
			if(getInfo.Passive != 0) //0은 없음
			{
				string szExplainPassive =
					GameDefine.bIsKorean ?
					GameDefine.dicPassiveInfo[ (byte)getInfo.Passive].szExplainPassive :
					GameDefine.dicPassiveInfo[ (byte)getInfo.Passive].szExplainPassive_EN;

				_abilityLable.text = string.Format( szExplainPassive, GameDefine.dicPassiveInfo[ (byte)getInfo.Passive ].fLevelValue[ getInfo.nLevel-1 ] );
				
				//8렙 다음 레벨 수치는 최대롤 적용
				if(getInfo.nLevel >= 8)
				{
					_abilityLable1.text = _abilityLable.text;					
				}
				else
				{
					_abilityLable1.text = string.Format( szExplainPassive, GameDefine.dicPassiveInfo[ (byte)getInfo.Passive ].fLevelValue[ getInfo.nLevel ] );
					
				}
			}
			else
			{
				string szExplainPassive =
					GameDefine.bIsKorean ?
					GameDefine.dicDrowInfo[ getInfo.Drow].szExplain :
					GameDefine.dicDrowInfo[ getInfo.Drow].szExplain_EN;

				_abilityLable.text = string.Format( szExplainPassive, GameDefine.dicDrowInfo[ getInfo.Drow ].fLevelValue[ getInfo.nLevel-1 ] );
				
				//8렙 다음 레벨 수치는 최대롤 적용
				if(getInfo.nLevel >= 8)
				{
					_abilityLable1.text = _abilityLable.text;					
				}
				else
				{
					_abilityLable1.text = string.Format( szExplainPassive, GameDefine.dicDrowInfo[ getInfo.Drow ].fLevelValue[ getInfo.nLevel ] );
					
				}
			}
		}
		
		if( _levelLabel != null )
		{
			_levelLabel.text = string.Format("Lv.{0}", getInfo.nLevel);
		}

		if( _SkillScript != null )
		{
			_SkillScript.text = GameDefine.bIsKorean ? getInfo.szScript : getInfo.szScript_EN;
		}

		if( _IntroScript != null )
		{
			_IntroScript.text = GameDefine.bIsKorean ? getInfo.strCaption : getInfo.strCaption_EN;
		}
		
		if( _expBar != null )
		{			
			_expBar.SetVisibleBar(getInfo.nLevel);
		}
		
		
		if( _LevelPrice != null )
		{
			if(getInfo.nLevel >= 8)
			{
				_LevelPrice.text = "MAX";
			}
			else
			{
				// Pet prices come from dicFigureCostInfo under the pet's Cost key, indexed by
				// level-1 as for figures.
				_LevelPrice.text = GameDefine.dicFigureCostInfo[ getInfo.Cost ].
					nLevelCost[ getInfo.nLevel-1 ].ToString("###,##0");
			}
		}
		
		//해당 캐릭터 제외한 모든 별 비활성화
		for(int i=0; i<_PetGrid.Length; i++)
		{
			// Only the star at grade-1 is lit, e.g. grade 3 lights _PetGrid[2].
			if( i == getInfo.nGrade-1 )
			{
				_PetGrid[i].SetActive(true);
			}	
			else
			{
				_PetGrid[i].SetActive(false);
			}		
		}
		
	}

	public void SetPetsDescription(int nPetID)
	{
		// Pet mode is set first so later button handlers take the pet branches.
		_bFigure = false;
		_PetID = nPetID;
		
		string prefabName = string.Empty;
		// ID 4 loads "Prefabs/Pet/Pet_04".
		prefabName = string.Format("Pet_{0}", nPetID.ToString("00"));
		
		_petGo = Instantiate( Resources.Load("Prefabs/Pet/" + prefabName) ) as GameObject;
		// The SmoothFollow component is switched off on this display copy before it is parented
		// and placed.
		_petGo.GetComponent<SmoothFollow>().enabled = false;
		_petGo.SetActive( true );
		_petGo.transform.parent = _PetRootTrans;
		_petGo.transform.localPosition = new Vector3(0.013f, 0.1f, 0.0f);
		_petGo.transform.localRotation = Quaternion.identity;
		_petGo.transform.localScale = Vector3.one * 0.5f;

		
		NGUITools.SetLayer(_petGo, LayerMask.NameToLayer("GameUI"));
		
		// Same one-time stand creation as in SetPigureDescription.
		if(_figureBottom == null)
		{
			_figureBottom = Instantiate(Resources.Load("Prefabs/Characters/Prop")) as GameObject;
			_figureBottom.transform.parent = _propRootTrans;
			_figureBottom.transform.localPosition = new Vector3(0.0f, -0.09f, 0.0f);
			_figureBottom.transform.localRotation = Quaternion.Euler( new Vector3( -81.0f, 0.0f, 0.0f ) );
			_figureBottom.transform.localScale = Vector3.one;
			NGUITools.SetLayer(_figureBottom, LayerMask.NameToLayer("GameUI"));
		}
		
		// Labels are filled after the model and stand are in place.
		PetinfoSet(nPetID);
	}
}
