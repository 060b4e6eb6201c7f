/*
 * Wraps the AudioSource on its object. Start chooses the clip, and GetCurMusicTime exposes the
 * playback time that notes use as their timeline. The pause and resume methods keep the playback
 * position. In non-stop mode, SetBGMPlayTime arms Update to call NonStopMain at each part
 * boundary.
 */
using UnityEngine;
using System.Collections;

public class BGMManager : MonoBehaviour
{
    private AudioSource _audioSource;
    private float _fChangeTime;
    private int _nPart;

    public bool IsPlayBGM
    {
        get { return _audioSource.isPlaying; }
    }

    void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    // ShowTime plays the chart MainManager picked, a stage its StageBGM; otherwise the clip the scene gave the AudioSource.
    void Start()
    {
        string szName = null;
        StageData stageData;
        if (Application.loadedLevelName.Equals("ShowTime"))
        {
            szName = GetComponent<MainManager>()._szMusicName;
        }
        else if (GameDefine.dicStageInfoData.TryGetValue(GameDefine.nCurStageNumber, out stageData))
        {
            szName = stageData.StageBGM;
        }

        if (szName != null)
        {
            // If the clip fails to load, the clip the scene gave the AudioSource is kept.
            AudioClip clip = Resources.Load("SFX/BGM/" + szName) as AudioClip;
            if (clip != null)
            {
                _audioSource.clip = clip;
            }
        }
    }

    // Non-stop: at each part's start time NonStopMain switches to the hard, then the EX part.
    void Update()
    {
        if (_fChangeTime > 0f && _audioSource.time >= _fChangeTime)
        {
            NonStopMain nonStopMain = GetComponent<NonStopMain>();
            nonStopMain.BGMChange(++_nPart);
            // Example: SetBGMPlayTime(60) with _EXHardChangeTime 50 switches to part 1 at 60s and
            // part 2 at 110s; the time is then set to 0, which stops further checks.
            _fChangeTime = (_nPart == 1) ? _fChangeTime + nonStopMain._EXHardChangeTime : 0f;
        }
    }

    public float GetCurMusicTime()
    {
        return _audioSource.time;
    }

    public void PlayBackGroundMusic()
    {
        // Restores the time read before Play so playback continues from that point.
        float fTime = _audioSource.time;
        _audioSource.Play();
        _audioSource.time = fTime;
    }

    public void SetPauseBGM()
    {
        _audioSource.Pause();
    }

    public void SetBGMPlayTime(float fTime)
    {
        // A value of 0 or less leaves the part switch in Update off.
        _fChangeTime = fTime;
    }
}
