// Stand-in for NGUI's widgets and controls (UIWidget, UILabel, UISprite, UITexture, UI2DSprite, UIPanel, UIProgressBar,
// UISlider, UIToggle, UIWidgetContainer). State lives in fields so Instantiate copies it; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
	public int width = 100;

	public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName;
	[SerializeField] float _fFillAmount = 1f;

	public float fillAmount { get { return _fFillAmount; } set { _fFillAmount = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public Vector2 clipOffset;
}

public class UIProgressBar : MonoBehaviour
{
	[SerializeField] float _fValue = 1f;

	public float value { get { return _fValue; } set { _fValue = Mathf.Clamp01(value); } }
}

// A drag moves the value by delta.x over the width of the widget on the slider's object, then calls functionName
// (with the new value) on eventReceiver.
public class UISlider : UIProgressBar
{
	public GameObject eventReceiver;
	public string functionName;

	void OnDrag(Vector2 delta)
	{
		float fBefore = value;
		value += delta.x / GetComponent<UIWidget>().width;
		if (value != fBefore && eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
	}
}

// Toggles of one group (group != 0) under the same root: turning one on turns the others off; a click turns it on.
public class UIToggle : MonoBehaviour
{
	public int group;
	[SerializeField] bool _bValue;

	public bool value
	{
		get { return _bValue; }
		set
		{
			_bValue = value;
			if (!value || group == 0) return;
			foreach (UIToggle toggle in transform.root.GetComponentsInChildren<UIToggle>(true))
				if (toggle != this && toggle.group == group) toggle._bValue = false;
		}
	}

	void OnClick() { value = group != 0 || !value; }
}

public class UIWidgetContainer : MonoBehaviour { }
