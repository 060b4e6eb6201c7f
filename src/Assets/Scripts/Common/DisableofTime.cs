/*
 * Deactivates its GameObject DisableTime seconds after each enable by counting down every frame; a
 * zero or negative DisableTime never deactivates it.
 */
using UnityEngine;

public class DisableofTime : MonoBehaviour
{
	public float DisableTime = 0f;
	private float ShowTime = 0f;
	
	void OnEnable()
	{
		ShowTime = DisableTime;
	}
	
	void Update ()
	{
		if(ShowTime > 0){
			ShowTime = ShowTime - Time.deltaTime;
			if(ShowTime < 0){
				ShowTime = 0;
				OnClose();
			}
		}
	}
	
	void OnClose()
	{
		this.gameObject.SetActive(false);
	}
}
