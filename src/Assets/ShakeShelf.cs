/*
 * Replays the object's Animation every _fDelay seconds while Active is true, and restores the
 * starting local rotation when Active is set false. The Active setter starts or stops the looping
 * Shake coroutine by its string name, which is what lets StopCoroutine find the running loop.
 */
using UnityEngine;
using System.Collections;

public class ShakeShelf : MonoBehaviour
{
    private Animation   _anim;
    private Transform   _trans;

    private Quaternion  _originRotation;

    private bool        _bActive;
    public  float       _fDelay;
    
    public bool Active
    {
        get { return _bActive; }
        set 
        {
            _bActive  = value;

            if (_bActive)
            {
                StartCoroutine("Shake");
            }
            else
            {
                StopCoroutine("Shake");
                // This is the rotation captured in Awake; resetting it undoes any pose the
                // animation left mid-play.
                _trans.localRotation = _originRotation;
            }
        }
    }

    private void Awake()
    {
        _trans = transform;
        _originRotation = transform.localRotation;

        _anim = GetComponent<Animation>();
    }

    IEnumerator Shake()
    {
        while (true)
        {
            yield return new WaitForSeconds(_fDelay);
            if (_anim != null)
            {
                _anim.Play();
            }

            if (_anim != null && _anim.isPlaying)
            {
                yield return 0;
            }
        }
    }
}
