/*
 * Prepares the lobby scene: restores the frame rate and any paused time, loads the shared UI root
 * once per run, then starts the lobby UI.
 */
using UnityEngine;

public class Lobby : MonoBehaviour {

  void Start () {

    Application.targetFrameRate = 60;
    if(Time.timeScale == 0f)
      Time.timeScale = 1f;

    // The static flag keeps later lobby visits from creating a second persistent UI root.
    if(GameDefine.bLoadedUI == false)
    {
        GameObject go = Instantiate(Resources.Load("Prefabs/UI/UI Root") as GameObject) as GameObject;
        
        go.transform.position = new Vector3(-10000,0,0);
        DontDestroyOnLoad(go);

        GameDefine.bLoadedUI = true;
    }

		UIManager.Instance.StartLobbyUI();
	}
	
}
