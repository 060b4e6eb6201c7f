// Stand-in for FXMaker's NcAutoDestruct: destroys an effect object fStartTime + fLifeTime seconds after it is added.
// bSmoothHide stops the effect's particle systems when the life time starts; bRealTime counts unscaled time.
using UnityEngine;
using System.Collections;

public class NcAutoDestruct : MonoBehaviour
{
	float _fStartTime, _fLifeTime, _fElapsed;
	bool _bSmoothHide, _bRealTime;

	public static NcAutoDestruct CreateAutoDestruct(GameObject go, float fStartTime, float fLifeTime, bool bSmoothHide, bool bRealTime)
	{
		NcAutoDestruct ad = go.AddComponent<NcAutoDestruct>();
		ad._fStartTime = fStartTime;
		ad._fLifeTime = fLifeTime;
		ad._bSmoothHide = bSmoothHide;
		ad._bRealTime = bRealTime;
		return ad;
	}

	void Update()
	{
		_fElapsed += _bRealTime ? Time.unscaledDeltaTime : Time.deltaTime;
		if (_bSmoothHide && _fElapsed >= _fStartTime)
		{
			_bSmoothHide = false;
			foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()) ps.Stop();
		}
		if (_fElapsed >= _fStartTime + _fLifeTime) Destroy(gameObject);
	}
}
