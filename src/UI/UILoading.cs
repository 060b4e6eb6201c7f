using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Loading screen that waits briefly and then loads a stage scene or the lobby.
/// </summary>
public class UILoading : UIBase {
	
	/// <summary>
	/// The _ loading bar.
	/// </summary>
	public UIProgressBar 	_LoadingBar;
	
	/// <summary>
	/// The scene to load.
	/// </summary>
	private int				_LoadingSceneID;
	
	/// <summary>
	/// The _b loading.
	/// </summary>
	private bool			_bLoading;
	
	/// <summary>
	/// The async.
	/// </summary>
	private AsyncOperation async = null;		
	
	/// <summary>
	/// Show this instance.
	/// </summary>
	public override void Show() {
		// Stopping earlier coroutines prevents a pending Loading from loading a stale scene.
		StopAllCoroutines();
		NGUITools.SetActive (gameObject, true);
		if( !_bInitialized ) {
			Initialize();
		}
		
		
		StartCoroutine("Loading");
		
	}
	
	/// <summary>
	/// Hide this instance.
	/// </summary>
	public override void Hide() {
		_bLoading = false;
		NGUITools.SetActive (gameObject, false);		

	}
	
	/// <summary>
	/// Initialize this instance.
	/// </summary>
	public override void Initialize() {
		_bInitialized = true;
		
		// The stage scene index is the stage number plus 3, matching the retry path in
		// UIGameResult.
		_LoadingSceneID = (int)GameDefine.nCurStageNumber+3;
		
		if((int)GameDefine.nCurStageNumber == 6 || (int)GameDefine.nCurStageNumber == 13 || (int)GameDefine.nCurStageNumber == 20)
		{
			// bBoss is set for stages 6, 13 and 20 and cleared otherwise, so the flag never
			// carries over between stages.
			GameDefine.bBoss = true;
		}
		else
		{
			GameDefine.bBoss = false;
		}
	}
	
	/// <summary>
	/// Loading this instance.
	/// </summary>
	public IEnumerator Loading() {
		yield return new WaitForSeconds(1);
		// A collection is forced just before the blocking scene load.
		GC.Collect();
		Application.LoadLevel(_LoadingSceneID);
		Hide();
		
	}
	
	public void GoLobby()
	{

		NGUITools.SetActive (gameObject, true);
		// GoLobby sets scene 2 directly and skips Initialize, so the stage scene index is not
		// recomputed.
		_LoadingSceneID = 2;
		StartCoroutine("Loading");
	}
}
