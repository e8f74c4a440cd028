// Stand-in for the Unity engine: the player loop, the scene registry and object lifetimes.
// Not Unity API: the host program (player/) and the tests drive the game through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> assets = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool buildingAsset;
		static int deferAwake;
		static List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		static List<Invocation> invokes = new List<Invocation>();
		static List<string> sceneNames = new List<string>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<string, Func<Object>> resourceBuilders = new Dictionary<string, Func<Object>>();
		static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static List<PendingLoad> pendingLoads = new List<PendingLoad>();
		static List<string> log = new List<string>();

		// Length of one frame in real seconds; game time is this times Time.timeScale.
		public static float frameLength = 1f / 60f;

		// Turns an unknown resource path into a placeholder (textures, sounds, sprites); null for none.
		public static Func<string, Type, Object> resourceFallback;

		// Also writes each log line to the console as it comes.
		public static bool echoLog;

		class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float due;
			public float repeat;
		}

		class PendingLoad
		{
			public string name;
			public bool additive;
			public AsyncOperation operation;
		}

		// ---- host-facing ----

		public static void RegisterScene(string name, Action build)
		{
			if (!scenes.ContainsKey(name))
			{
				sceneNames.Add(name);
			}
			scenes[name] = build;
		}

		public static void RegisterResource(string path, Func<Object> build)
		{
			resourceBuilders[path] = build;
			resources.Remove(path);
		}

		// Builds a prefab, as a project's assets hold them: what the build makes is in no scene and
		// wakes only in its clones (Instantiate).
		public static T BuildAsset<T>(Func<T> build)
		{
			bool wasBuilding = buildingAsset;
			buildingAsset = true;
			try
			{
				return build();
			}
			finally
			{
				buildingAsset = wasBuilding;
			}
		}

		public static IList<string> SceneNames
		{
			get { return sceneNames; }
		}

		// Destroys everything and sets time back to zero, so that a test starts as a fresh start does.
		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray())
			{
				if (!g.destroyed && g.transform.parent == null)
				{
					DestroyNow(g);
				}
			}
			objects.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			invokes.Clear();
			pendingLoads.Clear();
			resources.Clear();
			assets.Clear();
			log.Clear();
			Time.Reset();
			Input.ResetInput();
			Application.ResetHost();
			PlayerPrefs.Reload();
			Screen.SetResolution(1280, 720, false);
			AudioListener.volume = 1f;
			AudioListener.pause = false;
			Social.Active = null;
		}

		// The log takes lines from any thread, as the engine's does (the save thread logs its errors).
		public static List<string> TakeLog()
		{
			lock (log)
			{
				List<string> lines = new List<string>(log);
				log.Clear();
				return lines;
			}
		}

		internal static void AddLog(string line)
		{
			lock (log)
			{
				log.Add(line);
			}
			if (echoLog)
			{
				Console.WriteLine(line);
			}
		}

		// Builds a scene now, as the first scene of the player is loaded.
		public static void LoadFirstScene(string name)
		{
			Load(name, false);
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				RunFrame();
			}
		}

		public static void RunSeconds(float seconds)
		{
			RunFrames(Mathf.CeilToInt(seconds / frameLength));
		}

		public static void RunFrame()
		{
			Input.BeginFrame();
			Time.BeginFrame(frameLength);
			RunStarts();
			Time.fixedAccumulator += Time.deltaTime;
			float frameDelta = Time.deltaTime;
			while (Time.fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				Time.fixedAccumulator -= Time.fixedDeltaTime;
				Time.fixedTime += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Time.inFixedStep = true;
				SendToAll("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				Time.inFixedStep = false;
				ResumeCoroutines(1);
				RunStarts();
			}
			Time.deltaTime = frameDelta;
			SendToAll("Update");
			RunInvokes();
			ResumeCoroutines(0);
			foreach (Component c in AllRunning(false))
			{
				if (c.IsRunning)
				{
					c.EngineUpdate();
				}
			}
			SendToAll("LateUpdate");
			GUI.BeginFrame();
			// OnGUI runs once per frame here, while Unity calls it once for each GUI event, with
			// at least a layout pass and a repaint pass every frame.
			SendToAll("OnGUI");
			GUI.EndFrame();
			ResumeCoroutines(2);
			RunDestroys();
			RunLoads();
		}

		// ---- lifetimes ----

		internal static void Register(GameObject go)
		{
			if (go.isAsset)
			{
				assets.Add(go);
			}
			else
			{
				objects.Add(go);
			}
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject g in objects.ToArray())
			{
				if (g.IsLive)
				{
					yield return g;
				}
			}
		}

		internal static List<Component> AllRunning(bool behavioursOnly)
		{
			List<Component> list = new List<Component>();
			foreach (GameObject g in objects.ToArray())
			{
				if (!g.IsLive)
				{
					continue;
				}
				foreach (Component c in g.components)
				{
					if (c.IsRunning && (!behavioursOnly || c is MonoBehaviour))
					{
						list.Add(c);
					}
				}
			}
			return list;
		}

		internal static List<Object> FindLive(Type type, bool includeInactive)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject g in objects.ToArray())
			{
				// Without includeInactive, this skips only objects whose own activeSelf is false,
				// so an active child under an inactive parent is still found. Unity skips every
				// object that is not active in the hierarchy.
				if (g.destroyed || (!includeInactive && !g.activeSelf))
				{
					continue;
				}
				if (type.IsInstanceOfType(g))
				{
					found.Add(g);
				}
				foreach (Component c in g.components)
				{
					if (type.IsInstanceOfType(c) && !c.destroyed)
					{
						found.Add(c);
					}
				}
			}
			if (includeInactive)
			{
				foreach (Object a in assets)
				{
					if (!a.destroyed && type.IsInstanceOfType(a))
					{
						found.Add(a);
					}
					GameObject ag = a as GameObject;
					if (ag != null)
					{
						foreach (Component c in ag.components)
						{
							if (type.IsInstanceOfType(c))
							{
								found.Add(c);
							}
						}
					}
				}
			}
			return found;
		}

		internal static List<Component> Collect(GameObject go, Type type, bool children, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			// Without includeInactive, an inactive object's own components are skipped, but its
			// children are still searched, so components on an active child of an inactive object
			// are returned. Unity's GetComponentsInChildren leaves out everything under an
			// inactive object.
			if (includeInactive || go.activeSelf || !children)
			{
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c) && !c.destroyed)
					{
						list.Add(c);
					}
				}
			}
			if (children)
			{
				foreach (Transform t in go.transform.children)
				{
					list.AddRange(Collect(t.gameObject, type, true, includeInactive));
				}
			}
			return list;
		}

		internal static T[] ToArray<T>(List<Component> list, Type type)
		{
			Array a = Array.CreateInstance(type, list.Count);
			for (int i = 0; i < list.Count; i++)
			{
				a.SetValue(list[i], i);
			}
			return (T[])(object)a;
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null)
				{
					return t;
				}
			}
			return null;
		}

		internal static void ComponentAdded(Component c)
		{
			if (deferAwake > 0 || !c.owner.IsLive)
			{
				return;
			}
			Wake(c);
			Enable(c);
		}

		static void Wake(Component c)
		{
			if (c.awoken || c.destroyed)
			{
				return;
			}
			c.awoken = true;
			if (c is MonoBehaviour)
			{
				Messages.Invoke(c, "Awake", null, false);
			}
		}

		static void Enable(Component c)
		{
			if (c.destroyed || !c.owner.IsLive)
			{
				return;
			}
			Behaviour b = c as Behaviour;
			if (b != null && !b.enabled)
			{
				return;
			}
			c.OnEngineEnable();
			if (c is MonoBehaviour)
			{
				Messages.Invoke(c, "OnEnable", null, false);
			}
		}

		static void Disable(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null && !b.enabled)
			{
				return;
			}
			c.OnEngineDisable();
			if (c is MonoBehaviour)
			{
				Messages.Invoke(c, "OnDisable", null, false);
			}
		}

		internal static void Activate(GameObject go)
		{
			if (deferAwake > 0)
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				Wake(c);
				if (go.IsLive)
				{
					Enable(c);
				}
			}
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c.awoken)
				{
					Disable(c);
				}
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					mb.StopAllCoroutines();
				}
			}
		}

		internal static void EnabledChanged(Behaviour b, bool value)
		{
			if (!b.owner.IsLive || !b.awoken || deferAwake > 0)
			{
				return;
			}
			if (value)
			{
				b.OnEngineEnable();
				if (b is MonoBehaviour)
				{
					Messages.Invoke(b, "OnEnable", null, false);
				}
			}
			else
			{
				b.OnEngineDisable();
				if (b is MonoBehaviour)
				{
					Messages.Invoke(b, "OnDisable", null, false);
				}
			}
		}

		// Wakes every object made since the given index (a scene, or an instantiated hierarchy).
		internal static void WakeFrom(int first)
		{
			for (int i = first; i < objects.Count; i++)
			{
				GameObject g = objects[i];
				if (g.IsLive)
				{
					Activate(g);
				}
			}
		}

		internal static void BeginDefer()
		{
			deferAwake++;
		}

		internal static void EndDefer()
		{
			deferAwake--;
		}

		static void RunStarts()
		{
			foreach (Component c in AllRunning(true))
			{
				if (!c.started && c.awoken && c.IsRunning)
				{
					c.started = true;
					Messages.Invoke(c, "Start", null, false);
				}
			}
		}

		// Host: the application goes to the background (true) or comes back (false), as a phone
		// tells every script.
		public static void ApplicationPause(bool pause)
		{
			SendToAll("OnApplicationPause", pause);
		}

		static void SendToAll(string message, object value = null)
		{
			foreach (Component c in AllRunning(true))
			{
				if (c.IsRunning && c.started)
				{
					MethodInfo m = Messages.Find(c.GetType(), message);
					if (m != null)
					{
						Messages.Call(c, m, value);
					}
				}
			}
		}

		static void ResumeCoroutines(int phase)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.finished && c.owner.IsRunningForCoroutines)
				{
					c.Resume(phase);
				}
			}
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> p in pendingDestroy.ToArray())
			{
				if (p.Value <= Time.time || Time.timeScale == 0f && p.Value <= Time.time + 0.0001f)
				{
					pendingDestroy.Remove(p);
					if (!p.Key.destroyed)
					{
						DestroyNow(p.Key);
					}
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				foreach (Transform child in go.transform.Children())
				{
					DestroyNow(child.gameObject);
				}
				bool live = go.IsLive;
				foreach (Component c in go.components.ToArray())
				{
					DestroyComponent(c, live);
				}
				go.destroyed = true;
				go.transform.SetParentRaw(null);
				objects.Remove(go);
				assets.Remove(go);
			}
			else if (comp != null)
			{
				if (comp is Transform)
				{
					Debug.LogError("Can't destroy Transform component of '" + comp.name + "'.");
					return;
				}
				DestroyComponent(comp, comp.owner.IsLive);
				comp.owner.components.Remove(comp);
			}
			else
			{
				obj.destroyed = true;
				assets.Remove(obj);
			}
		}

		static void DestroyComponent(Component c, bool live)
		{
			if (c.destroyed)
			{
				return;
			}
			if (live && c.awoken)
			{
				Disable(c);
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				mb.StopAllCoroutines();
				if (c.awoken)
				{
					Messages.Invoke(c, "OnDestroy", null, false);
				}
			}
			CancelInvoke(mb, null);
			c.destroyed = true;
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			Invocation i = new Invocation();
			i.target = target;
			i.method = method;
			i.due = Time.time + time;
			i.repeat = repeat;
			invokes.Add(i);
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			if (target == null)
			{
				return;
			}
			invokes.RemoveAll(i => i.target == target && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return invokes.Exists(i => i.target == target && i.method == method);
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.target.destroyed)
				{
					invokes.Remove(i);
					continue;
				}
				if (Time.time >= i.due && i.target.gameObject.IsLive)
				{
					if (i.repeat > 0f)
					{
						i.due += i.repeat;
					}
					else
					{
						invokes.Remove(i);
					}
					Messages.Invoke(i.target, i.method, null, false);
				}
			}
		}

		// ---- scenes and resources ----

		internal static int SceneIndex(string name)
		{
			return sceneNames.IndexOf(name);
		}

		internal static string SceneName(int index)
		{
			return index >= 0 && index < sceneNames.Count ? sceneNames[index] : null;
		}

		internal static AsyncOperation RequestLoad(string name, bool additive)
		{
			AsyncOperation op = new AsyncOperation();
			if (name == null || !scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.\nTo add a level to the build settings use the menu File->Build Settings...");
				op.done = true;
				return op;
			}
			PendingLoad p = new PendingLoad();
			p.name = name;
			p.additive = additive;
			p.operation = op;
			pendingLoads.Add(p);
			return op;
		}

		static void RunLoads()
		{
			while (pendingLoads.Count > 0)
			{
				PendingLoad p = pendingLoads[0];
				pendingLoads.RemoveAt(0);
				Load(p.name, p.additive);
				p.operation.done = true;
			}
		}

		static void Load(string name, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject g in objects.ToArray())
				{
					if (!g.destroyed && !g.dontDestroyOnLoad && g.transform.parent == null)
					{
						DestroyNow(g);
					}
				}
				pendingDestroy.RemoveAll(p => p.Key.destroyed);
				Application.loadedLevelName = name;
				Time.levelLoadTime = Time.time;
			}
			int first = objects.Count;
			BeginDefer();
			try
			{
				scenes[name]();
			}
			finally
			{
				EndDefer();
			}
			WakeFrom(first);
			int index = SceneIndex(name);
			foreach (GameObject g in LiveObjects())
			{
				Messages.Send(g, "OnLevelWasLoaded", index);
			}
		}

		internal static Object LoadResource(string path, Type type)
		{
			Object found;
			if (!resources.TryGetValue(path, out found) || found.destroyed)
			{
				Func<Object> build;
				if (resourceBuilders.TryGetValue(path, out build))
				{
					found = BuildAsset(build);
				}
				else
				{
					found = resourceFallback != null ? BuildAsset(() => resourceFallback(path, type)) : null;
				}
				if (found != null)
				{
					if (!(found is GameObject) && !assets.Contains(found))
					{
						assets.Add(found);
					}
					resources[path] = found;
				}
			}
			if (found != null && type != null && !type.IsInstanceOfType(found))
			{
				GameObject g = found as GameObject;
				return g != null && typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : null;
			}
			return found;
		}
	}
}
