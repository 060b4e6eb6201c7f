/*
 * Turns myMesh on once local x reaches fShowPosition, which undoes RoadScroll's hide after
 * recycling; nothing here turns it off. Skipped while play is stopped.
 */
using UnityEngine;

public class ShowMesh : MonoBehaviour
{
	public MeshRenderer myMesh;
	public float fShowPosition = 0;
	private Transform _myTrans;
	
	void Start ()
	{
		_myTrans = transform;
	}
	
	void Update ()
	{
		if (GameDefine.bPlayerDie || GameDefine.bStopScroll)
		{
			return;
		}
		
		Vector3 pos = _myTrans.localPosition;
		
		if (myMesh != null)
		{
			if (fShowPosition <= pos.x)
			{
				myMesh.enabled = true;
			}
		}
	}
}
