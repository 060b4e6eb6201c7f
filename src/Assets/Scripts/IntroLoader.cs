using UnityEngine;
using System.Collections;

// "Intro" scene: loads the game tables and the save, fills the loading bar, then opens the lobby.
public class IntroLoader : MonoBehaviour
{
	public UISlider _LoadingBar;
	private float _fLoadValue = 0f;

	IEnumerator Start()
	{
		yield return StartCoroutine(GetComponent<DBLoader>().DBLoadStart());
		yield return StartCoroutine(GetComponent<PlayerData>().LoadPlayerData());
		SetLoadValue(100f - _fLoadValue);
		yield return null;
		Application.LoadLevel("WaitingRoom");
	}

	void SetLoadValue(float fValue)
	{
		_fLoadValue += fValue;
		_LoadingBar.value = _fLoadValue / 100f;
	}
}
