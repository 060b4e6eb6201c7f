/*
 * Draws a circular reveal centred on the Player-tagged object. A circle_Image square of side
 * circle_Timer sits at the target's screen point, and four 4000-pixel color_Image panels cover
 * everything around it. Start runs Circle_Fade with "in", which grows circle_Timer every frame.
 * Once it reaches 3000, OnGUI stops drawing and the whole scene shows.
 */
using UnityEngine;
using System.Collections;

public class HelperFadeOut : MonoBehaviour {

	public float circle_Timer = 0;
	private Transform _target;
	public Texture2D color_Image;
	public Texture2D circle_Image;
	private string _currentFader;
	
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
			_currentFader = "in";
			while(circle_Timer < 3001){
				// Each step is speed*100*dt plus a fiftieth of the current size, so growth
				// accelerates: with speed 5 and dt 0.02 the first step from 0 is 10, and at 1000 a
				// step is 30.
				circle_Timer = circle_Timer + speed * 100 * Time.deltaTime + circle_Timer/50;
				// A later "out" run changes _currentFader, which ends this loop so the two runs
				// stop competing for circle_Timer.
				if(_currentFader == "out"){ break; }
				yield return null;
			}
			// Ending above 3000 makes OnGUI's test fail, so nothing is drawn.
			circle_Timer = 3001;
		}
		
		if(fader == "out"){
			_currentFader = "out";
			circle_Timer = 4000;
			while(circle_Timer > -1){
				// The "out" run starts at 4000, above the draw limit, and shrinks by
				// (1+speed)*100*dt plus a fiftieth of the size; drawing resumes once it drops
				// below 3000.
				circle_Timer = circle_Timer - (1+speed) * 100 * Time.deltaTime - circle_Timer/50;
				if(_currentFader == "in"){ break; }
				yield return null;
			}
			circle_Timer = -1;
		}
	}
	
	void OnGUI() { 
		GUI.depth = 1;
		Vector3 screen_target = Camera.main.WorldToScreenPoint(_target.position);
		
		if(circle_Timer < 3000){
		// GUI rects count y from the top while WorldToScreenPoint counts from the bottom, hence
		// pixelHeight minus screen y; the panels sit above, left, right and below the square.
		GUI.DrawTexture(new Rect(screen_target.x - circle_Timer/2 - 2000, Camera.main.pixelHeight - screen_target.y - circle_Timer/2 - 4000, 4000, 4000), color_Image);
		GUI.DrawTexture(new Rect(screen_target.x - circle_Timer/2 - 4000, Camera.main.pixelHeight - screen_target.y - circle_Timer/2 - 1000, 4000, 4000), color_Image);
		GUI.DrawTexture(new Rect(screen_target.x + circle_Timer/2, Camera.main.pixelHeight - screen_target.y - circle_Timer/2 - 2000, 4000, 4000), color_Image);
		GUI.DrawTexture(new Rect(screen_target.x - circle_Timer/2, Camera.main.pixelHeight - screen_target.y + circle_Timer/2, 4000, 4000), color_Image);
		GUI.DrawTexture(new Rect(screen_target.x - circle_Timer/2, Camera.main.pixelHeight - screen_target.y - circle_Timer/2, circle_Timer, circle_Timer), circle_Image);
		}
		
	} 
}
