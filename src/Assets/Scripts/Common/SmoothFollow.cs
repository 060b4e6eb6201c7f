/*
 * Each LateUpdate moves local y toward the Player-tagged object's world y plus height by the
 * fraction time, leaving x and z alone; time 0.1 moving from 0 toward 10 gives 1. Init shows or
 * hides effect.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour {

    private Transform _myTrans;
	private Transform _targetTrans;
	public float time;
	public float height = 0;
    public float xOffset = 0f;
	public GameObject effect = null;

    void Start()
    {
        _myTrans = transform;
    }

    public void Init(bool bShow)
    {
        effect.SetActive(bShow);
    }

    void LateUpdate()
    {
        if (!_targetTrans)
        {
            _targetTrans = GameObject.FindGameObjectWithTag("Player").transform;
        }
        _myTrans.localPosition = Vector3.Lerp(_myTrans.localPosition, new Vector3(_myTrans.localPosition.x, (_targetTrans.position.y + height), _myTrans.localPosition.z), time);
    }
}
