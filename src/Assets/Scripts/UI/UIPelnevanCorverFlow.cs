/*
 * Abstract base for the drag-to-scroll selectors. It holds the moving transform, its starting
 * position, the item lists, the current index and the callbacks, and declares the positioning and
 * input methods each selector implements. Awake creates empty lists before subclasses fill them.
 */
using System.Collections.Generic;

using UnityEngine;

public abstract class UIPelnevanCorverFlow : MonoBehaviour
{
    //Member
    [HideInInspector]
    public Transform _selectorTrans;

    [HideInInspector]
    public bool _bDraging;

    [HideInInspector]
    public Vector3 _vDragingStartPosition;

    [HideInInspector]
    public Vector3 _vPressOnPosition;

    [HideInInspector]
    public Vector3 _vOriginPosition;

    [HideInInspector]
    public int _nItemTotal;

    [HideInInspector]
    public int _nCurrentIndex;

    [HideInInspector]
    public List<GameObject> _itemList;

    //pet select을 위한 변수 추가 (캐릭터 종속x)
    [HideInInspector]
    public List<GameObject> _petList;

    public float _fItemInterval;

    public enum eActionType
    {
        StartDrag, Drop, Start, None
    }

    /// <summary>
    /// Subclasses call _onAction with StartDrag and Drop, and _onChange with the new index whenever
    /// CalculateCurrentIndex changes it.
    /// </summary>
    public delegate void OnAction(int nIndex, eActionType eType);
    public delegate void OnChangeIndex(int nIndex);

    public OnChangeIndex _onChange;
    public OnAction _onAction;

    public Transform SelectorTransForm { get { return _selectorTrans; } }

    /////////////////////////////////////////////////////////////////////////

    void Awake()
    {
        _selectorTrans = transform;
        // Captured once. AdjustPosition and CalculateCurrentIndex measure every index from this
        // position, where index 0 sits.
        _vOriginPosition = _selectorTrans.localPosition;
        _itemList = new List<GameObject>();
        _petList = new List<GameObject>();
    }

    /////////////////////////////////////////////////////////////////////////

    public abstract void AdjustPosition(float fLimitedSpeed, bool bSmoothMove);
    public abstract void CalculateCurrentIndex();

    public abstract void OnDrag(Vector2 vDelta);
    public abstract void OnDrop();
    public abstract void OnPress(bool bPressed);
    public abstract void OnClick();
}
