/*
 * Button driven by NGUI press and click messages, with one of three looks chosen by _eBtnType:
 * sprite swap, tint or alpha. isEnabled switches state and look together, and OnPress gives press
 * feedback to standalone buttons. Buttons with a _groupRoot act as a group: clicking one disables
 * it and enables the others.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(UIPelnevanEffectSound))]
public class UIPelnevanButton : UIWidgetContainer
{
    //Type
    public enum eBtnState
    {
        Enable,
        Press,
        Disable
    }

    public enum eBtnType
    {
        Image,
        Color,
        Alpha
    }

    eBtnState _eBtnState;

    public eBtnType _eBtnType = eBtnType.Image;
    /// <summary>
    /// When set, the button takes part in the group under this transform and skips press visuals.
    /// </summary>
    public Transform _groupRoot = null;

    public UISprite _btnSprite = null;
    public UILabel _btnLabel = null;

    public int _nBtnIndex = 0;

    //Editor Variable
    [HideInInspector]
    public string _szEnableSprite;
    [HideInInspector]
    public string _szPressSprite;
    [HideInInspector]
    public string _szDisableSprite;

    [HideInInspector]
    public Color _enableColor = Color.white;

    [HideInInspector]
    public Color _pressColor = Color.yellow;

    [HideInInspector]
    public Color _disableColor = Color.gray;

    [HideInInspector]
    public Color _enableLabelColor = Color.white;

    [HideInInspector]
    public Color _disableLabelColor = Color.gray;

    //Called void
    void Start()
    {
    }

    //Public Function
    public void SetButtonStage(eBtnState stage)
    {
        _eBtnState = stage;
    }

    public bool isEnabled
    {
        get { return (_eBtnState == eBtnState.Enable || _eBtnState == eBtnState.Press); }
        // Applies the look for the current type and recolors the label when one is assigned. The
        // Alpha type uses alpha 0 when enabled and 1 when disabled.
        set
        {
            if (value)
            {
                _eBtnState = eBtnState.Enable;

                if (_eBtnType == eBtnType.Image)
                {
                    SetSprite(_szEnableSprite);
                }
                else if (_eBtnType == eBtnType.Color)
                {
                    SetColor(_enableColor);
                }
                else if (_eBtnType == eBtnType.Alpha)
                {
                    SetAlpha(0f);
                }

                if (_btnLabel != null)
                {
                    SetLabelColor(_enableLabelColor);
                }
            }
            else
            {
                _eBtnState = eBtnState.Disable;

                if (_eBtnType == eBtnType.Image)
                {
                    SetSprite(_szDisableSprite);
                }
                else if (_eBtnType == eBtnType.Color)
                {
                    SetColor(_disableColor);
                }
                else if (_eBtnType == eBtnType.Alpha)
                {
                    SetAlpha(1f);
                }

                if (_btnLabel != null)
                {
                    SetLabelColor(_disableLabelColor);
                }
            }
        }
    }

    void OnEnable()
    {
    }

    void OnPress(bool bPressed)
    {
        // Only standalone buttons that are not disabled react. Alpha buttons change state here but
        // have no press look.
        if (_groupRoot == null && _eBtnState != eBtnState.Disable)
        {
            if (bPressed)
            {
                _eBtnState = eBtnState.Press;

                if (_eBtnType == eBtnType.Image)
                {
                    SetSprite(_szPressSprite);
                }
                else if (_eBtnType == eBtnType.Color)
                {
                    SetColor(_pressColor);
                }
            }
            else
            {
                _eBtnState = eBtnState.Enable;

                if (_eBtnType == eBtnType.Image)
                {
                    SetSprite(_szEnableSprite);
                }
                else if (_eBtnType == eBtnType.Color)
                {
                    SetColor(_enableColor);
                }
            }
        }
    }

    void OnClick()
    {
        // Disabled buttons ignore clicks. Other clicks go to OnGroupAction, which does nothing
        // without _groupRoot.
        if (_eBtnState != eBtnState.Disable)
        {
            OnGroupAction();
        }
    }

    /// <summary>
    /// Ignores the call when no sprite is assigned.
    /// </summary>
    public void SetSprite(string szSprite)
    {
        if (_btnSprite != null)
        {
            _btnSprite.spriteName = szSprite;
        }
    }

    public void SetLabelColor(Color col)
    {
        _btnLabel.color = col;
    }

    public void SetColor(Color col)
    {
        _btnSprite.color = col;
    }

    public void SetAlpha(float fAlpha)
    {
        _btnSprite.alpha = fAlpha;
    }

    public void OnGroupAction()
    {
        // In a group, clicking an enabled button disables it and enables every other
        // UIPelnevanButton under _groupRoot, so the chosen one shows the disabled look. By
        // default, GetComponentsInChildren skips inactive buttons and also returns one on
        // _groupRoot itself.
        if (isEnabled && _groupRoot != null)
        {
            isEnabled = false;
            UIPelnevanButton[] obj = _groupRoot.GetComponentsInChildren<UIPelnevanButton>();
            foreach (UIPelnevanButton btn in obj)
            {
                if (btn == this)
                    continue;

                btn.isEnabled = true;
            }
        }
    }
}
