// Stand-in for the Unity engine (not Unity): time, logging, application, screen, input, camera, physics,
// resources, assets, animator and PlayerPrefs. Input and screen are state that the host sets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Clock, log, screen, input, camera, physics, assets, animator and preferences that the host
	/// sets and reads between frames. Each frame of the player loop advances Time first and ends
	/// with Input.EndFrame, which drops the key presses and button releases of that frame.
	/// </summary>
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }

		internal static void Reset()
		{
			deltaTime = unscaledDeltaTime = time = 0f;
		}

		internal static void Advance(float dt)
		{
			// deltaTime always equals unscaledDeltaTime in this stub, as there is no timeScale,
			// unlike Unity, where deltaTime is scaled by Time.timeScale.
			deltaTime = unscaledDeltaTime = dt;
			time += dt;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Console.WriteLine(format, args);
		}

		public static void LogWarningFormat(string format, params object[] args)
		{
			Console.WriteLine("Warning: " + format, args);
		}
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
		Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
		Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
		Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
		ChineseTraditional, Unknown
	}

	public static class Application
	{
		public static int targetFrameRate;

		/// <summary>
		/// The language of the current UI culture; Unknown when it has none of these names.
		/// </summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				var c = CultureInfo.CurrentUICulture;
				while(!c.IsNeutralCulture && !c.Parent.Equals(CultureInfo.InvariantCulture))
				{
					c = c.Parent;
				}
				SystemLanguage lang;
				string word = c.EnglishName.Split(' ')[0];
				return Enum.TryParse(word, out lang) ? lang : SystemLanguage.Unknown;
			}
		}

		public static void Quit()
		{
			PlayerLoop.Quit();
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Plain fields that the host may set in this stub, unlike Unity, where width and height
		/// are read-only and come from the display.
		/// </summary>
		public static int width = 720;
		public static int height = 1280;
		public static float dpi = 0f;
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public enum TouchPhase
	{
		Began, Moved, Stationary, Ended, Canceled
	}

	public struct Touch
	{
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
	}

	/// <summary>
	/// The host sets the state before a frame; key presses and button releases last one frame.
	/// </summary>
	public static class Input
	{
		private static HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
		private static bool[] s_Buttons = new bool[3];
		private static bool[] s_ButtonsUp = new bool[3];

		public static bool touchSupported;
		public static bool mousePresent = true;
		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];

		public static int touchCount
		{
			get { return touches.Length; }
		}

		internal static void Reset()
		{
			EndFrame();
			s_Buttons = new bool[3];
			touchSupported = false;
			mousePresent = true;
			mousePosition = Vector3.zero;
			touches = new Touch[0];
		}

		internal static void EndFrame()
		{
			s_KeysDown.Clear();
			s_ButtonsUp = new bool[3];
		}

		public static void PressKey(KeyCode key)
		{
			s_KeysDown.Add(key);
		}

		/// <summary>
		/// Holds or releases a mouse button; a release is seen by GetMouseButtonUp for one frame.
		/// </summary>
		public static void SetMouseButton(int button, bool down)
		{
			s_ButtonsUp[button] = s_Buttons[button] && !down;
			s_Buttons[button] = down;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_KeysDown.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return s_Buttons[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return s_ButtonsUp[button];
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction * (1f / direction.magnitude);
		}
	}

	/// <summary>
	/// A perspective camera at its transform's world pose, looking along its forward axis.
	/// </summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		/// <summary>
		/// Kept but never read: this camera always projects in perspective, unlike Unity's, which
		/// can be set to orthographic.
		/// </summary>
		public float orthographicSize = 5f;

		private float halfHeight
		{
			get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f); }
		}

		private float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		public Ray ScreenPointToRay(Vector3 pos)
		{
			var dir = new Vector3((2f * pos.x / Screen.width - 1f) * halfHeight * aspect, (2f * pos.y / Screen.height - 1f) * halfHeight, 1f);
			return new Ray(transform.position, transform.rotation * dir);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(p.x / (p.z * halfHeight * aspect) * 0.5f + 0.5f, p.y / (p.z * halfHeight) * 0.5f + 0.5f, p.z);
		}
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator LayerMask(int value)
		{
			return new LayerMask { value = value };
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>
		/// The base collider is never hit in this stub, so Physics.Raycast can only find a
		/// BoxCollider, unlike Unity, where sphere, capsule and mesh colliders are hit too.
		/// </summary>
		internal virtual bool Raycast(Ray ray, out float distance)
		{
			distance = 0f;
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		/// <summary>
		/// The ray in the box's own space, against its slabs; distances stay those of the world ray.
		/// </summary>
		internal override bool Raycast(Ray ray, out float distance)
		{
			var o = transform.InverseTransformPoint(ray.origin) - center;
			var d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { size.x * 0.5f, size.y * 0.5f, size.z * 0.5f };
			for(int i = 0; i < 3; i++)
			{
				if(ds[i] == 0f)
				{
					if(Math.Abs(os[i]) > hs[i])
					{
						near = float.PositiveInfinity;
					}
					continue;
				}
				float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			distance = Math.Max(near, 0f);
			return near <= far && far >= 0f;
		}
	}

	public static class Physics
	{
		/// <summary>
		/// The nearest enabled collider of an active object whose layer is in the mask.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit { distance = float.PositiveInfinity };
			foreach(var c in PlayerLoop.Components())
			{
				var col = c as Collider;
				float d;
				if(col != null && col.enabled && col.gameObject.activeInHierarchy && (layerMask & (1 << col.gameObject.layer)) != 0
					&& col.Raycast(ray, out d) && d <= maxDistance && d < hitInfo.distance)
				{
					hitInfo.collider = col;
					hitInfo.distance = d;
				}
			}
			return hitInfo.collider != null;
		}
	}

	/// <summary>
	/// Assets that the host adds by path, and text files under Resources/ beside the program.
	/// </summary>
	public static class Resources
	{
		private static Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

		internal static void Reset()
		{
			s_Assets.Clear();
		}

		/// <summary>
		/// A GameObject added here is a prefab: it leaves the scene.
		/// </summary>
		public static void Add(string path, Object asset)
		{
			s_Assets[path] = asset;
			var go = asset as GameObject;
			if(go != null)
			{
				PlayerLoop.RemoveRoot(go);
			}
		}

		public static T Load<T>(string path) where T : Object
		{
			Object asset;
			if(s_Assets.TryGetValue(path, out asset))
			{
				return asset as T;
			}
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if(typeof(T).IsAssignableFrom(typeof(TextAsset)) && File.Exists(file))
			{
				return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } as T;
			}
			return null;
		}

		/// <summary>
		/// Does nothing in this stub, unlike Unity, which frees the asset's memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload)
		{
		}

		public static void UnloadUnusedAssets()
		{
		}
	}

	public class TextAsset : Object
	{
		private string m_Text;

		public TextAsset(string text)
		{
			m_Text = text;
		}

		public string text
		{
			get { return m_Text; }
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object
	{
	}

	public class Material : Object
	{
		private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		private Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
		private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public void SetFloat(string name, float value) { m_Floats[name] = value; }
		public void SetVector(string name, Vector4 value) { m_Vectors[name] = value; }
		public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
		public float GetFloat(string name) { float v; m_Floats.TryGetValue(name, out v); return v; }
		public Vector4 GetVector(string name) { Vector4 v; m_Vectors.TryGetValue(name, out v); return v; }
		public Texture GetTexture(string name) { Texture v; m_Textures.TryGetValue(name, out v); return v; }

		internal override Object Clone()
		{
			var copy = (Material)MemberwiseClone();
			copy.m_Floats = new Dictionary<string, float>(m_Floats);
			copy.m_Vectors = new Dictionary<string, Vector4>(m_Vectors);
			copy.m_Textures = new Dictionary<string, Texture>(m_Textures);
			return copy;
		}
	}

	public class Mesh : Object
	{
		private Vector2[] m_UV = new Vector2[0];

		/// <summary>
		/// Reads and writes copies, as Unity does.
		/// </summary>
		public Vector2[] uv
		{
			get { return (Vector2[])m_UV.Clone(); }
			set { m_UV = (Vector2[])value.Clone(); }
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	/// <summary>
	/// material gives this renderer its own copy on the first read after a set; sharedMaterial never
	/// copies.
	/// </summary>
	public class MeshRenderer : Component
	{
		private Material m_Material;
		private bool m_OwnCopy;

		public Material sharedMaterial
		{
			get { return m_Material; }
			set { m_Material = value; m_OwnCopy = false; }
		}

		public Material material
		{
			get
			{
				if(!m_OwnCopy && m_Material != null)
				{
					m_Material = Object.Instantiate(m_Material);
					m_OwnCopy = true;
				}
				return m_Material;
			}
			set { sharedMaterial = value; }
		}
	}

	/// <summary>
	/// Stands in for a controller of bool-driven states: a changed bool plays a transition of
	/// transitionLength seconds, then sends the event that AddEvent set for that value to the object's
	/// scripts, as an animation clip's event does.
	/// </summary>
	public class Animator : Behaviour
	{
		public float transitionLength = 0.25f;

		private Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		private Dictionary<string, string> m_Events = new Dictionary<string, string>();
		private Dictionary<string, float> m_Pending = new Dictionary<string, float>();

		public void AddEvent(string parameter, bool value, string function)
		{
			m_Events[parameter + value] = function;
		}

		public bool GetBool(string name)
		{
			bool v;
			m_Bools.TryGetValue(name, out v);
			return v;
		}

		public void SetBool(string name, bool value)
		{
			if(GetBool(name) != value)
			{
				m_Bools[name] = value;
				m_Pending[name] = Time.time + transitionLength;
			}
		}

		internal void Tick()
		{
			foreach(var p in new List<KeyValuePair<string, float>>(m_Pending))
			{
				string function;
				if(Time.time >= p.Value && m_Pending.Remove(p.Key) && m_Events.TryGetValue(p.Key + GetBool(p.Key), out function))
				{
					foreach(var c in gameObject.components.ToArray())
					{
						var mb = c as MonoBehaviour;
						if(mb != null)
						{
							mb.SendMessage(function);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Values kept in memory; Save writes them to the file at path, read back on the next start.
	/// </summary>
	public static class PlayerPrefs
	{
		public static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

		private static Dictionary<string, int> s_Values;

		internal static void Reset()
		{
			s_Values = null;
		}

		private static Dictionary<string, int> values
		{
			get
			{
				if(s_Values == null)
				{
					s_Values = new Dictionary<string, int>();
					if(File.Exists(path))
					{
						foreach(var line in File.ReadAllLines(path))
						{
							int eq = line.LastIndexOf('=');
							s_Values[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1), CultureInfo.InvariantCulture);
						}
					}
				}
				return s_Values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int v;
			return values.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
		}

		/// <summary>
		/// Only Save writes the file in this stub, unlike Unity, which also writes preferences on
		/// quit; values set after the last Save are lost when the program ends.
		/// </summary>
		public static void Save()
		{
			var lines = new List<string>();
			foreach(var kv in values)
			{
				lines.Add(kv.Key + "=" + kv.Value.ToString(CultureInfo.InvariantCulture));
			}
			File.WriteAllLines(path, lines);
		}
	}

	public static class Gizmos
	{
		public static Matrix4x4 matrix;
		public static Color color;

		/// <summary>
		/// Draws nothing: no renderer here.
		/// </summary>
		public static void DrawMesh(Mesh mesh)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string fileName { get; set; }
		public string menuName { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditModeAttribute : Attribute
	{
	}
}
