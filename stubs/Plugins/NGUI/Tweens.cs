// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenPosition, TweenScale, TweenRotation) and SpringPanel.
// A tween runs while enabled, on unscaled frame time, after its delay; a Once tween that reaches its end disables
// itself and sends callWhenFinished (with the tween's GameObject) to eventReceiver. Enabling a finished Once tween
// plays it again from the start.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float duration = 1f;
	public float delay;
	public GameObject eventReceiver;
	public string callWhenFinished;

	float _fFactor, _fWait, _fDirection = 1f;
	bool _bStarted;

	protected abstract void OnUpdate(float factor);

	void Update()
	{
		float fDelta = Time.unscaledDeltaTime;
		if (!_bStarted)
		{
			_bStarted = true;
			_fWait = delay;
			if (style == Style.Once && _fFactor >= 1f) _fFactor = 0f;
		}
		if (_fWait > 0f)
		{
			_fWait -= fDelta;
			return;
		}
		_fFactor += (duration > 0f ? fDelta / duration : 1f) * _fDirection;
		if (style == Style.Loop) _fFactor = Mathf.Repeat(_fFactor, 1f);
		else if (style == Style.PingPong && (_fFactor > 1f || _fFactor < 0f))
		{
			_fFactor = _fFactor > 1f ? 2f - _fFactor : -_fFactor;
			_fDirection = -_fDirection;
		}
		OnUpdate(Mathf.Clamp01(_fFactor));
		if (style != Style.Once || _fFactor < 1f) return;
		_bStarted = false;
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, gameObject, SendMessageOptions.DontRequireReceiver);
	}

	void Rewind()
	{
		_fFactor = 0f;
		_fDirection = 1f;
		_bStarted = false;
	}

	public void ResetToBeginning()
	{
		Rewind();
		OnUpdate(0f);
	}

	protected void PlayFromStart()
	{
		Rewind();
		enabled = true;
	}

	// The tween of type T on go (added if missing), set to play from the start over duration.
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T>();
		if (tween == null) tween = go.AddComponent<T>();
		tween.duration = duration;
		tween.PlayFromStart();
		return tween;
	}
}

// Fades the UIWidget on its object, or else its UIPanel.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	float Alpha
	{
		get { UIWidget widget = GetComponent<UIWidget>(); return widget != null ? widget.alpha : GetComponent<UIPanel>().alpha; }
		set
		{
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null) widget.alpha = value;
			else GetComponent<UIPanel>().alpha = value;
		}
	}

	protected override void OnUpdate(float factor) { Alpha = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = Begin<TweenAlpha>(go, duration);
		tween.from = tween.Alpha;
		tween.to = alpha;
		return tween;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }
}

// from and to are Euler angles.
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor) { transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor)); }
}

// Eases its object's local position toward the target (a share of strength * frame time each frame) until it is there.
public class SpringPanel : MonoBehaviour
{
	Vector3 _vTarget;
	float _fStrength;

	void Update()
	{
		Vector3 vPos = Vector3.Lerp(transform.localPosition, _vTarget, _fStrength * Time.unscaledDeltaTime);
		if ((_vTarget - vPos).magnitude < 0.01f)
		{
			vPos = _vTarget;
			enabled = false;
		}
		transform.localPosition = vPos;
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel spring = go.GetComponent<SpringPanel>();
		if (spring == null) spring = go.AddComponent<SpringPanel>();
		spring._vTarget = pos;
		spring._fStrength = strength;
		spring.enabled = true;
		return spring;
	}
}
