/*
 * Story intro: all cuts start hidden, after 1.6 s the logo gives way to the first cut, NextCut
 * steps forward one cut at a time, and EndCut loads the Intro scene.
 */
using UnityEngine;
using System.Collections;

public class UIStory : MonoBehaviour {
	public GameObject[] _StoryCut;
	public GameObject _BILogo;
	private int _nCurCut;

	void Start () {
		StartCoroutine("BIPlay");
		for(int i=0;i<_StoryCut.Length;i++)
		{
			_StoryCut[i].SetActive(false);
		}
	}

	private IEnumerator BIPlay()
	{
		yield return new WaitForSeconds(1.6f);
		_StoryCut[0].SetActive(true);
		_BILogo.SetActive(false);
	}

	/// <summary>
	/// Needs _nCurCut+1 to be within _StoryCut; this is the caller's precondition.
	/// </summary>
	public void NextCut()
	{
		_StoryCut[_nCurCut].SetActive(false);
		_StoryCut[_nCurCut+1].SetActive(true);
		_nCurCut+=1;
	}

	public void EndCut()
	{
		Application.LoadLevel("Intro");
	}
}
