//========================================//
/*  UIサクンモノビヘイビア〜コンボボックス */
//========================================//
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// UIサクンモノビヘイビア〜コンボボックスクラス
/// </summary>
public class UIPelnevanSelector : UIPelnevanCorverFlow {
	public UIPelnevanSelectorItem[] _arrItem;
	
	private bool _bInit;

	/* 初期化 */
	public void OnInitialize( int nSelectIndex ) {
		// Items are laid out only on the first call, so with an interval of 100 they sit at x 0,
		// 100, 200 and y -30. Later calls just reselect and snap.
		if( !_bInit ) {
			for (int i = 0; i < _arrItem.Length; ++i) {
				_arrItem[i].transform.localPosition = new Vector3( i * _fItemInterval, -30, 0 );
				_itemList.Add( _arrItem[i].gameObject );
			}
			_nItemTotal = _itemList.Count;
			_bInit = true;
		}
		// Out-of-range indices are clamped, so with 5 items a request for 7 selects 4. The
		// selector jumps there with no animation.
		_nCurrentIndex = Mathf.Clamp(nSelectIndex, 0, _nItemTotal - 1 );
		AdjustPosition(0, false);
	}
	
	/* 滑らかな移動 */
	private System.Collections.IEnumerator SmoothMove( Vector3 vArrivePos, float fLimitSpeed ) {
		float fTime = 0;
		float fStartPos = _selectorTrans.localPosition.x;
		// fTime/fLimitSpeed reaches or passes 1 on the last frame and Lerp clamps it, so the move
		// ends exactly on the target. A duration of 0 skips the loop and leaves the selector where
		// it is.
		while( fTime < fLimitSpeed ) {
			fTime += Time.deltaTime;
			float fDelta = Mathf.Lerp( fStartPos, vArrivePos.x, fTime/fLimitSpeed );	// 内分計算
			_selectorTrans.localPosition = new Vector3( fDelta, _selectorTrans.localPosition.y, _selectorTrans.localPosition.z );
			yield return null;
		}
	}

	/* 選択開始 */
	public override void OnPress(bool bPressed) {
		// Clearing the flag makes the next OnDrag only announce StartDrag instead of moving the
		// selector.
		_bDraging = false;
		// The point at distance 0 is the ray's origin, the touch position projected onto the
		// camera's near plane.
		Ray ray = UICamera.currentCamera.ScreenPointToRay( UICamera.lastTouchPosition );
		float fDistance = 0f;
		_vDragingStartPosition = ray.GetPoint(fDistance);
		_vPressOnPosition = _selectorTrans.position;

		if( !bPressed ) {
			OnDrop();
		}
	}

	/* ドラッグ */
	public override void OnDrag(Vector2 vDelta) {
		Ray ray = UICamera.currentCamera.ScreenPointToRay( UICamera.lastTouchPosition );
		float fDistance = 0f;
		Vector3 vNowOnPosition = ray.GetPoint(fDistance);

		if( _bDraging ) {
			// The selector follows the pointer at 2.5 times its movement since the press: moving
			// the touch 0.1 units right puts the selector 0.25 units right of where it was
			// pressed. Only x changes.
			Vector3 vTargetPos = (_vPressOnPosition-(_vDragingStartPosition-vNowOnPosition)*2.5f);
			_selectorTrans.position = new Vector3( vTargetPos.x, _selectorTrans.position.y, _selectorTrans.position.z );

			int nPrevIndex = _nCurrentIndex;
			CalculateCurrentIndex();
			if( nPrevIndex != _nCurrentIndex ) {
				SFXController.Instance.PlayInteractionSound( SFXController.eSoundType.ScrollTick );
			}
		} else {
			_bDraging = true;
			// コールバック
			if( _onAction != null ) {
				_onAction(_nCurrentIndex, eActionType.StartDrag);
			}
		}
	}

	/* ドロップ */
	public override void OnDrop() {
		CalculateCurrentIndex();
		// Snaps to the nearest item over 0.05 seconds before reporting the drop.
		AdjustPosition(0.05f, true);
		// コールバック
		if( _onAction != null ) {
			_onAction(_nCurrentIndex, eActionType.Drop);
		}
	}

	/* クリック */
	public override void OnClick() {
	}

	/* 座標調整 */
	public override void AdjustPosition(float fLimitedSpeed, bool bSmoothMove ) {
		Vector3 vAdjustPos = _vOriginPosition;
		// Item i sits at i times the interval, so the selector moves the opposite way; with an
		// interval of 100 and index 3 it goes 300 left of its origin.
		vAdjustPos -= new Vector3( _nCurrentIndex * _fItemInterval, 0, 0 );
		
		if( bSmoothMove ) {
			// Stops any snap still running, so two coroutines never drive the position at once.
			StopAllCoroutines();
			StartCoroutine( SmoothMove( vAdjustPos, fLimitedSpeed ) );
		} else {
			_selectorTrans.localPosition = vAdjustPos;
		}
	}

	/* カレントインデックス計算 */
	public override void CalculateCurrentIndex() {
		Vector3 vDist = _vOriginPosition - _selectorTrans.localPosition;
		// A selector 260 left of its origin with an interval of 100 gives 2.6, which rounds to
		// index 3 before clamping to the item range. Mathf.Round sends exact halves to the even
		// number.
		float dist = Mathf.Round( vDist.x/_fItemInterval );
		int nRet = (int)dist;
		if( nRet >= _nItemTotal) {
			nRet = _nItemTotal-1;
		}
		if( nRet <= 0 ) {
			nRet = 0;
		}

		// onChange fires only when the index actually changes.
		if( nRet != _nCurrentIndex ) {
			_nCurrentIndex = nRet;
			// コールバック
			if( _onChange != null ) {
				_onChange(_nCurrentIndex);
			}
		}
	}
	
	/* アイテムクリック時 */
	public void OnItemClick( int nIndex ) {
		// Only updates the index and reports it as a Drop; it neither moves the selector nor calls
		// onChange.
		if( _nCurrentIndex != nIndex ) {
			_nCurrentIndex = nIndex;
			// コールバック
			if( _onAction != null ) {
				_onAction(_nCurrentIndex, eActionType.Drop);
			}
		}
	}
}
