/*
 * Tutorial cutscene. Start shows only the first cut and plays the start sound. NextCut hides every
 * effect object before advancing one cut. The Show and Play methods reveal objects and play clips
 * from SoundClip, which needs at least six entries; the punch and jump sounds behave differently
 * on their first two calls. EndCut advances the tutorial step from 27 to 28, then loads the scene
 * at index nCurStageNumber+3.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UITutoial : MonoBehaviour {
	public GameObject[] _StoryCut;
	public GameObject _PunchObj;
	public GameObject _JumpObj;
	public GameObject _LongObj;
	public AudioClip[] SoundClip;
	public AudioSource EffectSound;

	public GameObject _CoinEffect;
	public GameObject _Fuck1;
	public GameObject _NonEffect;
	public GameObject _ReFuck;
	private int _nCurCut;
	private byte _JumpCount;
	private byte _FuckCount;

	void Start ()
	{
		for(int i=0;i<_StoryCut.Length;i++)
		{
			if(i==0)
			{
				_StoryCut[i].SetActive(true);
			}
			else
			{
				_StoryCut[i].SetActive(false);
			}
		}

		PlayStartSound();
	}

	public void NextCut()
	{
		_PunchObj.SetActive(false);
		_JumpObj.SetActive(false);
		_LongObj.SetActive(false);
		_CoinEffect.SetActive(false);
		_Fuck1.SetActive(false);
		_ReFuck.SetActive(false);
		_NonEffect.SetActive(false);
		_StoryCut[_nCurCut].SetActive(false);
		_StoryCut[_nCurCut+1].SetActive(true);
		_nCurCut+=1;
	}

	public void ShowPunch()
	{
		_PunchObj.SetActive(true);
	}

	/// <summary>
	/// The first call places _Fuck1 at the lower position and the second at the upper one; later
	/// calls only play the sound.
	/// </summary>
	public void PlayPunchSound()
	{
		EffectSound.PlayOneShot(SoundClip[0]);

		switch(_FuckCount)
		{
		case 0:
		{
			_Fuck1.transform.localPosition = new Vector3(-0.613f, -0.362f, -0.082f);

			_Fuck1.SetActive(true);
		}
			break;
		case 1:
		{
			_Fuck1.transform.localPosition = new Vector3(-0.613f, 0.268f, -0.082f);
			
			_Fuck1.SetActive(true);
		}
			break;
		}

		_FuckCount++;
	}

	public void ShowJump()
	{
		_JumpObj.SetActive(true);
	}

	/// <summary>
	/// The first call plays clip 3 with the coin effect and the second plays clip 1; later calls
	/// only increment the counter.
	/// </summary>
	public void PlayJumpSound()
	{
		switch(_JumpCount)
		{
		case 0:
		{
			EffectSound.PlayOneShot(SoundClip[3]);
			_CoinEffect.SetActive(true);
		}
			break;
		case 1:
		{
			EffectSound.PlayOneShot(SoundClip[1]);
		}
			break;
		}

		_JumpCount++;
	}

	public void ShowLong()
	{
		_LongObj.SetActive(true);
	}

	public void PlayLongSound()
	{
		EffectSound.PlayOneShot(SoundClip[5]);
		_NonEffect.transform.localPosition = new Vector3(-0.95f, -0.362f, -0.082f);

		_NonEffect.SetActive(true);
		_ReFuck.SetActive(true);
	}


	public void PlayStartSound()
	{
		EffectSound.PlayOneShot(SoundClip[2]);
	}

	public void FinishSound()
	{
		EffectSound.Stop();
		EffectSound.PlayOneShot(SoundClip[4]);
	}

	public void EndCut()
	{
		if(GameDefine.nTutorial==27)
		{
			GameDefine.nTutorial=28;
			ObscuredPrefs.SetInt("Tutorial",28);
		}

		Application.LoadLevel((int)GameDefine.nCurStageNumber+3);
	}
}
