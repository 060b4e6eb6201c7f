/*
 * Runs the figure shelf, a cover-flow selector of character models with an info plate under each,
 * from which the player picks a lobby character or opens UIFigureDescription. Initialize finds the
 * scene's reaction controller and selector and hooks the selector callback, which records the
 * index when an item is dropped. Choosing a figure saves it to player info and prefs, and after a
 * 2.5-second animation OnBack closes the shelf. Opening the description calls SaveWindow so the
 * next Show returns to the same item instead of the saved selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIFigureShelf : UIBase {
	
	public WaitingRoomReactionController _reaction;
	public UIPelnevanCharacterSelector _selector;
	public UIPelnevanCorverFlowEvent _event;
	
	public GameObject figureBottom;
	public GameObject figureAddChildObject;
	public GameObject figureBG;

	private List<int> _figureList;
	private int _nCurFigureIndex;

	private GameObject BGPlane;
	
	/// <summary>
	/// Static, so the info plates are built once for the run even if Initialize runs again.
	/// </summary>
	private static bool _bFigureBottom = false;

	/// <summary>
	/// Set by SaveWindow and cleared by the next Show.
	/// </summary>
	private bool _bSaveState = false;
	
	public override void Show ()
	{
		if( !_bInitialized )
			Initialize();
		
		// The background plane is made once and reactivated on later shows; OnBack hides it.
		if(BGPlane == null)
		{
			BGPlane = Instantiate(figureBG) as GameObject;			
		}
		else
		{
			BGPlane.SetActive(true);
		}
		
		
		NGUITools.SetActive(gameObject, true);
		_selector.gameObject.SetActive( true );
		// Holds the current index so it can be restored when SaveWindow was called.
		int curIndex = _nCurFigureIndex;
		_nCurFigureIndex = GameDefine._playerInfo.PlayerSelectFigure;
		if( _bSaveState )
		{
			_nCurFigureIndex = curIndex;
			_bSaveState = false;
		}
		_selector.OnInitialize( _nCurFigureIndex );
	}

	public override void Hide ()
	{
		if( _selector != null )
			_selector.gameObject.SetActive( false );
		NGUITools.SetActive(gameObject, false);
	}

	public override void Initialize ()
	{
		_reaction = GameObject.Find("WaitingRoomReaction").
			GetComponent<WaitingRoomReactionController>();

		_selector = GameObject.Find("Lobby/UIPelnevanCharacterSelector/CharacterSelector").
			GetComponent<UIPelnevanCharacterSelector>();

		_event._corverFlow = _selector;	
		
		_selector._onAction = OnSelectorAction;
		_figureList = new List<int>();
		// Reads dicCharacterInfo by keys 0 through Count-1, so each of those keys must exist.
		for(int i = 0, max = GameDefine.dicCharacterInfo.Count; i < max; ++i)
			_figureList.Add(GameDefine.dicCharacterInfo[i].nID);
		
		_nCurFigureIndex = GameDefine._playerInfo.PlayerSelectFigure;
		
		if( !_bFigureBottom )
		{
			CreatFigureBottom();
		}
		
		_bInitialized = true;
		_bFigureBottom = true;
	}
	
	void OnSelectorAction(int nIndex, UIPelnevanCorverFlow.eActionType eActionType)
	{
		if (eActionType == UIPelnevanCorverFlow.eActionType.Start)
		{}
		else if(eActionType == UIPelnevanCorverFlow.eActionType.Drop)
		{
			// Only a Drop action records the index.
			_nCurFigureIndex = nIndex;
		}
	}
	
	
	
	public void OnBack()
	{
		if(BGPlane != null)
			BGPlane.SetActive(false);
		

		UIManager.Instance.GetUIComponent<UITopMenu>().BackHomeBtnChange();
		//선택화살표 꺼주기
		_selector.CloseSelectEffect();
		
		UIManager.Instance.HideUI(UIManager.eUI.UI_FigureShelf);
				
		_reaction.StartReaction(WaitingRoomReactionController.eActionType.CloseFigureShelf);
	}
	
	void OnBtnCloseFigureShelf(UIPelnevanButton sender)
	{
		OnBack();
	}
	
	public void OnBtnSelect(UIPelnevanButton sender)
	{		
		// The button index picks from _figureList and also names the selector item "Character_NN"
		// to look for.
		int index = sender._nBtnIndex;
		
		UIWaitingRoom uiWaitingRoom = UIManager.Instance.GetUIComponent<UIWaitingRoom>();
		if(uiWaitingRoom != null)
		{		
			// The lobby character is rebuilt only when it differs from the chosen one.
			if(_figureList[index] != uiWaitingRoom.LobbyCharacterID)
			{
				uiWaitingRoom.CreateCharacter( _figureList[index] );
			}
		}
		
		for(int i = 0; i < _selector._itemList.Count; ++i)
		{
			if(_selector._itemList[i].name.Equals("Character_" + index.ToString("00")))
			{
				_selector.PlaySelectEffect(i);
				
				
				GameObject figure = _selector._itemList[i].gameObject;				
				string clipName = figure.animation.animation.clip.name;
				figure.animation.Play("Select_Ani");		
				figure.animation.PlayQueued(clipName);
				
				StartCoroutine( "SelectAniTime", 2.5f );
				
				// The saved selection is the item's position i in the selector list.
				_nCurFigureIndex = i;
				GameDefine._playerInfo.PlayerSelectFigure = _nCurFigureIndex;
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("SelectedFigureID", _nCurFigureIndex);
			}
		}
	}
	
	IEnumerator SelectAniTime(float fAniTime)
	{
		yield return new WaitForSeconds( fAniTime );		
		OnBack();
	}
	
	
	void OnBtnBuy(UIPelnevanButton sender)
	{
	}
	
	public void ShowFigureDesription()
	{
		// Called before the screen switch so Show restores the current index on return.
		SaveWindow();
		SFXController.Instance.PlayInteractionSound( SFXController.eSoundType.Flip );
		
		UIManager.Instance.HideUI(UIManager.eUI.UI_FigureShelf);
		UIManager.Instance.ShowUI(UIManager.eUI.UI_FigureDescription);
		_reaction._figureLight.enabled = false;
		UIFigureDescription figureDescription = 
			UIManager.Instance.GetUIComponent<UIFigureDescription>();
		
		GameObject petguard = GameObject.FindGameObjectWithTag("PetGuard");
		
		// While the tutorial guard exists, step 9 is saved and figure 0 is shown whatever the
		// current index.
		if(petguard != null)
		{
			GameDefine.nTutorial = 9;
			ObscuredPrefs.SetInt("Tutorial", 9);
			DestroyObject(petguard);

			if(figureDescription != null)
				figureDescription.SetPigureDescription( 0 );
		}
		else
		{			
			if(figureDescription != null)
				figureDescription.SetPigureDescription( _nCurFigureIndex );
		}

	}

	public void SaveWindow()
	{
		_bSaveState = true;
	}
	
	public void ShowFigureCollider()
	{
		_reaction.HideCollider.SetActive( true );
	}
	
	public void HideFigureColloder()
	{
		_reaction.HideCollider.SetActive( false );
	}


	public void Update()
	{

	}


	/// <summary>
	/// One plate per selector item, each given its target model, its index and this shelf.
	/// </summary>
	void CreatFigureBottom()
	{
		for(int i = 0; i < _selector._itemList.Count; ++i)
		{
			GameObject bottom = Instantiate(figureBottom) as GameObject;
			bottom.transform.parent = figureAddChildObject.transform;
			bottom.GetComponent<UIFollowText>().target = _selector._itemList[i].gameObject;
			bottom.GetComponent<UiFigureInfoSet>().targetFigure = _selector._itemList[i].gameObject;
			bottom.GetComponent<UiFigureInfoSet>().index = i;			
			bottom.GetComponent<UIFollowText>().nIndex = i;	
			bottom.transform.localScale = Vector3.one * 0.95f;
			bottom.GetComponent<UiFigureInfoSet>().uiFigureShelf = this;
		}

	}

}
