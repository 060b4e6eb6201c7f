/*
 * Applies the same distance-driven scaling, sliding and tinting as the character selector item,
 * for items under a UIPelnevanPetSelector, but without an on/off condition or a cached colour.
 * Start caches the original transform, the parent selector and child renderers. Update works only
 * when the clamped z distance, measured in item intervals, changes.
 */
using UnityEngine;

/// <summary>
/// UIサクンモノビヘイビア〜コンボボックス
///
/// 《参照元》
/// なし
/// </summary>
public class UIPelnevanPetSelectorItem : MonoBehaviour
{
	private Transform _myTrans;
	private UIPelnevanPetSelector _selector;
	private Vector3 _vOriginScale;
	private Vector3 _vOriginPos;
	private SkinnedMeshRenderer[] _arrSkinnedMesh;			// スキン付きメッシュ
	private MeshRenderer[] _arrMesh;						// メッシュ
	private float fPrevDistanceFormStartPoint = Mathf.Infinity;
	
	/**
	 * @brief 初期化
	 * @return 無し
	 */
	void Start()
	{
		_myTrans = transform;
		_vOriginScale = _myTrans.localScale;
		_vOriginPos = _myTrans.localPosition;
		_selector = _myTrans.GetComponentInParent<UIPelnevanPetSelector>();
		
		// 子のスキン付きメッシュ情報を取得
		_arrSkinnedMesh = GetComponentsInChildren<SkinnedMeshRenderer>();
		_arrMesh =  GetComponentsInChildren<MeshRenderer>();
	}

	
	/**
	 * @brief 更新処理
	 * @return 無し
	 */
	void Update()
	{
		if( _selector != null ) {
			Vector3 vPos = _myTrans.localPosition + _selector.SelectorTransForm.localPosition;
			// Clamped to 0–2 intervals, so at 2 or beyond the item stops shrinking and sliding.
			float fLimit = Mathf.Clamp( Mathf.Abs( vPos.z)/_selector._fItemInterval, 0, 2 );
			if( fPrevDistanceFormStartPoint != fLimit ) {
				fPrevDistanceFormStartPoint = fLimit;
				_myTrans.localScale = (Vector3.one * -_selector._fScaleOffset) * fLimit + _vOriginScale;
				_myTrans.localPosition = new Vector3( _vOriginPos.x + fLimit * _selector._fPositionOffset, _myTrans.localPosition.y, _myTrans.localPosition.z);
				
				Color col;
				// Only the exactly centred item, at 0, gets the brighter 80/255 grey; any offset,
				// however small, gives the 30/255 one.
				if( fLimit == 0 ) {
					col = new Color(1.0f/(255.0f/80.0f), 1.0f/(255.0f/80.0f), 1.0f/(255.0f/80.0f));
				} else {
					col = new Color(1.0f/(255.0f/30.0f), 1.0f/(255.0f/30.0f), 1.0f/(255.0f/30.0f));
				}
				// Every material is rewritten on each change of distance, since no previous colour
				// is kept for comparison.
				for( int i = 0; i < _arrSkinnedMesh.Length; i++ ) {
					if( _arrSkinnedMesh[i].materials.Length > 1 ) {
						for( int j = 0; j < _arrSkinnedMesh[i].materials.Length; j++ ) {
							_arrSkinnedMesh[i].materials[j].SetColor("_Color", col);
						}
					} else {
						_arrSkinnedMesh[i].material.SetColor("_Color", col);
					}	
				}
				for( int i = 0; i < _arrMesh.Length; i++ ) {
					_arrMesh[i].material.SetColor("_Color", col);
				}
			}
		}
	}
}
