/*
 * Pet picker built like the character selector. On its first call, OnInitialize creates one
 * instance per owned pet from GameDefine._playerInfo, then snaps to the requested index. Each pet
 * is named by its index, so OnClick can read the index back from the hit object's name. Drag, drop
 * and click follow the same flow through _onChange and _onAction, but the items live in _petList
 * and _nItemTotal is counted up in PetCreat.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class UIPelnevanPetSelector : UIPelnevanCorverFlow
{
    //Member
    public float _fScaleOffset;
    public float _fPositionOffset;

    /// <summary>
    /// Guards pet creation, so repeated OnInitialize calls only reselect.
    /// </summary>
    bool _bInit = false;

    /////////////////////////////////////////////////////////////////////////

    IEnumerator SmoothMove(Vector3 vArrivePos, float fLimitSpeed)
    {
        // Moves only z, from its current value to the target over fLimitSpeed seconds.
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

    public void OnInitialize(int nSelectIndex)
    {
        if (!_bInit)
        {
            _petList.Clear();

            // _nItemTotal grows by one per PetCreat, so after this loop it has gained the pet
            // count.
            int nTotalItemCount = GameDefine._playerInfo.MyPetCount();

            for (int i = 0; i < nTotalItemCount; i++)
            {
                PetCreat(i, GameDefine._playerInfo.GetMyPetDataByIndex(i).nID);
            }
            _bInit = true;
        }

        _nCurrentIndex = Mathf.Clamp(nSelectIndex, 0, _nItemTotal - 1);
        AdjustPosition(0f, false);
    }

    public void PetCreat(int nIndex, int nID)
    {
        GameObject go;
        string szFullPath = string.Empty;

        // For example, pet id 3 loads "Prefabs/Pet/Pet_03".
        szFullPath = string.Format("Pet_{0}", nID.ToString("00"));
        go = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Pet/" + szFullPath));
        go.SetActive(true);
        // The SmoothFollow component is disabled so that the selector sets the pet's position.
        go.GetComponent<SmoothFollow>().enabled = false;
        go.GetComponent<SmoothFollow>().Init(false);

        go.AddComponent<UIPelnevanPetSelectorItem>();
        //local Box Collider add
        BoxCollider bc = go.AddComponent<BoxCollider>();

        bc.center = new Vector3(0f, 0.12f, 0.03f);
        bc.size = new Vector3(0.16f, 0.75f, 0.17f);

        bc.isTrigger = true;
        // The name is the list index, which OnClick parses with int.Parse.
        go.name = nIndex.ToString();

        go.transform.parent = _selectorTrans;
        // Same layout as the characters: pet i sits at z = -i × _fItemInterval, so
        // AdjustPosition's shift of i intervals brings it to the origin.
        go.transform.localPosition = new Vector3(0.0f, 0, nIndex * -_fItemInterval);
        go.transform.localRotation = Quaternion.Euler(new Vector3(75, -90, 0));
        go.transform.localScale = Vector3.one * 0.5f;

        _petList.Add(go);
        _nItemTotal++;
    }

    public override void AdjustPosition(float fLimitedSpeed, bool bSmoothMove)
    {
        // Unlike the character picker, no animation is played after moving.
        Vector3 vOriginPos = _vOriginPosition;
        vOriginPos += new Vector3(0f, 0f, _nCurrentIndex * _fItemInterval);

        if (bSmoothMove)
        {
            StopAllCoroutines();
            StartCoroutine(SmoothMove(vOriginPos, fLimitedSpeed));
        }
        else
        {
            _selectorTrans.localPosition = vOriginPos;
        }
    }

    public override void CalculateCurrentIndex()
    {
        Vector3 vSelect = _vOriginPosition - _selectorTrans.localPosition;
        // Rounds to the nearest index and clamps it to 0 through total-1. With interval 2 and the
        // row at origin z + 3.2, -1.6 rounds to -2, which gives index 2. _onChange fires only on a
        // change.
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
        AdjustPosition(0.05f, true);

        if (_onAction != null)
        {
            _onAction(_nCurrentIndex, eActionType.Drop);
        }
    }

    public override void OnPress(bool bPressed)
    {
        // Saves the pointer ray's origin and the row's world position for OnDrag; release ends the
        // gesture through OnDrop.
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

        // The first drag event after a press only marks the drag, stops animations and reports
        // StartDrag.
        if (_bDraging)
        {
            Vector3 vDragDelta;
            vDragDelta = _vDragingStartPosition - vMouseMovement;

            Vector3 vTargetOffset = _vPressOnPosition;
            // Shifts the row's world x by a tenth of the pointer's horizontal movement since the
            // press, and keeps the press-time z.
            vTargetOffset.x += vDragDelta.x * 0.1f;
            vTargetOffset = new Vector3(vTargetOffset.x, _selectorTrans.position.y, vTargetOffset.z);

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

        if (Physics.Raycast(ray, out hit, float.PositiveInfinity))
        {
            if (hit.collider != null)
            {
                UIPelnevanPetSelectorItem item = hit.collider.GetComponent<UIPelnevanPetSelectorItem>();
                if (item != null)
                {
                    // Reads back the index that PetCreat stored as the name.
                    int index = int.Parse(item.gameObject.name);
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
                        // A second click on the current pet opens the pet shelf description.
                        UIPetShelf pet = UIManager.Instance.GetUIComponent<UIPetShelf>();
                        if (pet != null)
                        {
                            pet.ShowFigureDesription();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Plays or stops every pet's Animation, skipping pets that have none.
    /// </summary>
    void SetActiveAnimation(bool bPlay)
    {
        for (int i = 0; i < _petList.Count; i++)
        {
            Animation anim = _petList[i].GetComponent<Animation>();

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
}
