/*
 * Ties a map Animator's speed to the song tempo: Start sets it to MainManager._fBPM / 125, scaled
 * 0.95, 1.2 or 1.4 for NOMAL, HARD, EXTREEME (150 BPM on HARD gives 1.44). Update disables the
 * Animator while the player is dead or scrolling stops.
 */
using UnityEngine;

public class MapAnimatorStop : MonoBehaviour {
	private Animator _animator;
	private MainManager _mainManager;
	
	void Start ()
	{
		_animator = GetComponent<Animator>();
		
		if (!_mainManager)
		{
			_mainManager = (MainManager)Camera.main.GetComponent(typeof(MainManager));
		}
		_animator.speed = _mainManager._fBPM / 125.0f;
		
		if (GameDefine.nCurStageLevel == GameDefine.eStageLevel.NOMAL)
		{
			_animator.speed *= 0.95f;
		}
		else if (GameDefine.nCurStageLevel == GameDefine.eStageLevel.HARD)
		{
			_animator.speed *= 1.2f;
		}
		else if (GameDefine.nCurStageLevel == GameDefine.eStageLevel.EXTREEME)
		{
			_animator.speed *= 1.4f;
		}
	}
	
	void Update ()
	{
		if (GameDefine.bPlayerDie || GameDefine.bStopScroll)
		{
			_animator.enabled = false;
		}
		else
		{
			if (_animator.enabled == false)
			{
				_animator.enabled = true;
			}
		}
	}
}
