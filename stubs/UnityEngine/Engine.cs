// The stand-in engine's loop: frames, lifecycle messages, coroutines, Invoke, SendMessage, Instantiate, Destroy and
// scene loading. Not a Unity API: the host (example/) and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every frame advances exactly this fixed step, about 16.7 ms, whatever real time has
		/// passed, so a run is repeatable; Unity measures the real length of each frame instead.
		/// </summary>
		public const float FrameTime = 1f / 60f;
		public static string[] Scenes = new string[0];
		public static Action<string> SceneBuilder;
		public static TextWriter Out = Console.Out;
		public static readonly List<string> Errors = new List<string>();
		public static bool QuitRequested;

		static readonly List<GameObject> _live = new List<GameObject>();
		static readonly List<MonoBehaviour> _deferred = new List<MonoBehaviour>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<InvokeCall> _invokes = new List<InvokeCall>();
		static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Func<GameObject>> _prefabBuilders = new Dictionary<string, Func<GameObject>>();
		internal static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();
		static readonly Dictionary<Tuple<Type, string>, MethodInfo[]> _methods = new Dictionary<Tuple<Type, string>, MethodInfo[]>();
		static readonly Dictionary<Tuple<Type, string>, MethodInfo> _messages = new Dictionary<Tuple<Type, string>, MethodInfo>();
		static HashSet<long> _contacts = new HashSet<long>();
		static Dictionary<long, Collider[]> _pairs = new Dictionary<long, Collider[]>();
		static int _assetDepth, _deferDepth, _pendingLevel = -1;
		static float _fixedAccum;

		class InvokeCall { public MonoBehaviour owner; public string method; public float time, rate; }

		// ---- host API ----
		public static void RegisterPrefab(string path, Func<GameObject> build) { _prefabBuilders[path] = build; }

		public static GameObject Asset(Func<GameObject> build)
		{
			_assetDepth++;
			try { return build(); }
			finally { _assetDepth--; }
		}

		public static void Reset()
		{
			foreach (GameObject go in _live.ToArray()) DestroyNow(go);
			_live.Clear(); _deferred.Clear(); _coroutines.Clear(); _invokes.Clear(); _destroyQueue.Clear();
			_assets.Clear(); _contacts.Clear(); Errors.Clear();
			_pendingLevel = -1; _fixedAccum = 0; QuitRequested = false;
			Time.Reset();
			Input.EndFrame();
		}

		public static void Start(int level)
		{
			Reset();
			DoLoadLevel(level);
		}

		public static void Press(string name) { Input.Press(name); }

		public static void Run(float seconds)
		{
			int frames = Mathf.RoundToInt(seconds / FrameTime);
			for (int i = 0; i < frames; i++) Frame();
		}

		internal static Object LoadPrefab(string path)
		{
			Func<GameObject> build;
			return _prefabBuilders.TryGetValue(path, out build) ? Asset(build) : null;
		}

		public static GameObject FindAny(string path, int nth = 0) { return Find(path, true, nth); }
		public static IEnumerable<GameObject> Roots() { return Live().Where(g => g.transform.parent == null); }

		public static void Frame()
		{
			Time.unscaledDeltaTime = FrameTime;
			Time.realtimeSinceStartup += FrameTime;
			Time.frameCount++;
			// smoothDeltaTime is set to the same value as deltaTime here, with no averaging,
			// unlike Unity, which smooths it over recent frames.
			Time.deltaTime = Time.smoothDeltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.BeginFrame();

			RunStarts();
			_fixedAccum += Time.deltaTime;
			float dt = Time.deltaTime;
			while (_fixedAccum >= Time.fixedDeltaTime)
			{
				_fixedAccum -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				PhysicsStep();
				ResumeCoroutines(typeof(WaitForFixedUpdate));
				Time.deltaTime = dt;
			}
			Broadcast("Update");
			RunInvokes();
			ResumeCoroutines(null);
			foreach (GameObject go in Live())
				if (go.activeInHierarchy)
					foreach (Component c in go._components.ToArray()) c.Tick(dt);
			// OnGUI is broadcast once per frame here, while Unity calls it at least twice per
			// frame, once for Layout and once for Repaint, and again for each input event.
			Broadcast("LateUpdate");
			GUI.BeginFrame();
			Broadcast("OnGUI");
			ResumeCoroutines(typeof(WaitForEndOfFrame));
			ProcessDestroys();
			Input.EndFrame();
			if (_pendingLevel >= 0)
			{
				int level = _pendingLevel;
				_pendingLevel = -1;
				DoLoadLevel(level);
			}
		}

		// ---- registry ----
		internal static bool BuildingAsset { get { return _assetDepth > 0; } }
		internal static void Register(GameObject go) { _live.Add(go); }
		internal static GameObject[] Live() { return _live.Where(g => !g._destroyed).ToArray(); }

		internal static GameObject Find(string path, bool includeInactive = false, int nth = 0)
		{
			bool rooted = path.StartsWith("/");
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject go in Live())
			{
				if (go.name != parts[parts.Length - 1] || (!includeInactive && !go.activeInHierarchy)) continue;
				Transform t = go.transform;
				int i = parts.Length - 2;
				for (; i >= 0; i--)
				{
					t = t.parent;
					if (t == null || t.name != parts[i]) break;
				}
				if (i < 0 && (!rooted || t.parent == null) && nth-- == 0) return go;
			}
			return null;
		}

		// ---- lifecycle ----
		static IEnumerable<MonoBehaviour> Behaviours(GameObject go)
		{
			return go._components.OfType<MonoBehaviour>().Where(m => !m._destroyed).ToArray();
		}

		static IEnumerable<GameObject> Hierarchy(GameObject go)
		{
			yield return go;
			foreach (Transform t in go.transform._children.ToArray())
				foreach (GameObject g in Hierarchy(t.gameObject)) yield return g;
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb._awoken)
			{
				mb._awoken = true;
				Message(mb, "Awake");
			}
			if (mb._enabled && !mb._enableCalled && !mb._destroyed && mb._go.activeInHierarchy)
			{
				mb._enableCalled = true;
				Message(mb, "OnEnable");
			}
		}

		static void Disable(MonoBehaviour mb)
		{
			if (!mb._enableCalled) return;
			mb._enableCalled = false;
			Message(mb, "OnDisable");
		}

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || c._go._isAsset) return;
			if (_deferDepth > 0) _deferred.Add(mb);
			else if (c._go.activeInHierarchy) Wake(mb);
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			if (go._isAsset) return;
			foreach (GameObject g in Hierarchy(go))
			{
				if (nowActive)
				{
					if (_deferDepth > 0 || !g.activeInHierarchy) continue;
					foreach (MonoBehaviour mb in Behaviours(g)) Wake(mb);
				}
				else
					foreach (MonoBehaviour mb in Behaviours(g))
					{
						Disable(mb);
						StopCoroutines(mb, c => true);
					}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || b._go._isAsset || !mb._awoken) return;
			if (b._enabled && b._go.activeInHierarchy) Wake(mb);
			else if (!b._enabled) Disable(mb);
		}

		static void Defer(Action build)
		{
			_deferDepth++;
			try { build(); }
			finally { _deferDepth--; }
			if (_deferDepth > 0) return;
			MonoBehaviour[] list = _deferred.ToArray();
			_deferred.Clear();
			foreach (MonoBehaviour mb in list)
				if (!mb._destroyed && mb._go.activeInHierarchy) Wake(mb);
		}

		static void RunStarts()
		{
			foreach (GameObject go in Live())
				foreach (MonoBehaviour mb in Behaviours(go))
					if (!mb._started && mb._enableCalled && mb._go.activeInHierarchy)
					{
						mb._started = true;
						object r = Message(mb, "Start");
						if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r, null);
					}
		}

		static void Broadcast(string message)
		{
			foreach (GameObject go in Live())
				foreach (MonoBehaviour mb in Behaviours(go))
					if (mb._started && mb._enabled && mb._go.activeInHierarchy && !mb._destroyed) Message(mb, message);
		}

		// ---- reflection calls ----
		static MethodInfo[] Methods(Type type, string name)
		{
			var key = Tuple.Create(type, name);
			MethodInfo[] found;
			if (_methods.TryGetValue(key, out found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name));
			return _methods[key] = list.ToArray();
		}

		static object Message(MonoBehaviour mb, string name)
		{
			var key = Tuple.Create(mb.GetType(), name);
			MethodInfo m;
			if (!_messages.TryGetValue(key, out m)) _messages[key] = m = Methods(mb.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
			return m == null ? null : Invoke(mb, m, null);
		}

		static object Invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		// Calls a method by name with an optional argument; found is false when there is no such method.
		internal static object Call(object target, string name, object value, bool hasValue, out bool found)
		{
			MethodInfo[] ms = Methods(target.GetType(), name);
			MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && (value == null || x.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
				?? ms.FirstOrDefault(x => x.GetParameters().Length == 0)
				?? ms.FirstOrDefault(x => x.GetParameters().Length == 1);
			if (!hasValue) m = ms.FirstOrDefault(x => x.GetParameters().Length == 0) ?? m;
			found = m != null;
			if (m == null) return null;
			object[] args = m.GetParameters().Length == 0 ? new object[0] : new[] { ConvertArg(value, m.GetParameters()[0].ParameterType) };
			return Invoke(target, m, args);
		}
		internal static object Call(object target, string name, object value, bool hasValue)
		{
			bool found;
			object r = Call(target, name, value, hasValue, out found);
			if (!found) Debug.LogError("Method " + name + " not found on " + target);
			return r;
		}

		static object ConvertArg(object value, Type t)
		{
			if (value == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t.IsInstanceOfType(value)) return value;
			try { return Convert.ChangeType(value, t); }
			catch (Exception) { return value; }
		}

		internal static bool Send(GameObject go, string name, object value, bool hasValue)
		{
			bool any = false;
			foreach (MonoBehaviour mb in Behaviours(go))
			{
				bool found;
				object r = Call(mb, name, value, hasValue, out found);
				any |= found;
				if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r, name);
			}
			return any;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!owner._go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, root = routine, methodName = name };
			c.stack.Push(routine);
			_coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (Coroutine c in _coroutines.Where(c => c.owner == (object)owner && match(c)).ToArray()) Finish(c);
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			_coroutines.Remove(c);
		}

		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(c);
					return;
				}
				if (c.done) return;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) Finish(c);
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					c.stack.Push((IEnumerator)y);
					continue;
				}
				c.wait = y;
				c.resumeFrame = Time.frameCount + 1;
				if (y is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		static void ResumeCoroutines(Type phase)
		{
			foreach (Coroutine c in _coroutines.ToArray())
			{
				if (c.done) continue;
				object w = c.wait;
				bool ready;
				if (w is WaitForFixedUpdate || w is WaitForEndOfFrame) ready = w.GetType() == phase;
				else if (phase != null) ready = false;
				else if (w is WaitForSeconds) ready = Time.time >= c.resumeAt;
				else if (w is Coroutine) ready = ((Coroutine)w).done || ((Coroutine)w).owner == null;
				else ready = Time.frameCount >= c.resumeFrame;
				if (ready) Step(c);
			}
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			_invokes.Add(new InvokeCall { owner = owner, method = method, time = Time.time + time, rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			_invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
		}
		static void RunInvokes()
		{
			foreach (InvokeCall i in _invokes.ToArray())
			{
				if (!_invokes.Contains(i) || Time.time < i.time) continue;
				if (i.rate > 0) i.time += i.rate;
				else _invokes.Remove(i);
				if (i.owner._destroyed) _invokes.Remove(i);
				else Call(i.owner, i.method, null, false);
			}
		}

		// ---- Destroy ----
		internal static void Destroy(Object o, float t)
		{
			if (o == null) return;
			_destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + t));
		}

		static void ProcessDestroys()
		{
			foreach (var d in _destroyQueue.ToArray())
				if (Time.time >= d.Value)
				{
					_destroyQueue.Remove(d);
					DestroyNow(d.Key);
				}
		}

		internal static void DestroyNow(Object o)
		{
			if (o == null) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				GameObject[] all = Hierarchy(go).ToArray();
				foreach (GameObject g in all)
					foreach (MonoBehaviour mb in Behaviours(g)) Disable(mb);
				foreach (GameObject g in all)
					foreach (MonoBehaviour mb in Behaviours(g)) DestroyComponent(mb);
				if (go.transform.parent != null) go.transform.parent._children.Remove(go.transform);
				foreach (GameObject g in all)
				{
					foreach (Component c in g._components) c._destroyed = true;
					g._destroyed = true;
					_live.Remove(g);
				}
				return;
			}
			Component comp = o as Component;
			if (comp is MonoBehaviour) Disable((MonoBehaviour)comp);
			// A Transform passed to Destroy is only flagged as destroyed here and stays on its
			// object; Unity refuses to destroy a Transform and logs an error.
			if (comp != null && !(comp is Transform))
			{
				DestroyComponent(comp);
				comp._go._components.Remove(comp);
			}
			o._destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				StopCoroutines(mb, x => true);
				_invokes.RemoveAll(i => i.owner == (object)mb);
				if (mb._awoken && !mb._destroyed) Message(mb, "OnDestroy");
			}
			c._destroyed = true;
		}

		// ---- scenes ----
		internal static void RequestLoad(int level) { _pendingLevel = level; }
		internal static int SceneIndex(string name) { return Array.IndexOf(Scenes, name); }

		static void DoLoadLevel(int level)
		{
			foreach (GameObject go in Live())
				if (!go._destroyed && go.transform.parent == null && !go._keepOnLoad) DestroyNow(go);
			_contacts.Clear();
			Application.loadedLevel = level;
			Application.loadedLevelName = Scenes[level];
			Defer(() => SceneBuilder(Scenes[level]));
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			GameObject src = original as GameObject ?? (original as Component)._go;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = null;
			Defer(() =>
			{
				root = CloneObject(src, null, map, pairs);
				root.name = src.name + "(Clone)";
				root.transform.localPosition = pos ?? src.transform.position;
				root.transform.localRotation = rot ?? src.transform.rotation;
				foreach (var p in pairs) CopyFields(p.Key, p.Value, map, 0);
			});
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CloneObject(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			go._activeSelf = src._activeSelf;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			if (parent != null)
			{
				go.transform._parent = parent;
				parent._children.Add(go.transform);
			}
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src._components.ToArray())
			{
				if (c is Transform || c._destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy._go = go;
				if (c is Behaviour) ((Behaviour)copy)._enabled = ((Behaviour)c)._enabled;
				go._components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in src.transform._children.ToArray()) CloneObject(child.gameObject, go.transform, map, pairs);
			foreach (var p in pairs.Where(p => p.Value._go == go)) ComponentAdded(p.Value);
			return go;
		}

		static readonly object Skip = new object();

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					object v = CopyValue(f.GetValue(src), map, depth);
					if (v != Skip) f.SetValue(dst, v);
				}
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			Type t = v.GetType();
			if (v is Array)
			{
				Array a = (Array)v, copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)v) copy.Add(CopyValue(o, map, depth));
				return copy;
			}
			if (depth < 8 && t.IsSerializable && t.Assembly != typeof(object).Assembly && t.GetConstructor(Type.EmptyTypes) != null)
			{
				object copy = Activator.CreateInstance(t);
				CopyFields(v, copy, map, depth + 1);
				return copy;
			}
			return Skip;
		}

		// ---- physics ----
		static void PhysicsStep()
		{
			Collider[] cols = Colliders();
			var now = new HashSet<long>();
			var pairs = new Dictionary<long, Collider[]>();
			for (int i = 0; i < cols.Length; i++)
				for (int j = i + 1; j < cols.Length; j++)
				{
					Collider a = cols[i], b = cols[j];
					// Only trigger events come from this step, and a pair needs only intersecting
					// bounds with at least one trigger; Unity also requires a Rigidbody on one of
					// the two, and sends OnCollision messages for solid pairs, which this stub
					// never does.
					if (a._go == b._go || !(a.isTrigger || b.isTrigger) || !a.bounds.Intersects(b.bounds)) continue;
					long key = Math.Min(a._id, b._id) * 1000000L + Math.Max(a._id, b._id);
					now.Add(key);
					pairs[key] = new[] { a, b };
				}
			foreach (long key in now)
			{
				TriggerMessage(_contacts.Contains(key) ? "OnTriggerStay" : "OnTriggerEnter", pairs[key]);
			}
			foreach (long key in _contacts)
			{
				Collider[] p = _pairs[key];
				if (!now.Contains(key) && p[0] && p[1]) TriggerMessage("OnTriggerExit", p);
			}
			_contacts = now;
			_pairs = pairs;
		}

		static void TriggerMessage(string msg, Collider[] p)
		{
			if (p[0] && p[1] && p[0]._go.activeInHierarchy) Send(p[0]._go, msg, p[1], true);
			if (p[0] && p[1] && p[1]._go.activeInHierarchy) Send(p[1]._go, msg, p[0], true);
		}

		internal static Collider[] Colliders()
		{
			return Live().Where(g => g.activeInHierarchy).SelectMany(g => g._components.OfType<Collider>()).Where(c => c.enabled && !c._destroyed).ToArray();
		}
	}
}
