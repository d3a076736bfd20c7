// Stand-in for the Unity engine's GameObject (UnityEngine): a node of the scene holding components.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool keepOnLoad;
		internal bool isAssetRoot;

		public Transform transform { get; private set; }
		/// <summary>
		/// Any string is accepted as a tag in this stub, whereas Unity throws when the tag is not
		/// defined in the project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is stored as the layer here, whereas Unity accepts only layers 0 to 31 and logs
		/// an error for other values.
		/// </summary>
		public int layer { get; set; }
		public bool isStatic { get; set; }

		public GameObject gameObject
		{
			get { return this; }
		}

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		internal GameObject(string name, bool sceneRoot)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			this.components.Add(transform);
			if (sceneRoot)
				Host.roots.Add(this);
		}

		public static GameObject CreatePrefabAsset(string name)
		{
			return new GameObject(name, false) { isAssetRoot = true };
		}

		internal bool IsAsset
		{
			get { return transform.root.gameObject.isAssetRoot; }
		}

		internal bool IsLive
		{
			get { return !destroyed && activeInHierarchy && !IsAsset; }
		}

		public bool activeSelf
		{
			get { return activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get { return activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value)
				return;
			activeSelfValue = value;
			Host.Sync(this);
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && GetComponent(t) == null && !t.IsAbstract)
						AddComponent(t);
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			components.Add(c);
			if (c is Behaviour b)
				Host.SyncBehaviour(b);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t)
					return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (c.GetType().Name == type || c.GetType().FullName == type)
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			return components.Where(type.IsInstanceOfType).ToArray();
		}

		IEnumerable<GameObject> Descendants(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				yield break;
			yield return this;
			foreach (Transform child in transform.children.ToArray())
				foreach (GameObject go in child.gameObject.Descendants(includeInactive))
					yield return go;
		}

		IEnumerable<GameObject> Ancestors(bool includeInactive)
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy)
					yield return t.gameObject;
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return Descendants(includeInactive).SelectMany(go => go.components.OfType<T>()).ToArray();
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return Descendants(includeInactive).SelectMany(go => go.components.Where(type.IsInstanceOfType)).ToArray();
		}

		public T GetComponentInParent<T>(bool includeInactive = false)
		{
			return GetComponentsInParent<T>(includeInactive).FirstOrDefault();
		}

		public Component GetComponentInParent(Type type, bool includeInactive = false)
		{
			return Ancestors(includeInactive).SelectMany(go => go.components.Where(type.IsInstanceOfType)).FirstOrDefault();
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			return Ancestors(includeInactive).SelectMany(go => go.components.OfType<T>()).ToArray();
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in Host.AllObjects())
			{
				if (go.name != parts[0] || !go.activeInHierarchy || (name.StartsWith("/") && go.transform.parent != null))
					continue;
				if (parts.Length == 1)
					return go;
				Transform t = go.transform.Find(parts[1]);
				if (t != null && t.gameObject.activeInHierarchy)
					return t.gameObject;
			}
			return null;
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Deliver(new[] { this }, methodName, value, true) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Deliver(Descendants(false).ToArray(), methodName, parameter, true) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Deliver(Ancestors(false).ToArray(), methodName, value, true) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			SendMessageUpwards(methodName, null, options);
		}

		static bool Deliver(GameObject[] targets, string methodName, object value, bool activeOnly)
		{
			bool received = false;
			foreach (GameObject go in targets)
			{
				if (activeOnly && !go.activeInHierarchy)
					continue;
				foreach (Component c in go.components.ToArray())
				{
					if (!(c is MonoBehaviour) || c.destroyed)
						continue;
					MethodInfo m = Host.FindMethod(c.GetType(), methodName, -1);
					if (m == null)
						continue;
					received = true;
					ParameterInfo[] ps = m.GetParameters();
					object arg = value;
					if (ps.Length == 1 && arg == null && ps[0].ParameterType.IsValueType)
						arg = Activator.CreateInstance(ps[0].ParameterType);
					Host.Call(c, m, ps.Length == 0 ? null : new[] { arg });
				}
			}
			return received;
		}
	}
}
