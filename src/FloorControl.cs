/*
 * Scrolls this object along local x at fScrollValue units per second, rightward when bMax is set.
 * Once it passes endPositon, it wraps back by three tile widths.
 */
using UnityEngine;

public class FloorControl : MonoBehaviour {
	public const float WIDTH = 11.33754f;
	public const int MODEL_NUM = 3;
	
	public float fScrollValue = 1;
	public float endPositon;
	
	public bool bMax=true;
	
	Transform _myTrans;

	// Use this for initialization
	void Start () {
		_myTrans = this.gameObject.transform;
	}
	
	// Update is called once per frame
	void Update () {
		
		Vector3 tmpPos = _myTrans.localPosition;
		if(bMax == true)
		{
			tmpPos.x += fScrollValue*Time.deltaTime;
			_myTrans.localPosition = tmpPos;
		}
		else
		{
			tmpPos.x -= fScrollValue*Time.deltaTime;
			_myTrans.localPosition = tmpPos;
		}
		
		if(bMax ? _myTrans.localPosition.x > endPositon : _myTrans.localPosition.x < endPositon)
		{
			float resetPos = bMax ? WIDTH*MODEL_NUM : -WIDTH*MODEL_NUM;
			// Keeps the overshoot: with bMax and an end of 20, x 20.05 becomes 20.05 - 34.01262 =
			// -13.96262.
			tmpPos.x = _myTrans.localPosition.x-resetPos;
			
			_myTrans.localPosition = tmpPos;
			
		}
	}
}
