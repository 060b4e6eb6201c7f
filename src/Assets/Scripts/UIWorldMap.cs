/*
 * Shows the world map. Show creates the background sprite once or reactivates it, runs Initialize
 * while _bInitialized is false, then refreshes the stages. Initialize collects the
 * WorldMap/Stage1..StageN objects, picks the current stage from the clear counts, spawns the saved
 * lobby character as _3DChar[0] on the player mark, and springs the panel toward that stage. Hide
 * destroys that character and clears _bInitialized, so each later Show rebuilds the stage list and
 * the character.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIWorldMap : UIBase
{
	public GameObject _StagePopup;
    public GameObject _PlayerMark;
    List<GameObject> _StageList;
    public UI2DSprite WorldmapBG;

    /// <summary>
    /// Must hold at least four entries. Slot 0 is replaced on each Initialize, and slots 1 to 3 are
    /// never assigned here.
    /// </summary>
    public GameObject[] _3DChar;
    
    UI2DSprite BG;
    int _CurStageID;

    public override void Show()
    {
        if (BG == null)
        {
            BG = Instantiate(WorldmapBG) as UI2DSprite;
        }
        else
        {
            BG.gameObject.SetActive(true);
        }

        NGUITools.SetActive(this.gameObject, true);
        
        if (!_bInitialized)
        {
            Initialize();      
        }
        
        SetStage();
    }

    public override void Hide()
    {
        BG.gameObject.SetActive(false);
        // Destroying the spawned character and clearing _bInitialized makes the next Show run
        // Initialize again.
        DestroyObject(_3DChar[0]);
        _3DChar[0] = null;
        _bInitialized = false;
        NGUITools.SetActive(this.gameObject, false);
    }

    public override void Initialize()
    {
        _bInitialized = true;
	    _StageList = new List<GameObject>();
	    
        for (int i = 0, nEnd = GameDefine.StageMexCount; i < nEnd; ++i)
		{
		    GameObject stage = GameObject.Find("WorldMap/Stage" + (i + 1));
			_StageList.Add(stage);
		}
        
        // While normal clears are below StageMexCount, the current stage equals the normal clear
        // count (4 clears give index 4, the fifth stage). After all normal stages it follows the
        // hard clear count, and after both it uses the last played stage. The value indexes
        // _StageList, so it must stay below StageMexCount.
        if (GameDefine._playerInfo.NomalClearCount >= GameDefine.StageMexCount)
        {
            if (GameDefine._playerInfo.HardClearCount >= GameDefine.StageMexCount)
            {
                _CurStageID = GameDefine._playerInfo.PlayerLastPlayStage;
            }
            else
            {
                _CurStageID = GameDefine._playerInfo.HardClearCount;
            }
        }
        else
        {
            _CurStageID = GameDefine._playerInfo.NomalClearCount;
        }

        // Character Show
        int nCharacterID = ObscuredPrefs.GetInt("LobbyCharacterID");
        string strResourcePath = string.Format("Prefabs/Characters/Character_{0}",nCharacterID.ToString("00"));
        _3DChar[0] = Instantiate(Resources.Load(strResourcePath) as GameObject, Vector3.zero, Quaternion.identity) as GameObject;
        _3DChar[0].transform.parent = _PlayerMark.transform;
        _3DChar[0].transform.localPosition = new Vector3(0f,0f,-30f);
        _3DChar[0].transform.localScale = Vector3.one * 200f;
        _3DChar[0].transform.eulerAngles = new Vector3(0f, 120f,0f);
        NGUITools.SetLayer(_3DChar[0],LayerMask.NameToLayer("GameUI"));

        _PlayerMark.transform.position = _StageList[_CurStageID].transform.position;
        Show3DChar();
                    
        transform.localPosition = Vector3.zero;
        GetComponent<UIPanel>().clipOffset = Vector2.zero;
        
        // Offset that would bring the current stage to the panel origin, clamped to ±640 on x with
        // y and z zeroed. For example, a stage at x = 900 gives -900, which is clamped to -640.
        Vector3 MovingVec = transform.localPosition - _StageList[_CurStageID].transform.localPosition;

        if(MovingVec.x > 0)
        {
            if(MovingVec.x > 640)
            {
                MovingVec.x = 640;
            }
        }
        else if(MovingVec.x < 0)
        {
            if(-640 > MovingVec.x)
            {
                MovingVec.x = -640;
            }
        }

        MovingVec.y = 0;
        MovingVec.z = 0;

        // Animates the panel toward the clamped offset instead of jumping there.
        SpringPanel.Begin(this.gameObject, MovingVec, 10f);
        
    }

	private void SetStage()
	{
        // Sends StageSetting to every stage first, then resends it below to the range whose data
        // may be reloaded.
        for (int i = 0, nEnd = GameDefine.StageMexCount; i < nEnd; ++i)
        {
            _StageList[i].SendMessage("StageSetting");
        }

        int nLastMap = GameDefine._playerInfo.PlayerLastmap;
        int nEndCount = 0;

        // The range includes the stage after the last map, except when the last map is already the
        // final index. For example, with 21 stages and nLastMap 20 the loop stops at 20 instead of
        // reading index 21.
        if (nLastMap == GameDefine.StageMexCount - 1)
        {
            nEndCount = nLastMap;
        }
        else
        {
            nEndCount = nLastMap + 1;
        }
        
        for (int i = 0; i <= nEndCount; ++i)
        {
            // Stage data is loaded only for entries with a non-empty _StageNum string, but
            // StageSetting is resent either way.
            if (!GameDefine._playerInfo._StageNum[i].Equals(string.Empty))
            {
                GameDefine.GetStageData(i);
            }

            _StageList[i].SendMessage("StageSetting");
        }
    }

    public void OnClickStagePopup(int nStageID)
    {
        // All four characters are hidden while the stage popup is open.
        for (int i = 0; i < 4; i++)
        {
            _3DChar[i].SetActive(false);   
        }

        SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.Push);
        _StagePopup.SetActive(true);
        _StagePopup.SendMessage("SetStageInfo", nStageID);
    }

    public void Show3DChar()
    {
        // Stage indexes 6, 13 and 20 each hide one of slots 1 to 3, and every other stage shows
        // all four.
        if (_CurStageID == 6)
        {
            _3DChar[0].SetActive(true);
            _3DChar[1].SetActive(false);
            _3DChar[2].SetActive(true);
            _3DChar[3].SetActive(true);
        }
        else if (_CurStageID == 13)
        {
            _3DChar[0].SetActive(true);
            _3DChar[1].SetActive(true);
            _3DChar[2].SetActive(false);
            _3DChar[3].SetActive(true);
        }
        else if (_CurStageID == 20)
        {
            _3DChar[0].SetActive(true);
            _3DChar[1].SetActive(true);
            _3DChar[2].SetActive(true);
            _3DChar[3].SetActive(false);
        }
        else
        {
            _3DChar[0].SetActive(true);
            _3DChar[1].SetActive(true);
            _3DChar[2].SetActive(true);
            _3DChar[3].SetActive(true);
            
        }
        
        // Slot 0 uses the legacy Animation component, while slots 1 to 3 are driven through their
        // Animator's Idle0 flag.
        _3DChar[0].animation.Play("Run_legacy");
        _3DChar[1].GetComponent<Animator>().SetBool("Idle0",true);
        _3DChar[2].GetComponent<Animator>().SetBool("Idle0",true);
        _3DChar[3].GetComponent<Animator>().SetBool("Idle0",true);
    }

    public void Hide3DChar()
    {
        _3DChar[0].SetActive(false);
        _3DChar[1].SetActive(false);
        _3DChar[2].SetActive(false);
        _3DChar[3].SetActive(false);
    }
}
