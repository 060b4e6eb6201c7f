//========================================//
/*  UIサクンモノビヘイビア〜回転変換     */
//========================================//
using UnityEngine;

/// <summary>
/// UIサクンモノビヘイビア〜回転クラス
/// 
/// 《参照元》
/// なし
/// </summary>
public class UIPelnevanRotate : MonoBehaviour {
	/** ターゲット */
	public Transform _target;
	/** 回転スピード */
	public float _fRotSpeed;
	
	/* 開始時 */
	private void Awake() {
		if( _target == null ) {
			// Without a target, the object rotates itself.
			_target = transform;
		}
	}

	/* ドラッグ時  */
	private void OnDrag( Vector2 vDelta ) {
		// Only the direction of the horizontal drag counts, not its size. Mathf.Sign returns 1 for
		// zero, so a purely vertical drag still turns the target.
		float fSign = Mathf.Sign(vDelta.x);
		_target.eulerAngles += Vector3.up * -fSign * _fRotSpeed * Time.deltaTime;
	}
}
