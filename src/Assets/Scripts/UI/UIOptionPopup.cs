/*
 * Options panel: the slider sets both NGUI and AudioListener volume, and the language buttons set
 * GameDefine.bIsKorean and save Country. Close and credits both play BackAni and after 0.3 seconds
 * either hide the panel or swap in the credits.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIOptionPopup : MonoBehaviour {

	public UISlider _SoundContol;
	public GameObject _EnglishBtn;
	public GameObject _KoreanBtn;
	public GameObject OptionObj;
	public GameObject _Creadit;
	public UILabel _version;
	public string _CommunityURL;

	void Awake()
	{
		// Syncs the slider with the current volume and shows the button of the active language.
		_SoundContol.value = NGUITools.soundVolume;
		_version.text = "Ver.1.1.6";

		if(GameDefine.bIsKorean)
		{
			_KoreanBtn.SetActive(true);
			_EnglishBtn.SetActive(false);
		}
		else
		{
			_KoreanBtn.SetActive(false);
			_EnglishBtn.SetActive(true);
		}
	}

	public void OnVolumeChange()
	{
		NGUITools.soundVolume = _SoundContol.value;
		AudioListener.volume = _SoundContol.value;
	}

	public void OnClickClose()
	{
		StartCoroutine("CloseCrea", true);
	}
	
	public void OnChangeKorean()
	{		
		GameDefine.bIsKorean = true;
		ObscuredPrefs.SetInt( "Country", (int)SystemLanguage.Korean);
		_KoreanBtn.SetActive(true);
		_EnglishBtn.SetActive(false);
	}
	
	public void OnChangeEnglish()
	{
		GameDefine.bIsKorean = false;
		// English mode saves the device's system language rather than a fixed English value.
		ObscuredPrefs.SetInt( "Country", (int)Application.systemLanguage);
		_KoreanBtn.SetActive(false);
		_EnglishBtn.SetActive(true);
	}

	public void OnCustomerCenter()
	{
		Application.OpenURL(_CommunityURL);
	}

	public void OnCreadit()
	{
		StartCoroutine("CloseCrea", false);
	}

	public void CloseCreadit()
	{
		OptionObj.GetComponent<Animator>().SetTrigger("StartAni");
		OptionObj.SetActive(true);
		_Creadit.SetActive(false);
	}

	public void TutoScene()
	{
		// With a PetGuard-tagged object present, tutorial progress is set and saved as 27 and the
		// object destroyed before the Tutorial scene loads.
		GameObject petGuard = GameObject.FindGameObjectWithTag("PetGuard");
		if(petGuard != null)
		{
			GameDefine.nTutorial = 27;
			ObscuredPrefs.SetInt("Tutorial", 27);
			DestroyObject(petGuard);
		}
		SFXController.Instance.StopBGM();
		GameDefine.nCurStageNumber = -1;
		NGUITools.SetActive(gameObject, false);
		UIManager.Instance.HideUI( UIManager.eUI.UI_WaitingRoom );
		UIManager.Instance.HideUI( UIManager.eUI.UI_TopMenu );
		Application.LoadLevel("Tutorial");
	}

	IEnumerator CloseCrea(bool bClose)
	{
		OptionObj.GetComponent<Animator>().SetTrigger("BackAni");
		// The wait gives BackAni 0.3 seconds before objects are switched.
		yield return new WaitForSeconds(0.3f);
		if(bClose)
		{
			gameObject.SetActive(false);
		}
		else
		{
			OptionObj.SetActive(false);
			_Creadit.SetActive(true);
		}
	}
}
