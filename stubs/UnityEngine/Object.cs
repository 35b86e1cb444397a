// Stand-in for the Unity engine (UnityEngine namespace, Unity 4 API shape): the object model.
// Every GameObject made is in the one scene (GameObject.Find sees it while active); components are
// found by type or added by class name; a Transform keeps parent, children and local position,
// rotation and scale, and gives world values through the parent chain. MonoBehaviour messages are
// called by Host (Host.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private string m_name = string.Empty;
		internal bool m_destroyed;

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		private static List<Object> s_doomed = new List<Object>();

		// As in Unity, destroyed after this frame's Update (Host.Update): until then it is still
		// there, and a child given another parent first is not destroyed with it.
		public static void Destroy(Object obj)
		{
			if (obj == null || obj.m_destroyed || s_doomed.Contains(obj)) return;
			s_doomed.Add(obj);
		}

		internal static void DestroyDoomed()
		{
			List<Object> doomed = new List<Object>(s_doomed);
			s_doomed.Clear();
			foreach (Object obj in doomed) {
				if (!obj.m_destroyed) obj.DestroyNow();
			}
		}

		internal virtual void DestroyNow()
		{
			m_destroyed = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in GameObject.Scene()) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_components) {
					if (c is T) return (T)(Object)c;
				}
			}
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		private static List<GameObject> s_scene = new List<GameObject>();

		internal List<Component> m_components = new List<Component>();
		private Transform m_transform;
		private bool m_active = true;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			m_transform = new Transform();
			Attach(m_transform);
			s_scene.Add(this);
		}

		public int layer { get; set; }

		public Transform transform { get { return m_transform; } }

		public Camera camera { get { return GetComponent(typeof(Camera)) as Camera; } }

		// Unity 4: reads as active in the hierarchy (a hidden parent hides the child), sets the own flag.
		public bool active
		{
			get { return activeInHierarchy; }
			set { m_active = value; }
		}

		internal bool activeInHierarchy
		{
			get {
				for (Transform t = m_transform; t != null; t = t.parent) {
					if (!t.gameObject.m_active) return false;
				}
				return !m_destroyed;
			}
		}

		public void SetActiveRecursively(bool state)
		{
			m_active = state;
			foreach (Transform child in m_transform) {
				child.gameObject.SetActiveRecursively(state);
			}
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in s_scene) {
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}

		// Unity 4 takes the class name: an engine component ("MeshFilter", "Camera") or a script class.
		public Component AddComponent(string className)
		{
			Type type = typeof(GameObject).Assembly.GetType("UnityEngine." + className);
			if (type == null) {
				foreach (System.Reflection.Assembly asm in AppDomain.CurrentDomain.GetAssemblies()) {
					type = asm.GetType(className);
					if (type != null) break;
				}
			}
			if (type == null || !typeof(Component).IsAssignableFrom(type)) {
				Debug.LogError("AddComponent: no component class named " + className);
				return null;
			}
			return AddComponent(type);
		}

		public Component AddComponent(Type componentType)
		{
			// A TextMesh needs a MeshRenderer and Unity adds one with it.
			if (componentType == typeof(TextMesh) && GetComponent(typeof(MeshRenderer)) == null) {
				AddComponent(typeof(MeshRenderer));
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) Host.Added(mb);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components) {
				if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		private void Attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
		}

		internal static List<GameObject> Scene()
		{
			return new List<GameObject>(s_scene);
		}

		// The children go first, then each behaviour hears OnDestroy, then the object leaves the scene.
		internal override void DestroyNow()
		{
			m_destroyed = true;
			foreach (Transform child in m_transform) {
				if (!child.gameObject.m_destroyed) child.gameObject.DestroyNow();
			}
			foreach (Component c in new List<Component>(m_components)) {
				if (!c.m_destroyed) c.DestroyNow();
			}
			m_transform.parent = null;
			s_scene.Remove(this);
		}

		internal void Detach(Component c)
		{
			m_components.Remove(c);
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }

		public Transform transform { get { return m_gameObject.transform; } }

		// A component is named after its GameObject.
		public override string name
		{
			get { return m_gameObject.name; }
			set { m_gameObject.name = value; }
		}

		public T GetComponent<T>() where T : Component
		{
			return m_gameObject.GetComponent(typeof(T)) as T;
		}

		internal override void DestroyNow()
		{
			m_destroyed = true;
			m_gameObject.Detach(this);
		}
	}

	public class Transform : Component, IEnumerable
	{
		private Transform m_parent;
		private List<Transform> m_children = new List<Transform>();
		private Vector3 m_localPosition = Vector3.zero;
		private Quaternion m_localRotation = Quaternion.identity;
		private Vector3 m_localScale = new Vector3(1, 1, 1);

		internal Transform() { }

		public Vector3 localPosition
		{
			get { return m_localPosition; }
			set { m_localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_localRotation; }
			set { m_localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		// Re-parenting keeps the world position, rotation and scale, as Unity does.
		public Transform parent
		{
			get { return m_parent; }
			set {
				if (value == m_parent) return;
				Vector3 pos = position;
				Quaternion rot = rotation;
				Vector3 scale = lossyScale;
				if (m_parent != null) m_parent.m_children.Remove(this);
				m_parent = value;
				if (m_parent != null) m_parent.m_children.Add(this);
				position = pos;
				m_localRotation = m_parent == null ? rot : Quaternion.Mul(Quaternion.Inverse(m_parent.rotation), rot);
				m_localScale = m_parent == null ? scale : Vector3.Div(scale, m_parent.lossyScale);
			}
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = Vector3.Add(m_localPosition, Quaternion.Rotate(m_localRotation, Vector3.Mul(m_localScale, position)));
			return m_parent == null ? p : m_parent.TransformPoint(p);
		}

		internal Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = m_parent == null ? position : m_parent.InverseTransformPoint(position);
			return Vector3.Div(Quaternion.Rotate(Quaternion.Inverse(m_localRotation), Vector3.Sub(p, m_localPosition)), m_localScale);
		}

		internal Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : Quaternion.Mul(m_parent.rotation, m_localRotation); }
		}

		internal Vector3 lossyScale
		{
			get { return m_parent == null ? m_localScale : Vector3.Mul(m_parent.lossyScale, m_localScale); }
		}

		// foreach over a Transform walks its children.
		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(m_children).GetEnumerator();
		}

		// A Transform goes only with its GameObject.
		internal override void DestroyNow()
		{
		}
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			set {
				if (m_enabled == value) return;
				m_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (value && mb != null) Host.Enabled(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken;
		internal bool m_started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Host.StartCoroutine(this, routine);
		}

		internal override void DestroyNow()
		{
			base.DestroyNow();
			if (m_awoken) Host.Send(this, "OnDestroy");
		}
	}

	// A running coroutine: stepped by Host once per frame after Update.
	public sealed class Coroutine
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal int m_frame = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_routine = routine;
		}
	}
}
