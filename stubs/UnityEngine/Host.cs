// Stand-in only (the Unity player's own loop, no public Unity API): drives frames, life cycle, coroutines, destroys and scenes.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		internal enum Phase
		{
			Idle,
			Start,
			Fixed,
			Update,
			Coroutines,
			Late,
			EndOfFrame
		}

		internal sealed class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
			public float repeat;
		}

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly List<KeyValuePair<int, AsyncOperation>> pendingLoads = new List<KeyValuePair<int, AsyncOperation>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static Scene activeScene = new Scene("", -1);
		static Phase phase;
		static double clock, unscaledClock, realClock;
		const float Epsilon = 1e-4f;
		static bool paused;

		public static bool QuitRequested { get; private set; }

		public static void RequestQuit()
		{
			QuitRequested = true;
		}

		public static void Post(Action action)
		{
			posted.Enqueue(action);
		}

		public static void RegisterScene(string name, Action build)
		{
			int index = SceneIndex(name);
			if (index >= 0)
				scenes[index] = new KeyValuePair<string, Action>(name, build);
			else
				scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		public static IEnumerable<GameObject> AllObjects()
		{
			var all = new List<GameObject>();
			foreach (GameObject root in roots.ToArray())
				Collect(root, all, false);
			return all;
		}

		static void Collect(GameObject go, List<GameObject> into, bool activeOnly)
		{
			if (go.destroyed || (activeOnly && !go.activeSelf))
				return;
			into.Add(go);
			foreach (Transform child in go.transform.children.ToArray())
				Collect(child.gameObject, into, activeOnly);
		}

		public static void Reset()
		{
			foreach (GameObject root in roots.ToArray())
				DestroyNow(root);
			roots.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroys.Clear();
			pendingLoads.Clear();
			while (posted.TryDequeue(out _))
			{
			}
			scenes.Clear();
			activeScene = new Scene("", -1);
			paused = false;
			QuitRequested = false;
			phase = Phase.Idle;
			clock = unscaledClock = realClock = 0.0;
			Time.time = Time.unscaledTime = Time.realtimeSinceStartup = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Time.deltaTime = Time.unscaledDeltaTime = Time.fixedDeltaTime = Time.Step;
			PlayerPrefs.Reload();
			Resources.ClearCache();
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / Time.Step - 0.001);
			for (int i = 0; i < frames; i++)
				Step();
		}

		public static void Step()
		{
			if (paused)
			{
				realClock += Time.Step;
				Time.realtimeSinceStartup = (float)realClock;
				return;
			}
			Input.NextFrame();
			Time.frameCount++;
			// Every frame here advances all clocks by the same fixed Time.Step, whereas Unity
			// measures the real time that has passed for each frame.
			Time.unscaledDeltaTime = Time.Step;
			unscaledClock += Time.Step;
			realClock += Time.Step;
			Time.unscaledTime = (float)unscaledClock;
			Time.realtimeSinceStartup = (float)realClock;
			Time.deltaTime = Time.Step * Time.timeScale;
			clock += Time.deltaTime;
			Time.time = (float)clock;
			while (posted.TryDequeue(out Action action))
				Guard(action);
			ProcessLoads();

			List<Behaviour> live = LiveBehaviours();
			phase = Phase.Start;
			RunStarts(live);
			phase = Phase.Fixed;
			// FixedUpdate runs exactly once per frame here. Unity runs it zero or more times per
			// frame, as many times as fixedDeltaTime fits into the scaled time that has passed.
			CallAll(live, "FixedUpdate");
			ResumeCoroutines();
			phase = Phase.Update;
			CallAll(live, "Update");
			phase = Phase.Coroutines;
			// As in Unity, scripts added or enabled during this frame start before the calls Invoke queued after them.
			RunStarts(LiveBehaviours());
			RunInvokes();
			ResumeCoroutines();
			phase = Phase.Late;
			CallAll(live, "LateUpdate");
			phase = Phase.EndOfFrame;
			ResumeCoroutines();
			foreach (var pending in pendingDestroys.ToArray())
				if (pending.Value <= Time.time)
				{
					pendingDestroys.Remove(pending);
					DestroyNow(pending.Key);
				}
			phase = Phase.Idle;
		}

		public static void SetPaused(bool pause)
		{
			if (pause)
			{
				SendToAll("OnApplicationFocus", false);
				SendToAll("OnApplicationPause", true);
			}
			else
			{
				SendToAll("OnApplicationPause", false);
				SendToAll("OnApplicationFocus", true);
			}
			paused = pause;
		}

		public static void Quit()
		{
			SendToAll("OnApplicationQuit");
			foreach (GameObject root in roots.ToArray())
				DestroyNow(root);
		}

		static void SendToAll(string message, params object[] args)
		{
			foreach (Behaviour b in LiveBehaviours())
				if (b is MonoBehaviour && b.awoken && !b.destroyed && b.gameObject.IsLive)
					CallMessage(b, message, args);
		}

		static List<Behaviour> LiveBehaviours()
		{
			var objects = new List<GameObject>();
			foreach (GameObject root in roots.ToArray())
				Collect(root, objects, true);
			var list = new List<Behaviour>();
			foreach (GameObject go in objects)
				foreach (Component c in go.components)
					if (c is Behaviour b && b.enabled)
						list.Add(b);
			return list;
		}

		static void RunStarts(List<Behaviour> live)
		{
			foreach (Behaviour b in live)
				if (!b.started && b.enableCalled && !b.destroyed)
				{
					b.started = true;
					if (CallMessage(b, "Start") is IEnumerator routine && b is MonoBehaviour mb)
						StartCoroutine(mb, routine, null);
				}
		}

		static void CallAll(List<Behaviour> live, string message)
		{
			foreach (Behaviour b in live)
				if (b.started && b.enableCalled && !b.destroyed)
					CallMessage(b, message);
		}

		static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		internal static MethodInfo FindMethod(Type type, string name, int paramCount)
		{
			string key = type.AssemblyQualifiedName + ":" + name + ":" + paramCount;
			if (methods.TryGetValue(key, out MethodInfo found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int count = m.GetParameters().Length;
					if (m.Name == name && !m.IsGenericMethodDefinition && (paramCount < 0 ? count <= 1 : count == paramCount))
					{
						found = m;
						break;
					}
				}
			methods[key] = found;
			return found;
		}

		internal static object Call(object target, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
				return null;
			}
		}

		static object CallMessage(Behaviour b, string message, params object[] args)
		{
			MethodInfo m = FindMethod(b.GetType(), message, args.Length);
			return m == null ? null : Call(b, m, args.Length == 0 ? null : args);
		}

		internal static void Sync(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is Behaviour b)
					SyncBehaviour(b);
			foreach (Transform child in go.transform.children.ToArray())
				Sync(child.gameObject);
		}

		internal static void SyncBehaviour(Behaviour b)
		{
			if (b.destroyed)
				return;
			if (b.gameObject.IsLive && !b.awoken)
			{
				b.awoken = true;
				CallMessage(b, "Awake");
			}
			bool live = !b.destroyed && b.gameObject.IsLive;
			if (live && b.enabled && !b.enableCalled)
			{
				b.enableCalled = true;
				CallMessage(b, "OnEnable");
			}
			else if ((!live || !b.enabled) && b.enableCalled)
			{
				b.enableCalled = false;
				CallMessage(b, "OnDisable");
			}
			if (!live && b is MonoBehaviour mb)
				StopCoroutines(c => c.owner == mb);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
				return null;
			if (owner.destroyed || !owner.gameObject.IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, root = routine, methodName = methodName };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (match(c))
				{
					c.done = true;
					coroutines.Remove(c);
				}
		}

		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				if (c.stack.Count == 0)
				{
					c.done = true;
					coroutines.Remove(c);
					return;
				}
				IEnumerator top = c.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					StopCoroutines(x => x == c);
					return;
				}
				if (c.done)
					return;
				if (!moved)
				{
					c.stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					c.stack.Push(nested);
					continue;
				}
				c.waitingOn = y;
				c.yieldFrame = Time.frameCount;
				c.yieldPhase = phase;
				if (y is WaitForSeconds w)
					c.resumeTime = Time.time + w.seconds;
				return;
			}
		}

		static bool Ready(Coroutine c)
		{
			bool later = Time.frameCount > c.yieldFrame;
			switch (c.waitingOn)
			{
				case WaitForEndOfFrame _:
					return phase == Phase.EndOfFrame && (later || c.yieldPhase < Phase.EndOfFrame);
				case WaitForFixedUpdate _:
					return phase == Phase.Fixed && (later || c.yieldPhase < Phase.Fixed);
			}
			if (phase != Phase.Coroutines)
				return false;
			switch (c.waitingOn)
			{
				case null:
					return later;
				case WaitForSeconds _:
					return later && Time.time >= c.resumeTime - Epsilon;
				case Coroutine other:
					return other.done;
				case AsyncOperation op:
					return op.isDone;
			}
			// Unity waits a single frame for any other yielded object. Here, an object with a bool
			// keepWaiting or isDone property is polled each frame until keepWaiting is false or
			// isDone is true.
			Type type = c.waitingOn.GetType();
			PropertyInfo p = type.GetProperty("keepWaiting") ?? type.GetProperty("isDone");
			if (p == null || p.PropertyType != typeof(bool))
				return later;
			return (bool)p.GetValue(c.waitingOn) != (p.Name == "keepWaiting");
		}

		static void ResumeCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done)
					continue;
				if (c.owner.destroyed || !c.owner.gameObject.IsLive)
				{
					StopCoroutines(x => x == c);
					continue;
				}
				if (Ready(c))
					Advance(c);
			}
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry i in invokes.ToArray())
			{
				if (!invokes.Contains(i) || i.time > Time.time + Epsilon)
					continue;
				if (i.owner.destroyed)
				{
					invokes.Remove(i);
					continue;
				}
				if (i.repeat > 0f)
					i.time += i.repeat;
				else
					invokes.Remove(i);
				MethodInfo m = FindMethod(i.owner.GetType(), i.method, 0);
				if (m == null)
					Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				else
					Call(i.owner, m, null);
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed)
				return;
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			if (obj is GameObject go)
			{
				var all = new List<GameObject>();
				Collect(go, all, false);
				var behaviours = new List<Behaviour>();
				foreach (GameObject g in all)
					foreach (Component c in g.components)
						if (c is Behaviour b)
							behaviours.Add(b);
				foreach (Behaviour b in behaviours)
					Finish(b, false);
				foreach (Behaviour b in behaviours)
					Finish(b, true);
				Transform parent = go.transform.parent;
				if ((object)parent != null)
					parent.children.Remove(go.transform);
				roots.Remove(go);
				foreach (GameObject g in all)
				{
					g.destroyed = true;
					foreach (Component c in g.components)
						c.destroyed = true;
				}
				return;
			}
			if (obj is Behaviour behaviour)
			{
				Finish(behaviour, false);
				Finish(behaviour, true);
			}
			obj.destroyed = true;
			if (obj is Component component)
				component.gameObject.components.Remove(component);
		}

		static void Finish(Behaviour b, bool destroy)
		{
			if (b.destroyed)
				return;
			if (!destroy)
			{
				if (b.enableCalled)
				{
					b.enableCalled = false;
					CallMessage(b, "OnDisable");
				}
				return;
			}
			if (b.awoken)
				CallMessage(b, "OnDestroy");
			b.destroyed = true;
			if (b is MonoBehaviour mb)
			{
				StopCoroutines(c => c.owner == mb);
				invokes.RemoveAll(i => i.owner == mb);
			}
		}

		internal static int SceneIndex(string name)
		{
			return scenes.FindIndex(s => s.Key == name);
		}

		internal static int SceneCount
		{
			get { return scenes.Count; }
		}

		internal static void QueueLoad(int index, AsyncOperation op)
		{
			pendingLoads.Add(new KeyValuePair<int, AsyncOperation>(index, op));
		}

		static void ProcessLoads()
		{
			// A queued load with activation allowed completes at the start of the next Step,
			// before that frame's Start and Update calls, whereas a Unity async load may span
			// several frames.
			while (pendingLoads.Count > 0)
			{
				KeyValuePair<int, AsyncOperation> load = pendingLoads[0];
				if (!load.Value.allowSceneActivation)
				{
					load.Value.progress = 0.9f;
					return;
				}
				pendingLoads.RemoveAt(0);
				foreach (GameObject root in roots.ToArray())
					if (!root.keepOnLoad)
						DestroyNow(root);
				activeScene = new Scene(scenes[load.Key].Key, load.Key);
				Guard(scenes[load.Key].Value);
				load.Value.progress = 1f;
				load.Value.isDone = true;
				Guard(() => SceneManager.RaiseSceneLoaded(activeScene));
			}
		}
	}
}
