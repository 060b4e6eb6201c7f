/*
 * Shows a combo hit counter panel that slides in on a hit, stays up while hits keep coming, and
 * fades out once a second passes without one. SetHit is the entry point. It writes the count,
 * refreshes the one-second countdown and, depending on _eState, either starts the show sequence or
 * replays the pop effects. PanelMoveIn hands off to CheckHide, CheckHide hands off to
 * PanelMoveOut, and PanelMoveOut ends in ResetHit, so the state cycles OutWait, In, InWait, Out
 * and back to OutWait. Coroutines are started by name so that RestartComboEffect can stop them by
 * name.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class UIGameHit : MonoBehaviour
{
    //Type
    public enum eGameHitState
    {
        In,
        InWait,
        Out,
        OutWait
    }

    //Member
    float _fRemainHideTime;
    bool _bActive;

    public UILabel _hitCountLabel;
    public UISprite _hitBgSprite;
    public UISprite _hitAlphaObject;

    Transform _hitTrans;
    Transform _alphaObjTrans;
    Transform _numberTrans;

    eGameHitState _eState;

    /// <summary>
    /// Each flag is true while its coroutine runs, so RestartComboEffect knows which one to stop
    /// and reset.
    /// </summary>
    bool _bAlreadyAccumulationCombo;
    bool _bAlreadyRunningAlphaObject;

    /// <summary>
    /// When true, SetComboHide has zeroed all alphas, and SetHit only updates the text and timer
    /// without showing or animating the panel.
    /// </summary>
    public bool _bisHide;

    /// <summary>
    /// Keeps the flag and the GameObject's active state together; deactivating the object also
    /// halts its coroutines.
    /// </summary>
    public bool Active
    {
        get { return _bActive; }
        set
        {
            _bActive = value;
            NGUITools.SetActive(gameObject, value);
        }
    }

    void Awake()
    {
        _hitTrans = transform;
        _alphaObjTrans = _hitAlphaObject.transform;
        _numberTrans = _hitCountLabel.transform;
        // Starts hidden in OutWait so that the first SetHit takes the show path.
        _eState = eGameHitState.OutWait;
        Active = false;
    }

    void Update()
    {
    }

    //Public Function
    public void SetComboHide()
    {
        // Toggles the whole display between fully visible and fully transparent.
        if (_bisHide)
        {
            _bisHide = false;
            _hitCountLabel.alpha = 1f;
            _hitBgSprite.alpha = 1f;
            _hitAlphaObject.alpha = 1f;
        }
        else
        {
            _bisHide = true;
            _hitCountLabel.alpha = 0f;
            _hitBgSprite.alpha = 0f;
            _hitAlphaObject.alpha = 0f;
        }
    }

    IEnumerator PanelMoveIn()
    {
        float fTime = 0f;
        float fXpos = 0f;

        // Runs for about 0.1 seconds of frame time and writes only the x of the local position.
        // When it finishes, it waits on the hide countdown.
        while (fTime < 0.1f)
        {
            fTime += Time.deltaTime;
            fXpos = UIMath.OutBack(27f, 27f, fTime / 0.1f);
            _hitTrans.localPosition = new Vector3(fXpos, _hitTrans.localPosition.y, _hitTrans.localPosition.z);
            yield return 0;
        }

        _eState = eGameHitState.InWait;
        StartCoroutine("CheckHide");
    }

    IEnumerator PanelMoveOut()
    {
        float fTime = 0f;
        float fXpos = 0f;
        float fAlpha = 0f;

        // Over about 0.1 seconds, sets the background and label alpha from UIMath.Linear between 1
        // and 0. ResetHit then restores the alphas and deactivates the panel.
        while (fTime < 0.1f)
        {
            fTime += Time.deltaTime;
            fXpos = UIMath.Linear(27f, 27f, fTime / 0.1f);
            fAlpha = UIMath.Linear(1f, 0f, fTime / 0.1f);
            _hitTrans.localPosition = new Vector3(fXpos, _hitTrans.localPosition.y, _hitTrans.localPosition.z);
            _hitBgSprite.alpha = fAlpha;
            _hitCountLabel.alpha = fAlpha;
            yield return 0;
        }

        ResetHit();
    }

    IEnumerator AccumulationCombo()
    {
        _bAlreadyAccumulationCombo = true;

        float fTime = 0f;
        float fScale = 0f;
        float fLimitTime = 0.03f;

        // Three 0.03-second phases scale the number from 1.8 to 1.44, then from 1.44 to 2.34, then
        // from 2.34 to 1: a pop of about 0.09 seconds in total.
        for (int i = 0; i < 3; i++)
        {
            fTime = 0f;

            while (fTime < fLimitTime)
            {
                fTime += Time.deltaTime;

                if (i == 0)
                {
                    fScale = Mathf.Lerp(1.8f, 1.44f, fTime / fLimitTime);
                }
                else if (i == 1)
                {
                    fScale = Mathf.Lerp(1.44f, 2.34f, fTime / fLimitTime);
                }
                else
                {
                    fScale = Mathf.Lerp(2.34f, 1f, fTime / fLimitTime);
                }

                if (fScale < 0f)
                {
                    fScale = 0f;
                }

                _numberTrans.localScale = new Vector3(fScale, fScale, fScale);
                yield return 0;
            }
        }

        // The last frame can stop short of t = 1, so the scale is snapped back to exactly 1.
        _numberTrans.localScale = Vector3.one;
        _bAlreadyAccumulationCombo = false;
    }

    IEnumerator AlphaObject()
    {
        float fTime = 0f;
        float fAlpha = 0f;
        float fScale = 0f;

        NGUITools.SetActive(_hitAlphaObject.gameObject, true);
        _bAlreadyRunningAlphaObject = true;

        // For 0.4 seconds, the overlay takes alpha from UIMath.Linear between 1 and 0 and scale
        // between 1 and 1.3.
        while (fTime < 0.4f)
        {
            fTime += Time.deltaTime;
            fAlpha = UIMath.Linear(1f, 0f, fTime / 0.4f);
            fScale = UIMath.Linear(1f, 1.3f, fTime / 0.4f);
            _hitAlphaObject.alpha = fAlpha;
            _hitAlphaObject.transform.localScale = new Vector3(fScale, fScale, fScale);
            yield return 0;
        }

        // Alpha goes back to 1 before the overlay is hidden, so the next run starts from a visible
        // overlay.
        _hitAlphaObject.alpha = 1f;
        NGUITools.SetActive(_hitAlphaObject.gameObject, false);
        _bAlreadyRunningAlphaObject = false;
    }

    IEnumerator CheckHide()
    {
        // SetHit keeps resetting the timer to 1, so this loop only ends after a full second of
        // frames with no hit.
        while (_fRemainHideTime > 0f)
        {
            _fRemainHideTime -= Time.deltaTime;
            yield return 0;
        }

        _eState = eGameHitState.Out;
        StartCoroutine("PanelMoveOut");
    }

    void DrawHitCount(string txt)
    {
        if (_hitCountLabel != null)
        {
            _hitCountLabel.text = txt;
        }
    }

    void RestartComboEffect()
    {
        // Stops any running pop or overlay before restarting them, so two copies never write the
        // same scale and alpha at once.
        _numberTrans.localScale = Vector3.one;

        if (_bAlreadyAccumulationCombo)
        {
            _bAlreadyAccumulationCombo = false;
            // StopCoroutine with a name only stops coroutines started with the same string, which
            // is why every StartCoroutine here uses names.
            StopCoroutine("AccumulationCombo");
        }

        if (_bAlreadyRunningAlphaObject)
        {
            _bAlreadyRunningAlphaObject = false;
            StopCoroutine("AlphaObject");
            _hitAlphaObject.alpha = 1f;
            _hitAlphaObject.transform.localScale = Vector3.one;
            NGUITools.SetActive(_hitAlphaObject.gameObject, false);
        }

        StartCoroutine("AccumulationCombo");
        StartCoroutine("AlphaObject");
    }

    public void SetHit(int nHit)
    {
        DrawHitCount(nHit.ToString());
        // The label and timer are refreshed even while hidden or mid-slide, so a hidden counter
        // still stays current.
        _fRemainHideTime = 1f;

        if (_bisHide)
        {
            return;
        }

        switch (_eState)
        {
            case eGameHitState.Out:
            case eGameHitState.OutWait:
                // ResetHit stops leftover coroutines, including a fade in progress, and
                // deactivates the object. The object is reactivated right after because Unity
                // cannot start coroutines on an inactive GameObject.
                ResetHit();

                if (!Active)
                {
                    Active = true;
                }

                _eState = eGameHitState.In;
                StartCoroutine("PanelMoveIn");
                RestartComboEffect();
                break;

            case eGameHitState.InWait:
                // While waiting, a new hit only replays the pop effects; the hide countdown was
                // already restarted above.
                RestartComboEffect();
                break;
        }
    }

    /// <summary>
    /// Clears every running coroutine and effect flag, and restores all scales and alphas. It then
    /// moves the panel back along x and deactivates it in OutWait, ready for the next SetHit.
    /// </summary>
    public void ResetHit()
    {
        StopAllCoroutines();

        _bAlreadyRunningAlphaObject = false;
        _bAlreadyAccumulationCombo = false;

        _numberTrans.localScale = Vector3.one;
        _alphaObjTrans.localScale = Vector3.one;

        _hitAlphaObject.alpha = 1f;
        _hitBgSprite.alpha = 1f;
        _hitCountLabel.alpha = 1f;

        _hitTrans.localPosition = new Vector3(450f, _hitTrans.localPosition.y, _hitTrans.localPosition.z);
        NGUITools.SetActive(_hitAlphaObject.gameObject, false);

        _eState = eGameHitState.OutWait;
        Active = false;
    }
}
