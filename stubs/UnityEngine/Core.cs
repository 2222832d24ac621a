// Stand-in for the Unity engine (not Unity): objects, components, the transform hierarchy and the player
// loop that a host drives one frame at a time. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string m_Name = "";

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		internal virtual Object Clone()
		{
			return (Object)MemberwiseClone();
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)original.Clone();
		}

		/// <summary>
		/// Takes effect at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			PlayerLoop.s_Destroyed.Add(obj);
		}
	}

	public class ScriptableObject : Object
	{
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return m_GameObject.transform; }
		}

		public override string name
		{
			get { return m_GameObject.name; }
			set { m_GameObject.name = value; }
		}

		public T GetComponent<T>() where T : class
		{
			return m_GameObject.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
		{
			return m_GameObject.GetComponentsInChildren<T>(includeInactive);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	/// <summary>
	/// Awake, Start, Update and OnApplicationQuit are found by name, public or not.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;

		private static Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();

		internal bool SendMessage(string message)
		{
			MethodInfo m;
			var key = (GetType(), message);
			if(!s_Messages.TryGetValue(key, out m))
			{
				for(var t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				s_Messages[key] = m;
			}
			if(m == null)
			{
				return false;
			}
			try
			{
				m.Invoke(this, null);
			}
			catch(TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			return true;
		}

		internal void Wake()
		{
			if(!m_Awoken)
			{
				m_Awoken = true;
				SendMessage("Awake");
			}
		}
	}

	public sealed class GameObject : Object
	{
		private bool m_Active = true;
		private Transform m_Transform;
		private List<Component> m_Components = new List<Component>();
		internal bool m_Root;
		internal bool m_Destroyed;

		public int layer;

		/// <summary>
		/// A new object stands at the root of the scene. RectTransform among the types gives it a
		/// RectTransform in place of its Transform.
		/// </summary>
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_Transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
			Attach(m_Transform);
			PlayerLoop.AddRoot(this);
			foreach(var t in components)
			{
				if(t != typeof(RectTransform))
				{
					AddComponent(t);
				}
			}
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public bool activeSelf
		{
			get { return m_Active; }
		}

		public bool activeInHierarchy
		{
			get { return m_Active && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// In the scene: not a prefab asset, not destroyed.
		/// </summary>
		internal bool inScene
		{
			get
			{
				var t = m_Transform;
				while(t.parent != null)
				{
					t = t.parent;
				}
				return t.gameObject.m_Root;
			}
		}

		public void SetActive(bool value)
		{
			m_Active = value;
			if(value && inScene && activeInHierarchy)
			{
				foreach(var mb in GetComponentsInChildren<MonoBehaviour>())
				{
					mb.Wake();
				}
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			Attach(c);
			var mb = c as MonoBehaviour;
			if(mb != null && inScene && activeInHierarchy)
			{
				mb.Wake();
			}
			return c;
		}

		private void Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
		}

		public T GetComponent<T>() where T : class
		{
			foreach(var c in m_Components)
			{
				if(c is T)
				{
					return c as T;
				}
			}
			return null;
		}

		internal List<Component> components
		{
			get { return m_Components; }
		}

		/// <summary>
		/// Depth first, this object included; inactive objects only with includeInactive.
		/// </summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
		{
			var list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		private void Collect<T>(List<T> list, bool includeInactive) where T : class
		{
			if(!includeInactive && !activeInHierarchy)
			{
				return;
			}
			foreach(var c in m_Components)
			{
				if(c is T)
				{
					list.Add(c as T);
				}
			}
			foreach(Transform child in m_Transform)
			{
				child.gameObject.Collect(list, includeInactive);
			}
		}

		/// <summary>
		/// Copies the hierarchy with its components, field values copied and the active flag kept.
		/// The copy stands at the root of the scene and wakes if it is active.
		/// </summary>
		internal override Object Clone()
		{
			var copy = CloneTree();
			copy.name = name + "(Clone)";
			PlayerLoop.AddRoot(copy);
			copy.SetActive(m_Active);
			return copy;
		}

		private GameObject CloneTree()
		{
			var copy = (GameObject)MemberwiseClone();
			copy.m_Root = false;
			copy.m_Components = new List<Component>();
			foreach(var c in m_Components)
			{
				var cc = (Component)c.Clone();
				var mb = cc as MonoBehaviour;
				if(mb != null)
				{
					mb.m_Awoken = false;
					mb.m_Started = false;
				}
				copy.Attach(cc);
			}
			copy.m_Transform = (Transform)copy.m_Components[m_Components.IndexOf(m_Transform)];
			copy.m_Transform.m_Parent = null;
			copy.m_Transform.m_Children = new List<Transform>();
			foreach(Transform child in m_Transform)
			{
				var cc = child.gameObject.CloneTree();
				cc.m_Transform.m_Parent = copy.m_Transform;
				copy.m_Transform.m_Children.Add(cc.m_Transform);
			}
			return copy;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value); }
		}

		/// <summary>
		/// The world pose is kept, as in Unity.
		/// </summary>
		public void SetParent(Transform newParent)
		{
			var pos = position;
			var rot = rotation;
			var scale = lossyScale;
			if(m_Parent != null)
			{
				m_Parent.m_Children.Remove(this);
			}
			PlayerLoop.RemoveRoot(gameObject);
			m_Parent = newParent;
			if(m_Parent != null)
			{
				m_Parent.m_Children.Add(this);
			}
			else
			{
				PlayerLoop.AddRoot(gameObject);
			}
			position = pos;
			rotation = rot;
			localScale = m_Parent == null ? scale : Vector3.Divide(scale, m_Parent.lossyScale);
		}

		public Vector3 position
		{
			get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		internal Vector3 lossyScale
		{
			get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); }
		}

		internal Vector3 TransformPoint(Vector3 p)
		{
			var world = localPosition + localRotation * Vector3.Scale(localScale, p);
			return m_Parent == null ? world : m_Parent.TransformPoint(world);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			var local = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
			return Vector3.Divide(Quaternion.Inverse(localRotation) * (local - localPosition), localScale);
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				var m = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return m_Parent == null ? m : m_Parent.localToWorldMatrix * m;
			}
		}

		public int childCount
		{
			get { return m_Children.Count; }
		}

		public Transform GetChild(int index)
		{
			return m_Children[index];
		}

		/// <summary>
		/// Walks a copy of the children, so the loop may reparent or destroy them.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(m_Children).GetEnumerator();
		}
	}

	/// <summary>
	/// Anchored at the centre of its parent: anchoredPosition is the local x and y.
	/// </summary>
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;

		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}

	/// <summary>
	/// The host's side of the engine: an empty world, one frame of a given length, and whether the
	/// application has asked to quit.
	/// </summary>
	public static class PlayerLoop
	{
		private static List<GameObject> s_Roots = new List<GameObject>();
		internal static List<Object> s_Destroyed = new List<Object>();

		public static bool quitting { get; internal set; }

		/// <summary>
		/// Empties the scene, the assets and the clock; PlayerPrefs is read again from its file.
		/// </summary>
		public static void Reset()
		{
			s_Roots.Clear();
			s_Destroyed.Clear();
			quitting = false;
			Time.Reset();
			Input.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
		}

		internal static void AddRoot(GameObject go)
		{
			if(!go.m_Root && !go.m_Destroyed)
			{
				go.m_Root = true;
				s_Roots.Add(go);
			}
		}

		internal static void RemoveRoot(GameObject go)
		{
			go.m_Root = false;
			s_Roots.Remove(go);
		}

		/// <summary>
		/// Every component in the scene, depth first.
		/// </summary>
		internal static List<Component> Components()
		{
			var list = new List<Component>();
			foreach(var root in s_Roots.ToArray())
			{
				list.AddRange(root.GetComponentsInChildren<Component>(true));
			}
			return list;
		}

		/// <summary>
		/// Start before the first Update, Update on every active script, then the animators; destroyed
		/// objects leave the scene at the end, and the input edges are cleared.
		/// </summary>
		public static void RunFrame(float deltaTime)
		{
			Time.Advance(deltaTime);
			var all = Components();
			foreach(var c in all)
			{
				var mb = c as MonoBehaviour;
				if(mb != null)
				{
					Start(mb);
				}
			}
			foreach(var c in all)
			{
				var mb = c as MonoBehaviour;
				if(mb != null && Start(mb))
				{
					mb.SendMessage("Update");
				}
			}
			foreach(var c in all)
			{
				var anim = c as Animator;
				if(anim != null && anim.enabled && anim.gameObject.activeInHierarchy)
				{
					anim.Tick();
				}
			}
			foreach(var obj in s_Destroyed)
			{
				var go = obj as GameObject;
				if(go != null)
				{
					if(go.transform.parent != null)
					{
						go.transform.parent.m_Children.Remove(go.transform);
					}
					RemoveRoot(go);
					go.m_Destroyed = true;
				}
			}
			s_Destroyed.Clear();
			Input.EndFrame();
		}

		private static bool Start(MonoBehaviour mb)
		{
			if(!mb.enabled || mb.gameObject.m_Destroyed || !mb.gameObject.activeInHierarchy || !mb.gameObject.inScene)
			{
				return false;
			}
			mb.Wake();
			if(!mb.m_Started)
			{
				mb.m_Started = true;
				mb.SendMessage("Start");
			}
			return true;
		}

		/// <summary>
		/// OnApplicationQuit to every active script; the host ends its loop.
		/// </summary>
		internal static void Quit()
		{
			foreach(var c in Components())
			{
				var mb = c as MonoBehaviour;
				if(mb != null && mb.gameObject.activeInHierarchy)
				{
					mb.SendMessage("OnApplicationQuit");
				}
			}
			quitting = true;
		}
	}
}
