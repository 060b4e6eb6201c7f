//========================================//
/*  UIサクンモノビヘイビア〜コンボボックス */
//========================================//
using UnityEngine;

/// <summary>
/// UIサクンモノビヘイビア〜コンボボックスクラス
/// </summary>
public class UIPelnevanSelectorItem : MonoBehaviour {
	/* インデックス */
	public int _nIndex;
	/* 深度変更 */
	public bool depth;
	// クリック無効
	public bool bNonClick;
	
	private Transform _myTrans;
	private UIPelnevanSelector _selector;
	private Vector3 _vOriginScale;
	private Vector3 _vOriginPosition;
	private UISprite _mySprite;
	
	/* 開始時 */
	private void Start() {
		_myTrans = transform;
		_vOriginScale = _myTrans.localScale;
		_vOriginPosition = _myTrans.localPosition;
		// The selector is looked up on this object or its parents; if none is found, Update and
		// clicks do nothing.
		_selector = _myTrans.GetComponentInParent<UIPelnevanSelector>();
		_mySprite = GetComponent<UISprite>();
	}

    /* アップデート */
    private void Update() {
		if( _selector != null ) {
			Vector3 vPos = _myTrans.localPosition + _selector.SelectorTransForm.localPosition;
			float rate = Mathf.Clamp( Mathf.Abs( vPos.x)/_selector._fItemInterval, 0, 1 );				// スケール用レート0〜1
			// X距離による深度計算
			float fLimitZ = Mathf.Clamp( Mathf.Abs( vPos.x)/_selector._fItemInterval, 0, 2 );					// レート0〜2
			// Scale is reset to one every frame.
			_myTrans.localScale = Vector3.one;
			if( depth ) {
				_mySprite.depth = 2-(int)fLimitZ;
			}
		}
	}
	
	/* クリック時 */
	private void OnClick() {
		// bNonClick lets an item ignore clicks; otherwise it reports its own _nIndex.
		if( !bNonClick && (_selector != null) ) {
			_selector.OnItemClick(_nIndex);
		}
	}
}
