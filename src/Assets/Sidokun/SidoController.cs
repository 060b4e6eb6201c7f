/*
 * Moves the object around the _arrMovePoint waypoints in an endless loop. Each frame it steps
 * toward the current point at _fMoveSpeed units per second while slerping to face it. Travel
 * starts at index 1, not 0, and wraps back to 0 after the last point.
 */
using UnityEngine;

public class SidoController : MonoBehaviour
{
    public Transform[]  _arrMovePoint;
    public float        _fMoveSpeed;
    public float        _fRotSpeed;

    private Transform   _sidoTrans;

    private int         _nCurMovePoint;

    private bool        _bMove;

	void Start()
    {
        _sidoTrans		= transform;

        _nCurMovePoint	= 1;
        
        _bMove	= true;
    }
 
    void Update()
    {
        if (_bMove)
        {
            Vector3  vTargetMovePos = _arrMovePoint[_nCurMovePoint].transform.position;
            Vector3  vCurrMovePos   = vTargetMovePos - _sidoTrans.position;
            Vector3  vNormMovePos   = vCurrMovePos.normalized;

            _sidoTrans.position += (vNormMovePos) * _fMoveSpeed * Time.deltaTime; 
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(vCurrMovePos), _fRotSpeed * Time.deltaTime);

            // Advances once the remaining distance fits within one frame's step; for example,
            // speed 5 at 0.02 s per frame gives a 0.1 unit threshold.
            if (vCurrMovePos.magnitude <= _fMoveSpeed * Time.deltaTime)
            {
                _nCurMovePoint++;
                if (_nCurMovePoint >= _arrMovePoint.Length)
                {
                    _nCurMovePoint = 0;
                }
            }
        }
    }

}
