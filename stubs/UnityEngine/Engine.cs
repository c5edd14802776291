// Stand-in for Unity's player loop: the host-only entry (Step, OnLoadLevel, Reset) and the object bookkeeping behind it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static Action<string> OnLoadLevel;

		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly List<Invocation> s_Invokes = new List<Invocation>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly HashSet<long> s_Contacts = new HashSet<long>();
		static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();
		static GameObject s_MouseTarget;
		static int s_Suspend;
		internal static string s_PendingLevel;

		class Invocation { public MonoBehaviour m_Owner; public string m_Name; public float m_Time, m_Rate; public bool m_Cancelled; }

		// one frame of the player loop
		public static void Step(float deltaTime)
		{
			Time.Advance(deltaTime);
			Input.NextFrame();
			RunStarts();
			// FixedUpdate runs once per Step whatever deltaTime is, unlike Unity, which runs it
			// zero or more times a frame at the fixed timestep.
			Broadcast("FixedUpdate", true);
			CheckTriggers();
			CheckMouse();
			Broadcast("Update", true);
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (!c.m_Done && Ready(c)) Advance(c);
			RunInvokes();
			Broadcast("LateUpdate", true);
			// OnGUI gets one call per Step here, while Unity calls it once per GUI event, usually
			// several times a frame.
			Broadcast("OnGUI", true);
			s_Coroutines.RemoveAll(c => c.m_Done);
			foreach (KeyValuePair<Object, float> p in s_PendingDestroy.ToArray())
				if (p.Value <= Time.time) { s_PendingDestroy.Remove(p); if (Object.IsAlive(p.Key)) DestroyNow(p.Key); }
			if (s_PendingLevel != null) LoadLevel();
			Input.EndFrame();
		}

		public static void Reset()
		{
			foreach (GameObject g in s_Objects.ToArray()) if (Object.IsAlive(g) && g.transform.m_Parent == null) DestroyNow(g);
			s_Objects.Clear(); s_Behaviours.Clear(); s_PendingDestroy.Clear(); s_Invokes.Clear(); s_Coroutines.Clear(); s_Contacts.Clear();
			s_MouseTarget = null; s_PendingLevel = null; s_Suspend = 0;
			Time.Clear(); Input.Clear(); Resources.Clear(); PlayerPrefs.Reload();
			Application.loadedLevelName = ""; Application.lastOpenedURL = null;
			Screen.width = 960; Screen.height = 640;
		}

		static void LoadLevel()
		{
			string level = s_PendingLevel;
			s_PendingLevel = null;
			foreach (GameObject g in s_Objects.ToArray())
				if (Object.IsAlive(g) && g.transform.m_Parent == null && !g.m_DontDestroyOnLoad) DestroyNow(g);
			Application.loadedLevelName = level;
			if (OnLoadLevel != null) OnLoadLevel(level);
			// The argument is always 0 in this stub, whereas Unity passes the index of the loaded
			// level to OnLevelWasLoaded.
			Broadcast("OnLevelWasLoaded", false, 0);
		}

		static void Broadcast(string message, bool startedOnly, object arg = null)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (Object.IsAlive(mb) && (mb.m_Started || !startedOnly) && mb.enabled && mb.m_Awoken && FindMethod(mb.GetType(), message) != null && mb.m_GameObject.activeInHierarchy)
					Message(mb, message, arg, arg != null);
		}

		static void RunStarts()
		{
			for (bool any = true; any;)
			{
				any = false;
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
					if (Object.IsAlive(mb) && !mb.m_Started && mb.m_Awoken && mb.enabled && mb.m_GameObject.activeInHierarchy)
					{
						mb.m_Started = any = true;
						Message(mb, "Start", null, false);
					}
			}
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			MethodInfo found;
			if (s_Methods.TryGetValue((type, name), out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && (found == null || m.GetParameters().Length == 1)) found = m;
			s_Methods[(type, name)] = found;
			return found;
		}

		// calls the named method and gives its result (null when the behaviour has none)
		internal static object CallMethod(MonoBehaviour mb, string name, object arg, bool hasArg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1) args = new object[] { hasArg ? arg : ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null };
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		// a message: a method returning IEnumerator runs as a coroutine
		static void Message(MonoBehaviour mb, string name, object arg, bool hasArg)
		{
			IEnumerator e = CallMethod(mb, name, arg, hasArg) as IEnumerator;
			if (e != null) StartCoroutine(mb, e);
		}

		internal static void SendMessage(GameObject go, string name, object value, SendMessageOptions options)
		{
			bool received = false;
			if (go.activeInHierarchy)
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (Object.IsAlive(mb) && FindMethod(mb.GetType(), name) != null) { received = true; Message(mb, name, value, value != null); }
				}
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void Register(GameObject go) { s_Objects.Add(go); }

		internal static void Attach(GameObject go, Component c)
		{
			c.m_GameObject = go;
			go.m_Components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !go.m_IsAsset) s_Behaviours.Add(mb);
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (t != null && go.GetComponent(t) == null) AddComponent(go, t);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(go, c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && s_Suspend == 0 && !go.m_IsAsset && go.activeInHierarchy) Wake(mb);
			return c;
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_Awoken) { mb.m_Awoken = true; Message(mb, "Awake", null, false); }
			if (Object.IsAlive(mb) && mb.enabled && !mb.m_OnEnableCalled && mb.m_GameObject.activeInHierarchy)
			{
				mb.m_OnEnableCalled = true;
				Message(mb, "OnEnable", null, false);
			}
		}

		static void Disable(MonoBehaviour mb)
		{
			if (!mb.m_OnEnableCalled) return;
			mb.m_OnEnableCalled = false;
			Message(mb, "OnDisable", null, false);
		}

		static List<GameObject> Subtree(GameObject root)
		{
			List<GameObject> l = new List<GameObject>();
			foreach (Transform t in root.transform.GetComponentsInChildren<Transform>(true)) l.Add(t.m_GameObject);
			return l;
		}

		// applies a change to activeSelf or parenting, then sends Awake/OnEnable/OnDisable where activeInHierarchy changed
		internal static void ChangeActivity(GameObject root, Action mutate)
		{
			mutate();
			if (s_Suspend > 0 || root.m_IsAsset || root.m_Destroyed) return;
			foreach (GameObject g in Subtree(root))
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (!Object.IsAlive(mb)) continue;
					if (g.activeInHierarchy) Wake(mb);
					else { Disable(mb); StopCoroutines(mb, x => true); }
				}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || s_Suspend > 0 || mb.m_GameObject == null || mb.m_GameObject.m_IsAsset || !mb.m_GameObject.activeInHierarchy) return;
			if (mb.enabled) Wake(mb); else Disable(mb);
		}

		internal static void MakeAsset(GameObject go)
		{
			go.m_ActiveSelf = true;
			foreach (GameObject g in Subtree(go))
			{
				g.m_IsAsset = true;
				s_Objects.Remove(g);
				foreach (Component c in g.m_Components) if (c is MonoBehaviour mb) s_Behaviours.Remove(mb);
			}
		}

		internal static void ScheduleDestroy(Object o, float t)
		{
			s_PendingDestroy.Add(new KeyValuePair<Object, float>(o, t > 0f ? Time.time + t : float.NegativeInfinity));
		}

		internal static void DestroyNow(Object o)
		{
			GameObject go = o as GameObject;
			Component comp = o as Component;
			if (go != null)
			{
				List<GameObject> all = Subtree(go);
				foreach (GameObject g in all) foreach (Component c in g.m_Components.ToArray()) if (c is MonoBehaviour mb) Disable(mb);
				foreach (GameObject g in all) foreach (Component c in g.m_Components.ToArray()) if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Message(mb, "OnDestroy", null, false);
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
				foreach (GameObject g in all)
				{
					g.m_Destroyed = true;
					s_Objects.Remove(g);
					foreach (Component c in g.m_Components) Forget(c);
				}
			}
			else if (comp != null && !(comp is Transform))
			{
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null)
				{
					Disable(mb);
					if (mb.m_Awoken) Message(mb, "OnDestroy", null, false);
				}
				comp.m_GameObject.m_Components.Remove(comp);
				Forget(comp);
			}
			else if (comp == null) o.m_Destroyed = true;
		}

		static void Forget(Component c)
		{
			c.m_Destroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			s_Behaviours.Remove(mb);
			CancelInvoke(mb, null);
			StopCoroutines(mb, x => true);
		}

		internal static List<Object> FindObjects(Type type, bool includeInactive)
		{
			List<Object> l = new List<Object>();
			foreach (GameObject g in s_Objects)
			{
				if (g.m_Destroyed || (!includeInactive && !g.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(g)) l.Add(g);
				foreach (Component c in g.m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) l.Add(c);
			}
			return l;
		}

		internal static List<GameObject> FindGameObjects(Predicate<GameObject> match)
		{
			return s_Objects.FindAll(g => !g.m_Destroyed && g.activeInHierarchy && match(g));
		}

		internal static GameObject FindGameObject(string name)
		{
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject g in FindGameObjects(x => x.name == first && (slash < 0 || x.transform.m_Parent == null)))
			{
				if (slash < 0) return g;
				Transform t = g.transform.Find(path.Substring(slash + 1));
				if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
			}
			return null;
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.m_GameObject;
			if (src == null)
			{
				Object a = original.CloneAsset();
				a.name = original.name + "(Clone)";
				return a;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			s_Suspend++;
			GameObject root;
			try
			{
				root = CloneTree(src, null, map);
				root.name = src.name + "(Clone)";
				if (position.HasValue) root.transform.localPosition = position.Value;
				if (rotation.HasValue) root.transform.localRotation = rotation.Value;
				foreach (KeyValuePair<object, object> p in new List<KeyValuePair<object, object>>(map))
					if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, map, p.Key.GetType(), 0);
			}
			finally { s_Suspend--; }
			ChangeActivity(root, () => { });
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(src.name);
			map[src] = g;
			map[src.transform] = g.transform;
			g.tag = src.tag; g.layer = src.layer; g.isStatic = src.isStatic;
			g.m_ActiveSelf = src.m_ActiveSelf;
			Transform t = g.transform, st = src.transform;
			if (parent != null) { t.m_Parent = parent; parent.m_Children.Add(t); }
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			foreach (Component c in src.m_Components)
				if (!(c is Transform) && !c.m_Destroyed)
				{
					Component n = (Component)Activator.CreateInstance(c.GetType(), true);
					Attach(g, n);
					map[c] = n;
				}
			foreach (Transform ch in st.m_Children) CloneTree(ch.m_GameObject, t, map);
			return g;
		}

		// Unity's serialization rules for scripts; every non-[NonSerialized] field for the engine's own types
		static List<FieldInfo> SerializedFields(Type type)
		{
			List<FieldInfo> l;
			if (s_Fields.TryGetValue(type, out l)) return l;
			l = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly) continue;
					if (!engine && ((!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType))) continue;
					l.Add(f);
				}
			}
			s_Fields[type] = l;
			return l;
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && SerializableElement(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableElement(t.GetGenericArguments()[0]);
			return SerializableElement(t);
		}

		static bool SerializableElement(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.Assembly == typeof(Object).Assembly) return t.IsValueType || t == typeof(GUIStyle) || t == typeof(GUIContent);
			return (t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, Type type, int depth)
		{
			foreach (FieldInfo f in SerializedFields(type)) f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
		}

		// nested serializable classes stop at Unity's depth limit (7)
		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return n;
			}
			if (v is IList list && t.IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in list) n.Add(CopyValue(e, map, depth));
				return n;
			}
			if (t.Assembly == typeof(Object).Assembly && t.IsValueType) return v;
			if (depth >= 7) return null;
			object copy = t.IsValueType ? v : Activator.CreateInstance(t, true);
			CopyFields(v, copy, map, t, depth + 1);
			return copy;
		}

		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
		{
			s_Invokes.Add(new Invocation { m_Owner = mb, m_Name = name, m_Time = Time.time + time, m_Rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string name)
		{
			foreach (Invocation i in s_Invokes) if (i.m_Owner == (object)mb && (name == null || i.m_Name == name)) i.m_Cancelled = true;
			s_Invokes.RemoveAll(i => i.m_Cancelled);
		}

		internal static bool IsInvoking(MonoBehaviour mb, string name)
		{
			return s_Invokes.Exists(i => !i.m_Cancelled && i.m_Owner == (object)mb && (name == null || i.m_Name == name));
		}

		static void RunInvokes()
		{
			foreach (Invocation i in s_Invokes.ToArray())
			{
				if (i.m_Cancelled || i.m_Time > Time.time) continue;
				if (i.m_Rate > 0f) i.m_Time += i.m_Rate; else i.m_Cancelled = true;
				if (Object.IsAlive(i.m_Owner)) Message(i.m_Owner, i.m_Name, null, false); else i.m_Cancelled = true;
			}
			s_Invokes.RemoveAll(i => i.m_Cancelled);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!mb.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_Owner = mb, m_Routine = routine };
			s_Coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_Coroutines) if (c.m_Owner == (object)mb && match(c)) c.m_Done = true;
		}

		static bool Ready(Coroutine c)
		{
			if (Time.frameCount < c.m_ResumeFrame) return false;
			if (c.m_Wait is WaitForSeconds) return Time.time >= c.m_ResumeTime;
			if (c.m_Wait is Coroutine) return ((Coroutine)c.m_Wait).m_Done;
			if (c.m_Wait is WWW) { ((WWW)c.m_Wait).Wait(); return true; }
			return true;
		}

		static void Advance(Coroutine c)
		{
			bool more = false;
			try { more = !c.m_Done && c.m_Routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); }
			if (!more || c.m_Done)
			{
				c.m_Done = true;
				foreach (Coroutine p in s_Coroutines.ToArray()) if (p.m_Wait == c && !p.m_Done) Advance(p);
				return;
			}
			object y = c.m_Routine.Current;
			c.m_ResumeFrame = Time.frameCount + 1;
			c.m_Wait = y;
			if (y is WaitForSeconds) c.m_ResumeTime = Time.time + ((WaitForSeconds)y).m_Seconds;
			else if (y is IEnumerator) c.m_Wait = StartCoroutine(c.m_Owner, (IEnumerator)y);
		}

		static void CheckTriggers()
		{
			List<Collider> cs = new List<Collider>();
			foreach (Object o in FindObjects(typeof(Collider), false))
				if (((Collider)o).enabled) cs.Add((Collider)o);
			Bounds[] b = cs.ConvertAll(c => c.bounds).ToArray();
			HashSet<long> now = new HashSet<long>();
			for (int i = 0; i < cs.Count; i++)
				for (int j = i + 1; j < cs.Count; j++)
				{
					// Any overlapping pair with a trigger counts here, though Unity also needs a
					// Rigidbody on one side.
					if (!(cs[i].isTrigger || cs[j].isTrigger) || !b[i].Intersects(b[j]) || !Collider.Overlap(cs[i], cs[j])) continue;
					long key = ((long)cs[i].m_InstanceID << 32) ^ (uint)cs[j].m_InstanceID;
					now.Add(key);
					string msg = s_Contacts.Contains(key) ? "OnTriggerStay" : "OnTriggerEnter";
					SendMessage(cs[i].m_GameObject, msg, cs[j], SendMessageOptions.DontRequireReceiver);
					SendMessage(cs[j].m_GameObject, msg, cs[i], SendMessageOptions.DontRequireReceiver);
				}
			// A pair that stops overlapping simply drops out of s_Contacts, so OnTriggerExit is
			// never sent, unlike Unity.
			s_Contacts.Clear();
			s_Contacts.UnionWith(now);
		}

		static void CheckMouse()
		{
			// Only OnMouseDown and OnMouseUp are sent, unlike Unity, which also sends OnMouseDrag,
			// OnMouseEnter, OnMouseOver, OnMouseExit and OnMouseUpAsButton.
			if (Input.GetMouseButtonDown(0) && Camera.main != null)
			{
				RaycastHit hit;
				s_MouseTarget = Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit) ? hit.collider.m_GameObject : null;
				if (s_MouseTarget != null) SendMessage(s_MouseTarget, "OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
			}
			if (Input.GetMouseButtonUp(0) && s_MouseTarget)
			{
				SendMessage(s_MouseTarget, "OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
				s_MouseTarget = null;
			}
		}
	}
}
