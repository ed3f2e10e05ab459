// Stand-in for the Unity engine, not the engine itself: only the members that the MiniLab scripts
// (src/) and the bench loaders they write call, each doing that work in plain C#. Prefabs are the
// text files under Resources/ (one object a line: its path, a colon, then its components, a
// component's field as Type.field=value, or an event joined to a script's method as
// Type.event=Script.Method). The start (example/) plays the editor and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, NotEditable = 8 }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextAnchor { MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5 }

	public class HideInInspector : Attribute { }

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public override string ToString() { return "(" + x + ", " + y + ")"; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3(0, 0, 0);
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public static readonly Quaternion identity = new Quaternion(0, 0, 0, 1);
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ", " + w + ")"; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
	}

	/// <summary>Seconds since play began; the start sets it each frame.</summary>
	public static class Time
	{
		public static float time;
	}

	public static class Application
	{
		public static bool runInBackground;
		/// <summary>Play mode; the start sets it.</summary>
		public static bool isPlaying;
		/// <summary>The start is the editor.</summary>
		public static bool isEditor { get { return true; } }
		public static string dataPath { get { return Path.GetFullPath("Assets"); } }
		/// <summary>Prints the address that a browser would open.</summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
	}

	public class UnityEvent
	{
		readonly List<Action> calls = new List<Action>();
		public void AddListener(Action call) { calls.Add(call); }
		public void Invoke() { foreach (Action call in calls) call(); }
	}

	public class Object
	{
		internal bool destroyed;
		static readonly List<KeyValuePair<Object, float>> pending = new List<KeyValuePair<Object, float>>();
		public HideFlags hideFlags;
		public virtual string name { get; set; }

		public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

		/// <summary>Copies a prefab that Resources.Load gave, built anew from its text.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject go = Resources.Build(((GameObject)original).source, true);
			go.name = original.name + "(Clone)";
			go.transform.localPosition = position;
			go.transform.localRotation = rotation;
			return go;
		}

		/// <summary>Destroys a GameObject at the end of the frame in which t seconds have passed; refused in edit mode, as the engine does.</summary>
		public static void Destroy(Object obj, float t)
		{
			if (!Application.isPlaying)
			{
				Console.WriteLine("Destroy may not be called from edit mode! Use DestroyImmediate instead.");
				return;
			}
			pending.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static void DestroyImmediate(Object obj)
		{
			((GameObject)obj).MarkDestroyed();
		}

		/// <summary>The end of a frame: the destroys that are due take place.</summary>
		public static void DestroyPending()
		{
			foreach (KeyValuePair<Object, float> p in pending.ToList())
				if (p.Value <= Time.time)
				{
					pending.Remove(p);
					((GameObject)p.Key).MarkDestroyed();
				}
		}

		/// <summary>The first component of type T on an active object of the scene.</summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject root in GameObject.roots)
				foreach (GameObject go in root.Tree())
					if (go.activeInHierarchy && go.GetComponent<T>() != null)
						return go.GetComponent<T>();
			return null;
		}
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal string source;
		bool active = true;

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			AddComponent(typeof(RectTransform));
			if (inScene)
				roots.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value) { active = value; }

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T)
					return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(string type)
		{
			return components.FirstOrDefault(c => c.GetType().Name == type);
		}

		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			// As the engine's serializer does, a component's public text fields start empty, never null.
			foreach (System.Reflection.FieldInfo f in type.GetFields().Where(f => f.FieldType == typeof(string) && f.GetValue(c) == null))
				f.SetValue(c, "");
			components.Add(c);
			return c;
		}

		internal IEnumerable<GameObject> Tree()
		{
			yield return this;
			foreach (Transform ch in transform)
				foreach (GameObject go in ch.gameObject.Tree())
					yield return go;
		}

		/// <summary>Leaves its parent and the scene, with all that it holds.</summary>
		internal void MarkDestroyed()
		{
			transform.Detach();
			foreach (GameObject go in Tree())
			{
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
	}

	public class MonoBehaviour : Component
	{
		public static void print(object message) { Console.WriteLine(message); }
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent { get { return parentTransform; } }
		public int childCount { get { return children.Count; } }

		/// <summary>Walks the children, taken as they are when the walk begins.</summary>
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		/// <summary>Finds a child by name, or a descendant by a path of names joined by '/'.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Detach();
			parentTransform = parent;
			if (parent == null)
				GameObject.roots.Add(gameObject);
			else
				parent.children.Add(this);
		}

		internal void Detach()
		{
			if (parentTransform == null)
				GameObject.roots.Remove(gameObject);
			else
				parentTransform.children.Remove(this);
		}

		public void SetAsFirstSibling()
		{
			parentTransform.children.Remove(this);
			parentTransform.children.Insert(0, this);
		}

		public void SetAsLastSibling()
		{
			parentTransform.children.Remove(this);
			parentTransform.children.Add(this);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 offsetMin, offsetMax;
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);
	}

	public class Camera : Component { public Color backgroundColor; }
	public class GUILayer : Component { }
	public class FlareLayer : Component { }
	public class Canvas : Component { }
	public class CanvasRenderer : Component { }

	public static class Resources
	{
		/// <summary>Loads the prefab Resources/path.txt beside the program, or gives null.</summary>
		public static Object Load(string path, Type type)
		{
			string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? Build(File.ReadAllText(file), false) : null;
		}

		internal static GameObject Build(string text, bool inScene)
		{
			GameObject root = null;
			foreach (string line in text.Split('\n').Select(l => l.Trim()).Where(l => l != "" && !l.StartsWith("#")))
			{
				int colon = line.IndexOf(':'), slash = line.LastIndexOf('/', colon);
				GameObject go;
				if (root == null)
					go = root = new GameObject(line.Substring(0, colon), inScene) { source = text };
				else
				{
					go = new GameObject(line.Substring(slash + 1, colon - slash - 1), false);
					string parentPath = line.Substring(0, slash);
					int first = parentPath.IndexOf('/');
					go.transform.SetParent(first < 0 ? root.transform : root.transform.Find(parentPath.Substring(first + 1)), false);
				}
				foreach (string token in line.Substring(colon + 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
				{
					int dot = token.IndexOf('.'), equals = token.IndexOf('=');
					if (equals < 0)
					{
						go.AddComponent(ComponentType(token));
						continue;
					}
					object owner = go.GetComponent(token.Substring(0, dot));
					System.Reflection.FieldInfo field = owner.GetType().GetField(token.Substring(dot + 1, equals - dot - 1));
					string value = token.Substring(equals + 1);
					if (field.FieldType == typeof(UnityEvent))
					{
						Component script = go.GetComponent(value.Substring(0, value.IndexOf('.')));
						System.Reflection.MethodInfo method = script.GetType().GetMethod(value.Substring(value.IndexOf('.') + 1), Type.EmptyTypes);
						((UnityEvent)field.GetValue(owner)).AddListener(() => method.Invoke(script, null));
					}
					else
						field.SetValue(owner, Convert.ChangeType(value, field.FieldType));
				}
			}
			return root;
		}

		static Type ComponentType(string name)
		{
			return AppDomain.CurrentDomain.GetAssemblies()
				.Where(a => a == typeof(Component).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine"))
				.SelectMany(a => a.GetTypes())
				.First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : Component { public Color color; }
	public class CanvasScaler : Component { }
	public class GraphicRaycaster : Component { }

	public class Text : Component
	{
		public string text;
		public FontStyle fontStyle;
		public int fontSize = 14;
		public TextAnchor alignment;
		public Color color;
	}

	public class Button : Component { public UnityEvent onClick = new UnityEvent(); }

	/// <summary>A change of isOn, value or index calls onValueChanged, as the engine's controls do.</summary>
	public class Toggle : Component
	{
		bool on;
		public UnityEvent onValueChanged = new UnityEvent();
		public bool isOn { get { return on; } set { if (value == on) return; on = value; onValueChanged.Invoke(); } }
	}

	public class Slider : Component
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		public Direction direction;
		float min, max = 1, current;
		public UnityEvent onValueChanged = new UnityEvent();
		public float minValue { get { return min; } set { min = value; this.value = current; } }
		public float maxValue { get { return max; } set { max = value; this.value = current; } }

		/// <summary>Kept between minValue and maxValue.</summary>
		public float value
		{
			get { return current; }
			set
			{
				float v = Math.Max(min, Math.Min(max, value));
				if (v == current) return;
				current = v;
				onValueChanged.Invoke();
			}
		}
	}

	public class Dropdown : Component
	{
		public class OptionData
		{
			public string text;
			public OptionData(string text) { this.text = text; }
		}

		public List<OptionData> options = new List<OptionData>();
		int index;
		public UnityEvent onValueChanged = new UnityEvent();

		/// <summary>Kept inside the options: with none, it stays 0.</summary>
		public int value
		{
			get { return index; }
			set
			{
				int v = Math.Max(0, Math.Min(options.Count - 1, value));
				if (v == index) return;
				index = v;
				onValueChanged.Invoke();
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
		public GameObject[] GetRootGameObjects() { return GameObject.roots.ToArray(); }
	}

	public static class SceneManager
	{
		static Scene active;
		public static Scene GetActiveScene() { return active; }
		public static bool SetActiveScene(Scene scene) { active = scene; return true; }
	}
}

namespace UnityEditor
{
	public static class EditorApplication
	{
		public delegate void CallbackFunction();
		/// <summary>Called once by the editor (the start) after the command in which it was set.</summary>
		public static CallbackFunction delayCall;
	}
}

namespace UnityEditor.SceneManagement
{
	using UnityEngine.SceneManagement;

	public static class EditorSceneManager
	{
		/// <summary>The start saves no scene file, so there is nothing to mark.</summary>
		public static bool MarkSceneDirty(Scene scene) { return true; }
	}
}
