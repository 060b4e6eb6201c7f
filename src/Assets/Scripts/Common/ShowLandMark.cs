/*
 * Shows or hides every child MeshRenderer by the object's world x, using a coroutine started in
 * Start. The renderers turn on once x passes 0 and off again past 60. GetLandMark reports the
 * current state.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class ShowLandMark : MonoBehaviour
{
	public float visibleXPos;
	public float otherObjectVisibleXPos = 0;
	
	private Transform _myTransform;
	private bool _bLandMark;
	private MeshRenderer[] _meshRenderers;
	
	public bool GetLandMark ()
	{
		return _bLandMark;
	}
	
	void Start ()
	{
		_bLandMark = false;
		_myTransform = transform;
		_meshRenderers = GetComponentsInChildren<MeshRenderer>();
		StartCoroutine(CheckShow());
	}

	private IEnumerator CheckShow ()
	{
		while (true)
		{
			if (_myTransform.position.x > 0)
			{
				if (_bLandMark == false)
				{
					_bLandMark = true;
					for (int i=0; i<_meshRenderers.Length; i++)
					{
						_meshRenderers[i].enabled = true;
					}
				}
			}
			
			if (_bLandMark == true)
			{
				if (_myTransform.position.x > 60)
				{
					_bLandMark = false;
					for (int i=0; i<_meshRenderers.Length; i++)
					{
						_meshRenderers[i].enabled = false;
					}
				}
			}
			
			// Checking once per second means a change can trail the position by up to a second.
			yield return new WaitForSeconds(1);
		}
	}
}
