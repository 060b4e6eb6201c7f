// Stand-in for UnityEngine's built-in components: Camera, Light, audio, legacy Animation, Animator, renderers and
// meshes, colliders with trigger physics and raycasts, Rigidbody, ParticleSystem.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, orthographicSize = 5f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
		public bool orthographic;
		public int cullingMask = -1;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		public static Camera main
		{
			get
			{
				GameObject go = Engine.Live().FirstOrDefault(g => g.tag == "MainCamera" && g.activeInHierarchy && g.GetComponent<Camera>() != null && g.GetComponent<Camera>().enabled);
				return go == null ? null : go.GetComponent<Camera>();
			}
		}
		public static Camera[] allCameras { get { return Engine.Live().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).Where(c => c != null && c.enabled).ToArray(); } }

		// half extents of the view at distance 1 (perspective) or absolute (orthographic)
		Vector2 Half(float z)
		{
			float h = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 h = Half(c.z);
			return new Vector3(0.5f + c.x / (2 * h.x), 0.5f + c.y / (2 * h.y), c.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector2 h = Half(v.z);
			return transform.position + transform.rotation * new Vector3((v.x - 0.5f) * 2 * h.x, (v.y - 0.5f) * 2 * h.y, v.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 v = new Vector3(s.x / Screen.width, s.y / Screen.height, nearClipPlane);
			Vector3 origin = ViewportToWorldPoint(v);
			v.z = nearClipPlane + 1;
			return new Ray(origin, orthographic ? transform.forward : ViewportToWorldPoint(v) - origin);
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1f, range = 10f;
		public Color color = Color.white;
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	// A clip of length 0 (a blank one) plays until stopped; time follows game time while playing.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop, mute, playOnAwake;
		public float time;
		public AudioClip lastOneShot;
		bool _playing;

		public bool isPlaying { get { return _playing; } }
		public void Play()
		{
			if (clip == null) return;
			if (!_playing) time = 0;
			_playing = true;
		}
		public void Stop() { _playing = false; time = 0; }
		public void Pause() { _playing = false; }
		/// <summary>
		/// Only stores the clip in lastOneShot. Nothing plays, isPlaying and time stay as they
		/// were, and volumeScale is ignored; Unity plays the clip, scaled by volumeScale.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale = 1f) { lastOneShot = c; }

		internal override void Tick(float dt)
		{
			if (!_playing || !enabled) return;
			time += dt * pitch;
			if (clip.length > 0 && time >= clip.length)
			{
				if (loop) time -= clip.length;
				else Stop();
			}
		}
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName, stringParameter;
		public float floatParameter;
		public int intParameter;
	}

	// A blank clip lasts the length the scene gives it, 1 s if none.
	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
		public List<AnimationEvent> events = new List<AnimationEvent>();
		public void AddEvent(AnimationEvent e) { events.Add(e); }
		// a clip that moves its object (curves on its transform): the local pose at its start and at its end
		public bool moves;
		public Vector3 startPosition, endPosition;
		public Quaternion startRotation = Quaternion.identity, endRotation = Quaternion.identity;
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public string name;
		public float speed = 1f, time, weight = 1f;
		public bool enabled;
		public WrapMode wrapMode;
		public float length { get { return clip.length; } }
		public float normalizedTime { get { return time / length; } set { time = value * length; } }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public List<AnimationClip> clips = new List<AnimationClip>();
		public bool playAutomatically = true;
		[NonSerialized] Dictionary<string, AnimationState> _states;
		[NonSerialized] readonly List<string> _queue = new List<string>();

		Dictionary<string, AnimationState> States
		{
			get
			{
				if (_states == null)
				{
					_states = new Dictionary<string, AnimationState>();
					foreach (AnimationClip c in clips.Concat(new[] { clip }).Where(c => c != null))
						if (!_states.ContainsKey(c.name)) _states[c.name] = new AnimationState { clip = c, name = c.name, wrapMode = c.wrapMode };
				}
				return _states;
			}
		}

		public AnimationState this[string name] { get { AnimationState s; return States.TryGetValue(name, out s) ? s : null; } }
		public void AddClip(AnimationClip c, string name)
		{
			clips.Add(c);
			States[name] = new AnimationState { clip = c, name = name, wrapMode = c.wrapMode };
		}
		public bool isPlaying { get { return States.Values.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { return this[name] != null && this[name].enabled; }

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			foreach (AnimationState o in States.Values) o.enabled = false;
			_queue.Clear();
			s.enabled = true;
			if (s.speed >= 0 && s.time >= s.length) s.time = 0;
			return true;
		}
		public AnimationState PlayQueued(string name)
		{
			if (!isPlaying) Play(name);
			else _queue.Add(name);
			return this[name];
		}
		public void Stop()
		{
			foreach (AnimationState s in States.Values)
			{
				s.enabled = false;
				s.time = 0;
			}
			_queue.Clear();
		}
		public void Stop(string name)
		{
			if (this[name] == null) return;
			this[name].enabled = false;
			this[name].time = 0;
		}

		internal override void Tick(float dt)
		{
			if (!enabled) return;
			foreach (AnimationState s in States.Values.Where(s => s.enabled).ToArray())
			{
				float from = s.time;
				s.time += dt * s.speed;
				// Each event the new time has passed is sent with its stringParameter only; Unity
				// passes whichever parameter matches the signature of the receiving method.
				foreach (AnimationEvent e in s.clip.events)
					if (s.speed >= 0 ? e.time > from && e.time <= s.time : e.time < from && e.time >= s.time)
						gameObject.SendMessage(e.functionName, e.stringParameter, SendMessageOptions.DontRequireReceiver);
				if (s.wrapMode == WrapMode.Loop) s.time = Mathf.Repeat(s.time, s.length);
				else if (s.time > s.length || s.time < 0)
				{
					s.enabled = false;
					s.time = Mathf.Clamp(s.time, 0, s.length);
					if (_queue.Count > 0)
					{
						string next = _queue[0];
						_queue.RemoveAt(0);
						this[next].enabled = true;
						this[next].time = 0;
					}
				}
				// The object is posed by a straight Lerp and Slerp between the clip's start and
				// end poses; Unity samples the clip's curves.
				if (s.clip.moves)
				{
					transform.localPosition = Vector3.Lerp(s.clip.startPosition, s.clip.endPosition, s.time / s.length);
					transform.localRotation = Quaternion.Slerp(s.clip.startRotation, s.clip.endRotation, s.time / s.length);
				}
			}
		}
	}

	// Keeps the parameters it is given; lastTrigger records the last SetTrigger.
	public class Animator : Behaviour
	{
		public float speed = 1f;
		public bool applyRootMotion;
		public string lastTrigger;
		[NonSerialized] public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		/// <summary>
		/// The trigger stays true until it is set again; Unity resets a trigger once a transition
		/// uses it.
		/// </summary>
		public void SetTrigger(string name) { lastTrigger = name; parameters[name] = true; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		/// <summary>
		/// Only records the state name. Unlike Unity's Animator, no state machine runs, so neither
		/// this nor any parameter changes a pose or a state.
		/// </summary>
		public void Play(string state) { lastTrigger = state; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;
		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
		}
		/// <summary>
		/// propertyName is ignored and the main color is always set; Unity sets the named shader
		/// property.
		/// </summary>
		public void SetColor(string propertyName, Color c) { color = c; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = { new Material() };
		[NonSerialized] bool _instanced;
		public Material sharedMaterial { get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; } set { sharedMaterials = new[] { value }; } }
		public Material[] materials
		{
			get
			{
				if (!_instanced)
				{
					sharedMaterials = sharedMaterials.Select(m => m == null ? null : new Material(m)).ToArray();
					_instanced = true;
				}
				return sharedMaterials;
			}
			set { sharedMaterials = value; _instanced = true; }
		}
		public Material material { get { return materials.Length > 0 ? materials[0] : null; } set { materials = new[] { value }; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public int vertexCount { get { return vertices.Length; } }
		/// <summary>
		/// mergeSubMeshes and every subMeshIndex are ignored, so everything lands in one triangle
		/// list; Unity keeps one submesh per instance when mergeSubMeshes is false.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
		{
			var v = new List<Vector3>();
			var t = new List<int>();
			foreach (CombineInstance ci in combine.Where(c => c.mesh != null))
			{
				int start = v.Count;
				v.AddRange(useMatrices ? ci.mesh.vertices.Select(p => ci.transform.MultiplyPoint(p)) : ci.mesh.vertices);
				t.AddRange(ci.mesh.triangles.Select(i => i + start));
			}
			vertices = v.ToArray();
			triangles = t.ToArray();
		}
	}
	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
		public int subMeshIndex;
	}
	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		/// <summary>
		/// Returns the shared mesh itself and creates an empty one only when none is set; Unity's
		/// mesh getter gives the filter its own copy of the shared mesh.
		/// </summary>
		public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
	}

	public struct Bounds
	{
		public Vector3 min, max;
		public Vector3 center { get { return (min + max) * 0.5f; } }
		public Vector3 size { get { return max - min; } }
		public bool Intersects(Bounds b)
		{
			return min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
		}
		internal bool IntersectRay(Ray r, out float distance)
		{
			float tmin = 0, tmax = float.MaxValue;
			float[] o = { r.origin.x, r.origin.y, r.origin.z }, d = { r.direction.x, r.direction.y, r.direction.z };
			float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			distance = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
				if (tmin > tmax) return false;
			}
			distance = tmin;
			return true;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		/// <summary>
		/// Any collider type that doesn't override this gets zero-size bounds at its position;
		/// Unity's bounds enclose the collider's shape.
		/// </summary>
		public virtual Bounds bounds { get { Vector3 p = transform.position; return new Bounds { min = p, max = p }; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				Vector3 h = size * 0.5f;
				var corners = new List<Vector3>();
				for (int i = 0; i < 8; i++)
					corners.Add(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)));
				return new Bounds
				{
					min = new Vector3(corners.Min(c => c.x), corners.Min(c => c.y), corners.Min(c => c.z)),
					max = new Vector3(corners.Max(c => c.x), corners.Max(c => c.y), corners.Max(c => c.z))
				};
			}
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic, useGravity = true;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		/// <summary>
		/// Tests each collider's world-axis bounding box, so a rotated box is hit anywhere in its
		/// enclosing box, while Unity tests the exact shape. The default mask -1 includes every
		/// layer, where Unity's default skips the Ignore Raycast layer. A ray that starts inside a
		/// box hits it at distance 0, which Unity does not report.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = -1)
		{
			hit = new RaycastHit();
			float best = maxDistance;
			foreach (Collider c in Engine.Colliders())
			{
				float d;
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.bounds.IntersectRay(ray, out d) || d > best) continue;
				best = d;
				hit = new RaycastHit { collider = c, point = ray.GetPoint(d), distance = d };
			}
			return hit.collider != null;
		}
	}
}
