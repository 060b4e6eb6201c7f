/*
 * Slides the object along local x at fScrollValue per second, rightward when bMax and leftward
 * otherwise, and destroys it once x reaches endPositon in that direction; it pauses while the
 * player is dead or scrolling stops.
 */
using UnityEngine;

public class MoveAndDelete : MonoBehaviour {
	
	public float fScrollValue = 1;
	public bool bMax = true;
	public float endPositon = 0f;
	
	private Transform _myTrans;
	
	void Start () {
		_myTrans = transform;
	}
	
	void Update () {
		
		if(GameDefine.bPlayerDie || GameDefine.bStopScroll){ return;}
		
		Vector3 pos = new Vector3();
		if(bMax){
			pos = _myTrans.localPosition;
			pos.x += fScrollValue * Time.deltaTime;
			_myTrans.localPosition = pos;
		}else{
			pos = _myTrans.localPosition;
			pos.x -= fScrollValue * Time.deltaTime;
			_myTrans.localPosition = pos;
		}
		
		if(bMax ? _myTrans.localPosition.x >= endPositon : _myTrans.localPosition.x <= endPositon){
			Destroy(gameObject);
		}
	}	
}
