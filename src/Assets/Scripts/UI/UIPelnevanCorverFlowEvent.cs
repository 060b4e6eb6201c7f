/*
 * Forwards NGUI press, drag and click messages on this object to the assigned cover flow, so the
 * input collider can sit apart from the selector. With no cover flow assigned, input is ignored.
 */
using UnityEngine;

public class UIPelnevanCorverFlowEvent : MonoBehaviour
{
    public UIPelnevanCorverFlow _corverFlow = null;

    void OnPress(bool bPressed)
    {
        if (_corverFlow != null)
        {
            _corverFlow.OnPress(bPressed);
        }
    }

    void OnDrag(Vector2 vDelta)
    {
        if (_corverFlow != null)
        {
            _corverFlow.OnDrag(vDelta);
        }
    }

    void OnClick()
    {
        if (_corverFlow != null)
        {
            _corverFlow.OnClick();
        }
    }
}
