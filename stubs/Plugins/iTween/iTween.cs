// Stand-in for the iTween plug-in: MoveTo along a path, ScaleTo with loop, FloatUpdate. The tween is a component on
// its target that advances with Time.deltaTime and removes itself at the end; path points take equal shares of time.
using UnityEngine;
using System.Collections;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeInCirc }
	public enum LoopType { loop }

	Vector3[] _vPoints;
	float _fTime, _fElapsed;
	string _szEase;
	bool _bScale, _bLoop;

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Vector3[] path = (Vector3[])Arg(args, "path");
		Vector3[] points = new Vector3[path.Length + 1];
		points[0] = target.transform.position;
		path.CopyTo(points, 1);
		Begin(target, args, false, points);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Begin(target, args, true, new Vector3[] { target.transform.localScale, (Vector3)Arg(args, "scale") });
	}

	/// <summary>
	/// Moves toward the target at a constant speed per second, whereas iTween's FloatUpdate moves
	/// by a share of the remaining difference each frame.
	/// </summary>
	public static float FloatUpdate(float current, float target, float speed)
	{
		float fStep = speed * Time.deltaTime;
		return Mathf.Abs(target - current) <= fStep ? target : current + Mathf.Sign(target - current) * fStep;
	}

	static void Begin(GameObject target, Hashtable args, bool bScale, Vector3[] points)
	{
		foreach (iTween old in target.GetComponents<iTween>())
			if (old._bScale == bScale) Destroy(old);
		iTween tween = target.AddComponent<iTween>();
		tween._bScale = bScale;
		tween._vPoints = points;
		tween._fTime = System.Convert.ToSingle(Arg(args, "time"));
		tween._szEase = Arg(args, "easetype") + "";
		tween._bLoop = Arg(args, "looptype") + "" == "loop";
	}

	static object Arg(Hashtable args, string szKey)
	{
		foreach (DictionaryEntry e in args)
			if (string.Equals((string)e.Key, szKey, System.StringComparison.OrdinalIgnoreCase)) return e.Value;
		return null;
	}

	void Update()
	{
		_fElapsed += Time.deltaTime;
		float t = _fTime > 0 ? Mathf.Clamp01(_fElapsed / _fTime) : 1;
		float f = Ease(t) * (_vPoints.Length - 1);
		int i = Mathf.Min((int)f, _vPoints.Length - 2);
		// Moves in straight lines between path points, whereas iTween's path moves follow a curve
		// through them.
		Vector3 v = Vector3.Lerp(_vPoints[i], _vPoints[i + 1], f - i);
		if (_bScale) transform.localScale = v;
		else transform.position = v;
		if (t < 1) return;
		if (_bLoop) _fElapsed = 0;
		else Destroy(this);
	}

	float Ease(float t)
	{
		switch (_szEase)
		{
			case "easeInCirc": return 1 - Mathf.Sqrt(1 - t * t);
			case "easeOutQuad": return t * (2 - t);
			case "bounce":
				if (t < 1 / 2.75f) return 7.5625f * t * t;
				if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
				if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
				t -= 2.625f / 2.75f;
				return 7.5625f * t * t + 0.984375f;
			// Unknown ease names run linearly here, and so does a missing ease, while iTween uses
			// its own default ease.
			default: return t;
		}
	}
}
