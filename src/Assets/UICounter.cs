/*
 * Shows a countdown on a label. SetCount activates the object and starts RunningCounter, which
 * gives each number one real-time second with a sound and a scale animation, and then shows "Go!".
 * After the "Go!" second, it calls _onFinish if that is set and hides the object again.
 */
using UnityEngine;
using System.Collections;

public class UICounter : MonoBehaviour
{
	public delegate void	OnFinish();
	
	private	int			_nRemainCount;
	
	private	Transform	_counterTrans;
	public	UILabel		_counterLabel;
	public	OnFinish	_onFinish;
	
	void Awake()
	{
		_counterTrans = transform;
		NGUITools.SetActive( gameObject , false );
	}
	
	public	void	SetCount( int nCount )
	{
		NGUITools.SetActive( gameObject , true );
		_nRemainCount = nCount;

		StartCoroutine( "RunningCounter" );
	}
	
	private	void	DrawCount( string txt )
	{
		if( _counterLabel != null )
		{
			_counterLabel.text = txt;
		}
	}

	IEnumerator RunningCounter()
	{
		float	fTime;
		float	fFactor;

		// With a count of 3, the loop runs for 3, 2, 1 and 0, which is four seconds in all.
		while( _nRemainCount > -1 )
		{
			// 타이머 사운드 결정
			if ( _nRemainCount == 0 )
			{	
				DrawCount( "Go!");
			}
			else
			{
				// count 이펙트
				GameDefine.bStopScroll	= false;
				// Counts of 2 and above play Battle01, and the final 1 plays Battle02.
				if( _nRemainCount >= 2 )
				{
					SFXController.Instance.PlayInteractionSound( SFXController.eSoundType.Battle01 );
				}
				else
				{
					SFXController.Instance.PlayInteractionSound( SFXController.eSoundType.Battle02 );					
				}
					
				DrawCount( _nRemainCount.ToString() );
			}
			
			// Real time is used, so the countdown still advances when Time.timeScale is 0.
			fTime = Time.realtimeSinceStartup;
			fFactor = 0;
			float	fCalcTime = fTime;

			while (Time.realtimeSinceStartup - fTime < 1 )
			{
				if( _nRemainCount == 0 )
				{
					// At zero the factor rises ten times faster, reaching 1 after about 0.1 s.
					// After that the scale stops updating for the rest of that second.
					fFactor += (Time.realtimeSinceStartup - fCalcTime) * 10f;
				}
				else
				{
					fFactor += (Time.realtimeSinceStartup - fCalcTime);
				}
				
				if( fFactor < 1.0f )
				{
					fCalcTime = Time.realtimeSinceStartup;
					// Non-zero counts feed the factor forward, while "Go!" feeds it reversed as 1
					// minus the factor.
					float fScale = UIMath.InCirc(2, 0, (_nRemainCount != 0) ? fFactor : (1.0f-fFactor));
					if( fScale < 0 ) fScale = 0;
					
					_counterTrans.localScale = new Vector3( fScale, fScale, fScale );
				}
				
				yield return 0;
			}
			
			_nRemainCount--;	
			
		}

		if( _onFinish != null )
		{
			_onFinish();
		}
		
		NGUITools.SetActive( gameObject , false );
	}
}
