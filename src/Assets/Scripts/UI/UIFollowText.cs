/*
 * Keeps a UI element lined up with a 3D target each frame by mapping the target through its own
 * camera's viewport into the UI camera, with height fixed to fPosY. Without a target it looks one
 * up from UiFigureInfoSet or from "PetSelector/N", e.g. nIndex 2 finds "PetSelector/2".
 */
using UnityEngine;

public class UIFollowText : MonoBehaviour {

	public GameObject target;
	public float fPosY;
	public bool bLobby = false;
	public bool bPet = false;
	public int nIndex;

	private Transform ObjTrans;

	void Start () 
	{
		ObjTrans = transform;	
	}
	

	void Update () 
	{
		if (target)
		{
			Camera gameCamera = NGUITools.FindCameraForLayer(target.layer);	
			Camera uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
			Vector3 pos = uiCamera.ViewportToWorldPoint(gameCamera.WorldToViewportPoint(target.transform.position));
			pos.y = fPosY;
			pos.z = 0.0f;
			ObjTrans.position = pos;
		}
		else
		{
			if(bLobby)
			{
				target = gameObject.GetComponent<UiFigureInfoSet>().targetFigure;

			}
			if( bPet )
			{
				string strTargetName = string.Format("PetSelector/{0}", nIndex.ToString("0"));
				target = GameObject.Find(strTargetName);
				
			}
		}


	}
}
