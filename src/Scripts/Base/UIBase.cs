/*
 * Base for UI screens: subclasses implement Show, Hide and Initialize, and UITransform stores the
 * component's transform in _uiTrans the first time it is read.
 */
using UnityEngine;

public abstract class UIBase : MonoBehaviour
{
    [HideInInspector]
    public Transform _uiTrans;
    public bool _bInitialized = false;

    public abstract void Show();
    public abstract void Hide();
    public abstract void Initialize();

    public Transform UITransform
    {
        get
        {
            if (_uiTrans == null)
            {
                _uiTrans = transform;
            }
            return _uiTrans;
        }
    }
}
