/*
 * Character picker that lays its items out in a row along local z. Start builds one prefab
 * instance per entry of GameDefine.dicCharacterInfo, and OnInitialize shows them and snaps to a
 * chosen index; Start must have run first, since it fills the list. Dragging moves the row,
 * CalculateCurrentIndex turns the row's z into the nearest index, and release snaps to it and
 * reports through _onAction. Clicking an item moves to it, or, if it is already current and its
 * condition holds, opens the figure description.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class UIPelnevanCharacterSelector : UIPelnevanCorverFlow
{
    //Member
    public float _fScaleOffset;
    public float _fPositionOffset;

    public GameObject SelectEffect;

    /// <summary>
    /// Keeps Start from building the items twice.
    /// </summary>
    bool _bInit = false;

    //////////////////////////////////////////////////////////////////////////

    IEnumerator SmoothMove(Vector3 vArrivePos, float fLimitSpeed)
    {
        // Moves only z, from its current value to the target over fLimitSpeed seconds. With 0.05,
        // the snap takes about three frames at 60 fps.
        float fTime = 0f;
        float fStartPos = _selectorTrans.localPosition.z;

        while (fTime < fLimitSpeed)
        {
            fTime += Time.deltaTime;

            float fDelta = Mathf.Lerp(fStartPos, vArrivePos.z, fTime / fLimitSpeed);

            _selectorTrans.localPosition = new Vector3(_selectorTrans.localPosition.x,
                                                       _selectorTrans.localPosition.y,
                                                       fDelta);

            yield return null;
        }
    }

    //////////////////////////////////////////////////////////////////////////

    void Start()
    {
        if (!_bInit)
        {
            _itemList.Clear();
            // Entries are read by position, so keys 0 to Count-1 are expected in dicCharacterInfo.
            int itemCount = GameDefine.dicCharacterInfo.Count;
            string szFullPath = string.Empty;

            for (int i = 0; i < itemCount; i++)
            {
                FigureInfo obj = GameDefine.dicCharacterInfo[i];
                // Two-digit id, so id 7 loads "Prefabs/Characters/Character_07".
                string szNumber = obj.nID.ToString("00");

                szFullPath = string.Format("Character_{0}", szNumber);

                GameObject go;

                go = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Characters/" + szFullPath));
                go.SetActive(true);
                go.AddComponent<UIPelnevanCharacterSelectorItem>();
                //local Box Collider add
                BoxCollider bc = go.AddComponent<BoxCollider>();

                // Trigger collider that OnClick's raycast hits to find the item.
                bc.center = new Vector3(0f, 0.13f, 0.03f);
                bc.size = new Vector3(0.3f, 1.34f, 0.17f);

                bc.isTrigger = true;
                go.name = szFullPath;

                go.transform.parent = _selectorTrans;
                // Item i sits at z = -i × _fItemInterval, so moving the row forward by i intervals
                // brings item i to the origin (see AdjustPosition).
                go.transform.localPosition = new Vector3(0.0f, 0.008f, i * -_fItemInterval);
                go.transform.rotation = Quaternion.Euler(new Vector3(0, 270, 0));
                go.transform.localScale = Vector3.one * 0.22f;

                // Items stay hidden until OnInitialize activates them.
                go.SetActive(false);

                _itemList.Add(go);
            }

            _nItemTotal = _itemList.Count;
            _bInit = true;
        }
    }

    public void OnInitialize(int nSelectIndex)
    {
        for (int i = 0; i < _itemList.Count; i++)
        {
            _itemList[i].SetActive(true);
        }

        // Clamped so that an out-of-range index selects the first or last item.
        _nCurrentIndex = Mathf.Clamp(nSelectIndex, 0, _nItemTotal - 1);
        AdjustPosition(0f, false);
    }

    public override void AdjustPosition(float fLimitedSpeed, bool bSmoothMove)
    {
        // The target is the start position plus _nCurrentIndex intervals on z. With interval 2 and
        // index 3, the row moves to origin z + 6, which puts item 3 (at -6) at the origin.
        Vector3 vOriginPos = _vOriginPosition;
        vOriginPos += new Vector3(0f, 0f, _nCurrentIndex * _fItemInterval);

        if (bSmoothMove)
        {
            // Stops any earlier slide so that two coroutines don't fight over z.
            StopAllCoroutines();
            StartCoroutine(SmoothMove(vOriginPos, fLimitedSpeed));
        }
        else
        {
            _selectorTrans.localPosition = vOriginPos;
        }
        //////////////////////////////////////////////////////////////////////////
        Animation anim = _itemList[_nCurrentIndex].GetComponent<Animation>();

        if (anim != null)
        {
            anim.Play();
        }
    }

    public override void CalculateCurrentIndex()
    {
        // Inverse of AdjustPosition. With interval 2 and the row at origin z + 4.8, vSelect.z is
        // -4.8, -2.4 rounds to -2, and the index is 2. The result is clamped to 0 through total-1,
        // and _onChange fires only when the index changes.
        Vector3 vSelect = _vOriginPosition - _selectorTrans.localPosition;
        float fIndex = -Mathf.Round(vSelect.z / _fItemInterval);
        int nIndex = (int)fIndex;

        if (nIndex >= _nItemTotal)
        {
            nIndex = _nItemTotal - 1;
        }

        if (nIndex <= 0)
        {
            nIndex = 0;
        }

        if (nIndex != _nCurrentIndex)
        {
            _nCurrentIndex = nIndex;

            if (_onChange != null)
            {
                _onChange(_nCurrentIndex);
            }
        }
    }

    public override void OnDrop()
    {
        CalculateCurrentIndex();
        // Snaps to the index nearest where the drag left the row, then reports it as a drop.
        AdjustPosition(0.05f, true);

        if (_onAction != null)
        {
            _onAction(_nCurrentIndex, eActionType.Drop);
        }
    }

    public override void OnPress(bool bPressed)
    {
        // Records the pointer ray's origin and the row's world position at press time, both of
        // which OnDrag measures from. Release ends the gesture through OnDrop.
        _bDraging = false;
        //mouse Position
        Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.lastTouchPosition);

        float fDistance = 0f;

        _vDragingStartPosition = ray.GetPoint(fDistance);
        _vPressOnPosition = _selectorTrans.position;

        if (!bPressed)
        {
            OnDrop();
        }
    }

    public override void OnDrag(Vector2 vDelta)
    {
        Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.lastTouchPosition);

        float fDistance = 0f;

        Vector3 vMouseMovement;
        vMouseMovement = ray.GetPoint(fDistance);

        // The first drag event after a press only starts the drag: it stops animations and reports
        // StartDrag without moving the row.
        if (_bDraging)
        {
            Vector3 vDragDelta;
            vDragDelta = _vDragingStartPosition - vMouseMovement;

            Vector3 vTargetOffset = _vPressOnPosition;
            // Horizontal pointer motion drives the row's world z at a tenth of the distance:
            // moving the pointer 1 unit to the right lowers z by 0.1.
            vTargetOffset.z += vDragDelta.x * 0.1f;
            vTargetOffset = new Vector3(_selectorTrans.position.x, _selectorTrans.position.y, vTargetOffset.z);

            // apply
            _selectorTrans.position = vTargetOffset;
            int nCurrIndex = _nCurrentIndex;

            CalculateCurrentIndex();

            // A tick sound plays each time the drag crosses into a new index.
            if (nCurrIndex != _nCurrentIndex)
            {
                SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.ScrollTick);
            }
        }
        else
        {
            _bDraging = true;
            SetActiveAnimation(false);

            if (_onAction != null)
            {
                _onAction(_nCurrentIndex, eActionType.StartDrag);
            }
        }
    }

    public override void OnClick()
    {
        Ray ray;
        ray = Camera.main.ScreenPointToRay(UICamera.lastTouchPosition);
        RaycastHit hit;

        // The raycast uses Camera.main, whereas press and drag use the NGUI camera.
        if (Physics.Raycast(ray, out hit, float.PositiveInfinity))
        {
            if (hit.collider != null)
            {
                UIPelnevanCharacterSelectorItem item = hit.collider.GetComponent<UIPelnevanCharacterSelectorItem>();
                if (item != null)
                {
                    // Finds the item by name, which is built from the character id.
                    int index = _itemList.FindIndex(delegate (GameObject obj)
                   {
                       if (obj.name == item.gameObject.name)
                       {
                           return true;
                       }
                       return false;
                   });

                    if (_nCurrentIndex != index)
                    {
                        SetActiveAnimation(false);
                        _nCurrentIndex = index;
                        AdjustPosition(0.15f, true);

                        if (_onAction != null)
                        {
                            _onAction(_nCurrentIndex, eActionType.Drop);
                        }
                    }
                    else
                    {
                        // A second click on the current item opens the description only when the
                        // item's condition passes.
                        if (item.GetCondition())
                        {
                            UIFigureShelf obj;
                            obj = UIManager.Instance.GetUIComponent<UIFigureShelf>();

                            if (obj != null)
                            {
                                obj.ShowFigureDesription();
                            }
                        }
                    }
                }
            }
        }
    }

    void SetActiveAnimation(bool bPlay)
    {
        for (int i = 0; i < _itemList.Count; i++)
        {
            Animation anim = _itemList[i].GetComponent<Animation>();

            if (anim != null)
            {
                if (bPlay)
                {
                    anim.Play();
                }
                else
                {
                    anim.Stop();
                }
            }
        }
    }

    /// <summary>
    /// ID indexes _itemList; the effect is moved to that item's world position and shown.
    /// </summary>
    public void PlaySelectEffect(int ID)
    {
        //get selected character
        Vector3 pos = _itemList[ID].transform.position;
        SelectEffect.transform.position = pos;
        SelectEffect.SetActive(true);
    }

    public void CloseSelectEffect()
    {
        SelectEffect.SetActive(false);
    }
}
