//========================================//
/*  UIサクンモノビヘイビア〜伝達追加     */
//========================================//
using UnityEngine;

/// <summary>
/// UIサクンモノビヘイビア〜伝達追加クラス
/// 
/// 《参照元》
/// NGUI
/// </summary>
public class UIPelnevanSendMessage : MonoBehaviour {
	private UIPelnevanButton _targetBtn;
    private UIPelnevanEffectSound _effectSound;
	public bool _bUsingPress;
	private bool _bAbleToSendEvent;
	public bool _bUsingSwipe;
	public Transform _msgTarget;
	public string _szFunction;
	public Object _parameter;
	public bool _bUseSound = true;
	
	/* 開始時 */
	private void Awake() {
		_targetBtn = GetComponent<UIPelnevanButton>();
        if( _bUseSound ) {
            _effectSound = GetComponent<UIPelnevanEffectSound>();
        }
		// Armed so the first press can fire.
		_bAbleToSendEvent = true;
	}

	/* クリック時 */
	void OnClick() {
		// A click sends only when press mode is off, so a click and a press never both send.
		if( !_bUsingPress ) {
			SendMessage();
		}
	}

	/* 押下時 */
	void OnPress( bool bPressed ) {
		// In press mode the message fires once per press and re-arms on release. While the button
		// is disabled, neither firing nor re-arming happens.
		if( _bUsingPress && (_targetBtn == null || _targetBtn.isEnabled) ) {
			if (bPressed) {
				if( _bAbleToSendEvent ) {
					_bAbleToSendEvent = false;
					SendMessage();
				}
			} else {
				_bAbleToSendEvent = true;
			}
		}
	}

	/* ドラッグ時 */
	void OnDrag(Vector2 vDelta) {
		// sqrMagnitude above 1 means a delta longer than one unit, and every such drag event sends
		// again.
		if (_bUsingSwipe && vDelta.sqrMagnitude > 1f) {
			SendMessage();
		}
	}
	
	/* メッセージ送信 */
	private void SendMessage() {
		// A disabled button blocks both the message and the sound.
		if( _targetBtn != null && !_targetBtn.isEnabled ) {
			return;
		}

		if (_msgTarget != null && !string.IsNullOrEmpty(_szFunction)) {
			// Argument priority is the explicit _parameter, then the button itself, then none.
			// DontRequireReceiver keeps a missing method from raising an error.
			if( _parameter != null ) {
				_msgTarget.SendMessage(_szFunction, _parameter, SendMessageOptions.DontRequireReceiver );
			} else if( _targetBtn != null ) {
				_msgTarget.SendMessage (_szFunction, _targetBtn, SendMessageOptions.DontRequireReceiver);
			} else {
				_msgTarget.SendMessage (_szFunction, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		// The sound plays even when no target or function is set. _effectSound was fetched only if
		// _bUseSound was true in Awake.
		if( _bUseSound ) {
	        _effectSound.OnOneShot();
		}
	}
}
