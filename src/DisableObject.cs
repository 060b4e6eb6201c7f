/*
 * Hides road pieces as they reach the end of their scroll while a landmark is shown, and shows
 * them again once it is not.
 */
using UnityEngine;

public class DisableObject : MonoBehaviour {
	
	public GameObject LandMarkObject;
	public GameObject[] disableObject;
	
	ShowLandMark _landMark;
	public RoadScroll[] _roadScroll;
	
	Transform[] _roadTrans;
	
	// Use this for initialization
	void Start () {
		_landMark = LandMarkObject.GetComponent<ShowLandMark>();
		
		// The three arrays are parallel by index, and _roadScroll is rebuilt here from
		// disableObject.
		_roadTrans = new Transform[disableObject.Length];
		_roadScroll = new RoadScroll[disableObject.Length];
		for(int i=0;i<disableObject.Length;i++)
		{
			_roadTrans[i] = disableObject[i].transform;
			_roadScroll[i] = disableObject[i].GetComponent<RoadScroll>();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(_landMark.GetLandMark() == true)
		{
		
			for(int i=0;i<disableObject.Length;i++)
			{
				// A piece hides once its local x is within 0.2 of its RoadScroll end position, or
				// past it.
				if(_roadTrans[i].localPosition.x >= _roadScroll[i].endPositon - 0.2f)
				{
					disableObject[i].SetActive(false);
				}	
			}
		}
		else
		{
			for(int i=0;i<disableObject.Length;i++)
			{
				if(disableObject[i].activeSelf == false)
				{
					disableObject[i].SetActive(true);
				}	
			}
		}
	}
}
