/*
 * Makes its object pulse by looping an iTween scale to half size, each cycle lasting a quarter of
 * MainManager._fBPS. If the main camera has no MainManager, no tween starts.
 */
using UnityEngine;
using System.Collections;

public class UIAni : MonoBehaviour
{
    Animator _animator;
    MainManager _mainmgr;
    void Start()
    {
        _animator = GetComponent<Animator>();
        _mainmgr = Camera.main.GetComponent<MainManager>();

        if (_mainmgr != null)
        {
            float time = _mainmgr._fBPS * 0.25f;

            Hashtable args = new Hashtable();
            args.Add("scale", new Vector3(0.5f, 0.5f, 1f));
            args.Add("time", time);
            args.Add("easetype", iTween.EaseType.easeInCirc);
            args.Add("looptype", iTween.LoopType.loop);
            iTween.ScaleTo(gameObject, args);
        }
    }
}
