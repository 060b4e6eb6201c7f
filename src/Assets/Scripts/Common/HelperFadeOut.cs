using UnityEngine;
using System.Collections;

public class HelperFadeOut : MonoBehaviour {

	public float circle_Timer = 0;
	private Transform _target;
	public Texture2D color_Image;
	public Texture2D circle_Image;
	private string _public_fader;
	
	public float speed = 5;
	
	void Start () {
		if(!_target){
			_target = GameObject.FindGameObjectWithTag("Player").transform;
		}
		StartCoroutine("Circle_Fade", "in");
	}
	
	void Update () {
	}
	
	private IEnumerator Circle_Fade(string fader){
		if(fader == "in"){
			_public_fader = "in";
			while(circle_Timer < 3001){
				circle_Timer = circle_Timer + speed * 100 * Time.deltaTime + circle_Timer/50;
				if(_public_fader == "out"){ break; }
				yield return null;
			}
			circle_Timer = 3001;
		}
		
		if(fader == "out"){
			_public_fader = "out";
			circle_Timer = 4000;
			while(circle_Timer > -1){
				circle_Timer = circle_Timer - (1+speed) * 100 * Time.deltaTime - circle_Timer/50;
				if(_public_fader == "in"){ break; }
				yield return null;
			}
			circle_Timer = -1;
		}
	}
	
	void OnGUI() { 
		GUI.depth = 1;
		Vector3 width_target = Camera.main.WorldToScreenPoint(_target.position);
		
		if(circle_Timer < 3000){
		GUI.DrawTexture(new Rect(width_target.x - circle_Timer/2 - 2000, Camera.main.pixelHeight - width_target.y - circle_Timer/2 - 4000, 4000, 4000), color_Image);
		GUI.DrawTexture(new Rect(width_target.x - circle_Timer/2 - 4000, Camera.main.pixelHeight - width_target.y - circle_Timer/2 - 1000, 4000, 4000), color_Image);
		GUI.DrawTexture(new Rect(width_target.x + circle_Timer/2, Camera.main.pixelHeight - width_target.y - circle_Timer/2 - 2000, 4000, 4000), color_Image);
		GUI.DrawTexture(new Rect(width_target.x - circle_Timer/2, Camera.main.pixelHeight - width_target.y + circle_Timer/2, 4000, 4000), color_Image);
		GUI.DrawTexture(new Rect(width_target.x - circle_Timer/2, Camera.main.pixelHeight - width_target.y - circle_Timer/2, circle_Timer, circle_Timer), circle_Image);
		}
		
	} 
}
