/*
 * Scrolls a road piece along local x in FixedUpdate but recycles it instead of destroying it. Once
 * x reaches endPositon, the piece is placed relative to _parentTrans. Without a parent, it jumps
 * to recyclePlusPos and its ShowMesh renderer is hidden until ShowMesh turns it back on.
 */
using UnityEngine;

public class RoadScroll : MonoBehaviour
{
	public float fScrollValue = 1;
	public bool bMax = true;
	public float endPositon = 0f;
	public Transform _parentTrans = null;
	private Transform _myTrans;
	public float recyclePlusPos = 0;
	public float offset = 0;
	public bool showMesh = true;
	private ShowMesh _mesh;
	public bool bBBiGGu = false;
	
	void Start ()
	{
		_myTrans = transform;
		
		if (showMesh)
		{
			_mesh = (ShowMesh)GetComponent(typeof(ShowMesh));
		}
	}
	
	void FixedUpdate ()
	{
		if (GameDefine.bPlayerDie || GameDefine.bStopScroll)
		{
			return;
		}
		
		Vector3 pos = new Vector3();
		if (bMax)
		{
			pos = _myTrans.localPosition;
			pos.x += fScrollValue * Time.deltaTime;
			_myTrans.localPosition = pos;
		}
		else
		{
			pos = _myTrans.localPosition;
			pos.x -= fScrollValue * Time.deltaTime;
			_myTrans.localPosition = pos;
		}
		
		// With a parent, the new x is parent x minus 9.2 plus offset: a parent at 5 with offset
		// 0.4 gives -3.8. When bBBiGGu is set, the piece named Move_Floor_1 skips the offset.
		if (_myTrans.localPosition.x >= endPositon)
		{
			if (_parentTrans != null)
			{
				if (bBBiGGu)
				{
					if (name =="Move_Floor_1")
					{
						pos.x = _parentTrans.localPosition.x - 9.2f;
					}
					else
					{
						pos.x = ((_parentTrans.localPosition.x - 9.2f) + offset);
					}
				}
				else
				{
					pos.x = ((_parentTrans.localPosition.x - 9.2f) + offset);
				}
				
				_myTrans.localPosition = pos;
			}
			else
			{
				pos.x = recyclePlusPos;
				_myTrans.localPosition = pos;
				
				if (showMesh)
				{
					if (_mesh !=null)
					{
						_mesh.myMesh.enabled = false;
					}
				}
			}
		}
	}
}
