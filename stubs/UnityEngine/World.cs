// Stand-in for the Unity engine (the player loop, internal): the object world, lifecycle messages by reflection, Invoke timers, coroutines, Destroy and scene switches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class World
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<KeyValuePair<float, Object>> delayedDestroys = new List<KeyValuePair<float, Object>>();
		internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static string pendingScene;
		internal static AsyncOperation pendingAsync;
		internal static Scene activeScene;
		static int loading;	// > 0 while a scene builder runs: Awake waits until the scene is complete
		static bool inFrame;

		class Invocation { public MonoBehaviour mb; public string method; public float due, rate; }

		internal static void Reset()
		{
			foreach (GameObject g in objects.ToList())
				foreach (Component c in g.components)
					c.destroyed = true;
			foreach (GameObject g in objects)
				g.destroyed = true;
			objects.Clear(); invokes.Clear(); coroutines.Clear(); destroyQueue.Clear(); delayedDestroys.Clear(); builders.Clear();
			pendingScene = null; pendingAsync = null; activeScene = new Scene(); loading = 0; inFrame = false;
		}

		internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.destroyed).ToList(); }

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			if (typeof(GameObject).IsAssignableFrom(type))
				return Live().Where(g => g.activeInHierarchy).Cast<Object>().ToList();
			return Live().Where(g => g.activeInHierarchy)
				.SelectMany(g => g.components.Where(c => !c.destroyed && type.IsInstanceOfType(c))).Cast<Object>().ToList();
		}

		// ---- messages by name, any access level, as Unity finds them
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		static MethodInfo[] Methods(Type type, string name)
		{
			if (!methodCache.TryGetValue((type, name), out MethodInfo[] found))
			{
				var list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name && !m.IsAbstract));
				methodCache[(type, name)] = found = list.ToArray();
			}
			return found;
		}

		// calls name() or name(arg) on the behaviour; false when it has no such method
		internal static bool Call(MonoBehaviour mb, string name, object arg = null, bool withArg = false)
		{
			MethodInfo m = null;
			foreach (MethodInfo c in Methods(mb.GetType(), name))
			{
				ParameterInfo[] ps = c.GetParameters();
				if (withArg && ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { m = c; break; }
				if (ps.Length == 0 && m == null) m = c;
			}
			if (m == null)
				return false;
			try
			{
				object r = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
				if (r is IEnumerator e)
					StartCoroutine(mb, e);
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogError(ex.InnerException);
			}
			return true;
		}

		// SendMessage: every MonoBehaviour of an active object, enabled or not
		internal static bool Send(GameObject g, string name, object arg, bool withArg)
		{
			if (g.destroyed || !g.activeInHierarchy)
				return false;
			bool any = false;
			foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
				if (!mb.destroyed)
					any |= Call(mb, name, arg, withArg);
			return any;
		}

		// Application.Quit: OnApplicationQuit to the behaviours of every active object
		internal static void Quit()
		{
			foreach (GameObject g in Live())
				Send(g, "OnApplicationQuit", null, false);
		}

		// ---- lifecycle
		internal static void ComponentAdded(Component c)
		{
			if (loading == 0 && c is MonoBehaviour mb && c.go.activeInHierarchy)
				Wake(mb);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb.enabled && !mb.onEnabled && !mb.destroyed && mb.go.activeInHierarchy)
			{
				mb.onEnabled = true;
				Call(mb, "OnEnable");
			}
		}

		static void Sleep(MonoBehaviour mb)
		{
			if (mb.onEnabled)
			{
				mb.onEnabled = false;
				Call(mb, "OnDisable");
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || loading > 0 || !mb.awoken || mb.go == null || !mb.go.activeInHierarchy)
				return;
			if (mb.enabled)
				Wake(mb);
			else
				Sleep(mb);
		}

		// the object's active-in-hierarchy state flipped: Awake/OnEnable or OnDisable down its tree
		internal static void ActiveChanged(GameObject g, bool nowActive)
		{
			if (loading > 0)
				return;
			if (nowActive)
				ActivateTree(g);
			else
				DeactivateTree(g);
		}

		static void ActivateTree(GameObject g)
		{
			if (g.destroyed || !g.activeInHierarchy)
				return;
			foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
				if (!mb.destroyed && g.activeInHierarchy)
					Wake(mb);
			foreach (Transform child in g.tr.children.ToList())
				ActivateTree(child.gameObject);
		}

		static void DeactivateTree(GameObject g)
		{
			if (g.destroyed)
				return;
			foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
			{
				Sleep(mb);
				coroutines.RemoveAll(co => co.owner == mb);
			}
			foreach (Transform child in g.tr.children.ToList())
				if (child.gameObject.activeSelf)
					DeactivateTree(child.gameObject);
		}

		static List<MonoBehaviour> Running()
		{
			return objects.ToList().Where(g => !g.destroyed && g.activeInHierarchy)
				.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
		}

		static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.started && mb.enabled && mb.go.activeInHierarchy; }

		static void StartPass()
		{
			List<MonoBehaviour> todo;
			while ((todo = Running().Where(mb => !mb.started && mb.awoken && mb.enabled).ToList()).Count > 0)
				foreach (MonoBehaviour mb in todo)
					if (!mb.started && !mb.destroyed && mb.enabled && mb.go.activeInHierarchy)
					{
						mb.started = true;
						Call(mb, "Start");
					}
		}

		static void UpdatePass(string name)
		{
			foreach (MonoBehaviour mb in Running())
				if (Runs(mb))
					Call(mb, name);
		}

		// ---- one frame of the player loop
		internal static void Frame()
		{
			inFrame = true;
			Time.BeginFrame();
			Input.BeginFrame();
			StartPass();
			// Fixed steps run until fixed time catches up with frame time, with no per-frame
			// limit, while Unity caps the catch-up with Time.maximumDeltaTime. With frameTime 1/30
			// and fixedDeltaTime 0.02, the first frame runs one step and the second two.
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
			{
				Time.BeginFixed();
				UpdatePass("FixedUpdate");
				Physics2D.Step();
				Time.EndFixed();
			}
			Input.SendMouseMessages();
			StartPass();
			UpdatePass("Update");
			RunInvokes();
			RunCoroutines();
			UpdatePass("LateUpdate");
			Input.EndFrame();
			EndOfFrame();
			inFrame = false;
		}

		static void EndOfFrame()
		{
			foreach (var d in delayedDestroys.Where(d => d.Key <= Time.time).ToList())
			{
				delayedDestroys.Remove(d);
				destroyQueue.Add(d.Value);
			}
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
			if (pendingAsync != null)
			{
				// Loads are not timed here. The first end of frame after LoadSceneAsync sets
				// progress to 0.9, and a later one, once allowSceneActivation is true, switches
				// the scene and marks it done. In Unity, progress follows the real loading.
				if (pendingAsync.progress < 0.9f)
					pendingAsync.progress = 0.9f;
				else if (pendingAsync.allowSceneActivation)
				{
					AsyncOperation op = pendingAsync;
					pendingAsync = null;
					SwitchScene(op.sceneName);
					op.progress = 1f;
					op.isDone = true;
				}
			}
			if (pendingScene != null)
			{
				string n = pendingScene;
				pendingScene = null;
				SwitchScene(n);
			}
		}

		internal static void LoadScene(string name)
		{
			pendingScene = name;
			if (!inFrame)
				EndOfFrame();
		}

		static void SwitchScene(string name)
		{
			foreach (GameObject g in Live().Where(g => g.tr.parent == null && !g.dontDestroy))
				DestroyNow(g);
			activeScene = new Scene(name);
			Time.timeSinceLevelLoad = 0f;
			// A name with no registered builder still clears the old scene and leaves an empty one
			// active; Unity refuses to load a scene it cannot find, logs an error and keeps the
			// current scene.
			if (builders.TryGetValue(name, out Action build))
			{
				loading++;
				try { build(); }
				finally { loading--; }
				foreach (GameObject g in Live().Where(g => g.tr.parent == null))
					ActivateTree(g);
			}
		}

		// ---- Destroy
		internal static void Destroy(Object obj, float t)
		{
			if (Object.IsNull(obj))
				return;
			if (t > 0f)
				delayedDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
			else if (!destroyQueue.Contains(obj))
				destroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj))
				return;
			if (obj is GameObject g)
			{
				if (g.activeInHierarchy)
					DeactivateTree(g);
				DestroyTree(g);
				if (g.tr.parent != null)
					g.tr.parent.children.Remove(g.tr);
			}
			else if (obj is Component c)
			{
				if (c is Transform)
				{
					Debug.LogError("Destroying the transform component is not permitted.");
					return;
				}
				if (c is MonoBehaviour mb)
				{
					Sleep(mb);
					Forget(mb);
					if (mb.awoken)
						Call(mb, "OnDestroy");
				}
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else
				obj.destroyed = true;
		}

		static void DestroyTree(GameObject g)
		{
			foreach (Transform child in g.tr.children.ToList())
				DestroyTree(child.gameObject);
			foreach (Component c in g.components.ToList())
				if (c is MonoBehaviour mb)
				{
					Forget(mb);
					if (mb.awoken)
						Call(mb, "OnDestroy");
				}
			foreach (Component c in g.components)
				c.destroyed = true;
			g.destroyed = true;
			objects.Remove(g);
		}

		static void Forget(MonoBehaviour mb)
		{
			invokes.RemoveAll(i => i.mb == mb);
			coroutines.RemoveAll(co => co.owner == mb);
		}

		internal static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			if (!Object.IsNull(g))
				g.tr.root.gameObject.dontDestroy = true;
		}

		// ---- Invoke timers (scaled time; they go on while the object is inactive, as in Unity)
		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
		{
			invokes.Add(new Invocation { mb = mb, method = method, due = Time.time + time, rate = rate });
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToList())
			{
				if (!invokes.Contains(i) || i.due > Time.time || i.mb.destroyed)
					continue;
				if (i.rate > 0f)
					i.due += i.rate;
				else
					invokes.Remove(i);
				Call(i.mb, i.method);
			}
		}

		// ---- coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (!mb.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = mb };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		// runs the coroutine to its next wait
		static void Step(Coroutine co)
		{
			co.waitFrame = -1; co.waitUntil = -1f; co.waitFor = null; co.waitOp = null;
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex)
				{
					Debug.LogError(ex);
					break;
				}
				if (!more)
				{
					co.stack.Pop();
					continue;
				}
				// Only nested enumerators, Coroutine, WaitForSeconds and AsyncOperation are told
				// apart. Any other yielded value waits until the next frame, unlike Unity, where
				// WaitForEndOfFrame resumes at the end of the same frame and WaitForFixedUpdate
				// after the next fixed step.
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					co.stack.Push(nested);
					continue;
				}
				if (y is Coroutine other)
				{
					if (other.done)
						continue;
					co.waitFor = other;
				}
				else if (y is WaitForSeconds w)
					co.waitUntil = Time.time + w.seconds;
				else if (y is AsyncOperation op)
				{
					if (op.isDone)
						continue;
					co.waitOp = op;
				}
				else
					co.waitFrame = Time.frameCount;
				return;
			}
			co.done = true;
			coroutines.Remove(co);
			// a coroutine that yielded this one goes on at once
			foreach (Coroutine w in coroutines.Where(w => w.waitFor == co).ToList())
				Step(w);
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (!coroutines.Contains(co) || co.owner.destroyed || !co.owner.go.activeInHierarchy)
					continue;
				bool ready = co.waitFor != null ? co.waitFor.done || !coroutines.Contains(co.waitFor)
					: co.waitOp != null ? co.waitOp.isDone
					: co.waitUntil >= 0f ? Time.time >= co.waitUntil
					: co.waitFrame < Time.frameCount;
				if (ready)
					Step(co);
			}
		}

		// ---- Instantiate: a clone of the object tree, references inside the tree re-pointed to the clones
		internal static Object Instantiate(Object original, Vector3 pos, Quaternion rot)
		{
			if (Object.IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneTree(src, null, map);
			clone.name = src.name + "(Clone)";
			foreach (var pair in map.ToList())
				if (pair.Key is Component c && !(c is Transform))
					CopyFields(c, pair.Value, map);
			clone.tr.position = pos;
			clone.tr.rotation = rot;
			if (loading == 0)
				ActivateTree(clone);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name, false);
			g.AddTransform(src.tr.GetType());
			map[src] = g;
			map[src.tr] = g.tr;
			g.tag = src.tag;
			g.layer = src.layer;
			if (!src.activeSelf)
				g.SetActiveSilently(false);
			CopyFields(src.tr, g.tr, map);
			g.tr.localPosition = src.tr.localPosition;
			g.tr.localRotation = src.tr.localRotation;
			g.tr.localScale = src.tr.localScale;
			if (parent != null)
				g.tr.SetParent(parent, false);
			foreach (Component c in src.components)
				if (!(c is Transform) && !c.destroyed)
				{
					Component n = (Component)Activator.CreateInstance(c.GetType(), true);
					n.go = g;
					if (c is Behaviour b)
						((Behaviour)n).SetEnabledSilently(b.enabled);
					g.components.Add(n);
					map[c] = n;
				}
			foreach (Transform child in src.tr.children)
				if (!child.destroyed)
					CloneTree(child.gameObject, g.tr, map);
			return g;
		}

		// the fields Unity serializes: public or [SerializeField], not static/readonly/[NonSerialized], of serializable types
		static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };
		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(object) && !engineBases.Contains(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Serialized(f, t))
						continue;
					if (TryCopy(f.GetValue(from), f.FieldType, map, out object v))
						f.SetValue(to, v);
				}
		}

		static bool Serialized(FieldInfo f, Type owner)
		{
			if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
				return false;
			// the engine's own types keep their state whole (leaf components' private fields)
			if (owner.Assembly == typeof(World).Assembly)
				return true;
			return f.IsPublic || f.GetCustomAttributes(false).Any(a => a.GetType().Name == "SerializeField");
		}

		static bool SerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return SerializableType(t.GetGenericArguments()[0]);
			if (t.Assembly == typeof(World).Assembly)
				return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t);
		}

		static bool TryCopy(object value, Type declared, Dictionary<object, object> map, out object result)
		{
			result = value;
			if (!SerializableType(declared))
				return false;
			// A null field stays null in the clone; Unity's serializer holds no null for arrays,
			// lists or [Serializable] class fields. It gives the clone an empty collection or a
			// new default instance instead.
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
				return true;
			if (value is Object o)
			{
				if (map.TryGetValue(o, out object mapped))
					result = mapped;
				return true;
			}
			if (value is Array a)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					if (TryCopy(a.GetValue(i), a.GetType().GetElementType(), map, out object e))
						n.SetValue(e, i);
				result = n;
				return true;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				Type et = value.GetType().GetGenericArguments()[0];
				var n = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					n.Add(TryCopy(item, et, map, out object e) ? e : null);
				result = n;
				return true;
			}
			if (value.GetType().IsValueType && value.GetType().Assembly == typeof(World).Assembly)
				return true;
			// a [Serializable] class or struct of the game's: copied field by field (a class once per clone)
			if (!value.GetType().IsValueType && map.TryGetValue(value, out result))
				return true;
			Type type = value.GetType();
			object copy = type.IsValueType ? value
				: type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null ? Activator.CreateInstance(type, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			// Each original class instance maps to one copy, so two fields sharing an object still
			// share one in the clone; Unity's default serializer gives each field its own copy
			// unless [SerializeReference] is used.
			if (!copy.GetType().IsValueType)
				map[value] = copy;
			CopyFields(value, copy, map);
			result = copy;
			return true;
		}
	}
}
