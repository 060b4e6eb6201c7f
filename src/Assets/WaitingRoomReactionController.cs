/*
 * Drives the waiting-room camera walk animations that open and close the album, figure shelf and
 * pet views. StartReaction records the action, plays the matching clip forward or in reverse from
 * a fixed fraction of its length, and starts CheckEndAnimation. That coroutine waits until the
 * Animation stops and then shows the matching UI screen. Animation events call the two AnimEvent
 * methods partway through a walk to hide or show the lobby character, pet, Razer_Lobby and dummy
 * dolls, or to fade the screen. Update and SetDelay switch the album lights on and off through
 * _bShow.
 */
using UnityEngine;
using System.Collections;

public class WaitingRoomReactionController : MonoBehaviour {

    public enum eActionType
    {
        OpenAlbum,
        OpenFigureShelf,
        OpenPet,
        
        CloseAlbum,
        CloseFigureShelf,
        ClosePet
    };

    /// <summary>
    /// Holds the last action passed to StartReaction; the animation events and CheckEndAnimation
    /// read it to choose between show and hide and to pick which UI to open.
    /// </summary>
    private eActionType    _eActionType;

	private Animation	_anim;
    public Animation   _characterLightAnimation;
    public Animation   LeftDoorAni;


    public GameObject  AlbumPointLight;
    public GameObject  AlbumSpotLight;
    public GameObject  Razer_Lobby;
    public GameObject  DirectionLight;
    public GameObject  HideCollider;
    public Light       _figureLight;
	/// <summary>
	/// True while an album walk is showing, which lets Update turn on the album lights once the
	/// clip passes 0.6 s.
	/// </summary>
	private bool		_bShow;
    private bool        _bClose;

    private	readonly	string	ALBUM_WALK_ANIM			= "camera_walk_Album2";
    private	readonly	string	CHARACTER_WALK_ANIM		= "camera_walk_cha 1";
    private	readonly	string	PET_WALK_ANIM			= "camera_walk_Pet";

    private GameObject _dummyDolls;

    void Awake()
	{
		_anim	= GetComponent< Animation >();
        _figureLight = _characterLightAnimation.GetComponent<Light>();
        _bShow = false;
        _dummyDolls = GameObject.Find("LobbySunBan/sunban_l/dummyDolls");
	}

    void Update()
    {
        // The clip time is compared in seconds, not as a fraction of the length. During
        // CloseAlbum, _bShow stays true for the 0.2 s that SetDelay waits, so the lights can stay
        // on until it clears them.
        if (_anim[ALBUM_WALK_ANIM].time > 0.6f && _bShow == true)
        {
            AlbumPointLight.SetActive(true);
            AlbumSpotLight.SetActive(true);
        }
    }

    public void AnimEventShowOrHideMyCharacter()
    {
        UIWaitingRoom zWaitingRoom = UIManager.Instance.GetUIComponent<UIWaitingRoom>();

        if (zWaitingRoom != null)
        {
            // Any of the three open actions hides the lobby figures, and every close action shows
            // them again.
            if (_eActionType == eActionType.OpenAlbum ||
                 _eActionType == eActionType.OpenFigureShelf ||
                 _eActionType == eActionType.OpenPet)
            {
                zWaitingRoom.LobbyCharacter.SetActive(false);

                if (zWaitingRoom.LobbyPet != null)
                    zWaitingRoom.LobbyPet.SetActive(false);
                Razer_Lobby.SetActive(false);
                _dummyDolls.SetActive(false);
            }
            else
            {
                zWaitingRoom.LobbyCharacter.SetActive(true);

                if (zWaitingRoom.LobbyPet != null)
                    zWaitingRoom.LobbyPet.SetActive(true);
                Razer_Lobby.SetActive(true);
                _dummyDolls.SetActive(true);
            }
        }
    }

    public void AnimEventShowOrHideDummyDolls()
    {
        if (_eActionType == eActionType.OpenAlbum ||
            _eActionType == eActionType.OpenFigureShelf ||
            _eActionType == eActionType.OpenPet)
        {
            // Only open actions fade the screen; close actions do nothing here.
            UIManager.Instance.ScreenFade(0.2f);
        }
    }

    private IEnumerator CheckEndAnimation()
    {
        // Polls once per frame until every clip on this Animation has stopped.
        while (_anim.isPlaying)
        {
            yield return null;
        }

        switch (_eActionType)
        {
            case eActionType.OpenAlbum:
                AlbumPointLight.SetActive(false);
                AlbumSpotLight.SetActive(false);
                _bShow = false;
                UIManager.Instance.ShowUI(UIManager.eUI.UI_WorldMap);
                // The camera stays off while the world map is shown; CloseAlbum turns it back on.
                GetComponent<Camera>().enabled = false;
                break;
            case eActionType.OpenFigureShelf:
                _dummyDolls.SetActive(false);
                UIManager.Instance.ShowUI(UIManager.eUI.UI_FigureShelf);
                break;
            case eActionType.OpenPet:
                UIManager.Instance.ShowUI(UIManager.eUI.UI_PetShelf);
                break;

            // All three close actions end here, restoring the directional light that OpenPet
            // turned off and returning to the waiting-room UI.
            default:
                DirectionLight.SetActive(true);
                UIManager.Instance.ShowUI(UIManager.eUI.UI_WaitingRoom);
                break;
        }
    }	

	public	void	StartReaction( eActionType eType )
	{
        _eActionType = eType;

		switch (eType)
		{
			case eActionType.OpenAlbum:

                _bClose = false;
				_anim[ALBUM_WALK_ANIM].speed = 1f;
				_anim.Play( ALBUM_WALK_ANIM );
                _bShow = true;

                LeftDoorAni["SunbanSelect_Ani"].speed = 1f;
                LeftDoorAni.Play("SunbanSelect_Ani");

                SFXController.Instance.PlayOpencloseSound(SFXController.eSoundType.LB_System_Chst_o);
				break;
            case eActionType.CloseAlbum:
                _bShow = true;
                _bClose = true;

                GetComponent<Camera>().enabled = true;

				_anim[ALBUM_WALK_ANIM].speed = -1.0f;
				// Reverse playback starts at 60% of the clip rather than the end; for example, a 5
				// s clip starts at 3 s and runs back toward 0.
				_anim[ALBUM_WALK_ANIM].time = _anim[ALBUM_WALK_ANIM].clip.length * 0.6f;
				_anim.Play( ALBUM_WALK_ANIM );

                LeftDoorAni["SunbanSelect_Ani"].speed = -1f;
                // The door clip is set to reverse from 80% of its length but is not played here;
                // SetDelay plays it 0.2 s later with these settings.
                LeftDoorAni["SunbanSelect_Ani"].time = LeftDoorAni["SunbanSelect_Ani"].length * 0.8f;

                SFXController.Instance.PlayOpencloseSound(SFXController.eSoundType.LB_System_Chst_c);
                StartCoroutine("SetDelay",0.2f);
                SFXController.Instance.PlayBGM(SFXController.eSoundType.LB_BGMLoop);
				break;
            case eActionType.OpenFigureShelf:

                _anim[CHARACTER_WALK_ANIM].speed = 1.0f;
                _anim.Play(CHARACTER_WALK_ANIM);
                _characterLightAnimation.Play();
                break;
            case eActionType.CloseFigureShelf:
                _dummyDolls.SetActive(true);
                _characterLightAnimation.Stop();
                _anim[CHARACTER_WALK_ANIM].speed = -1.0f;
                // Reverse playback starts at 80% of the clip; for example, a 5 s clip starts at 4
                // s.
                _anim[CHARACTER_WALK_ANIM].time = _anim[CHARACTER_WALK_ANIM].clip.length * 0.8f;
                _anim.Play(CHARACTER_WALK_ANIM);
                _figureLight.enabled = false;
                break;
            case eActionType.OpenPet:
                DirectionLight.SetActive(false);
                _anim[PET_WALK_ANIM].speed = 1.0f;
                _anim.Play(PET_WALK_ANIM);
                break;
            case eActionType.ClosePet:
                _anim[PET_WALK_ANIM].speed = -1.0f;
                // The pet walk reverses from its full length, so the whole clip plays backward.
                _anim[PET_WALK_ANIM].time = _anim[PET_WALK_ANIM].length * 1.0f;
                _anim.Play(PET_WALK_ANIM);
                break;
			
		}

		// Started after every action, so each reaction ends by opening a UI screen once the
		// animation stops.
		StartCoroutine( CheckEndAnimation() );
	}

    IEnumerator SetDelay(float duration)
    {
        yield return new WaitForSeconds(duration);
        // Plays the door with the reverse speed and start time set by CloseAlbum, then clears
        // _bShow so Update stops relighting the album.
        LeftDoorAni.Play("SunbanSelect_Ani");
        _bShow = false;
        AlbumPointLight.SetActive(false);
        AlbumSpotLight.SetActive(false);
    }
}
