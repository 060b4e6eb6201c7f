/*
 * Scrolls the material's main texture horizontally by ScrollSpeed per second of smoothed frame
 * time, pausing while the player is dead or scrolling stops.
 */
using UnityEngine;

public class Scroll_Mapping : MonoBehaviour {
    public float ScrollSpeed = 0.5f;
    private float Target_Offset = 0;
	
    
    void Update()
    {
		if(GameDefine.bPlayerDie || GameDefine.bStopScroll){ return;}
		
        Target_Offset += Time.smoothDeltaTime * ScrollSpeed;
        renderer.material.mainTextureOffset = new Vector2(Target_Offset, 0);
    }
}
