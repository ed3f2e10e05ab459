using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.CSharp;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MiniLab;

namespace MiniLabStart
{
	/// <summary>
	/// The start: the engine's and the editor's part for one scene, whose name is the first argument.
	/// It builds the scene from the rig prefab and reads commands, one a line, from standard input.
	/// </summary>
	public class Editor
	{
		Stopwatch clock;

		public static void Main(string[] args)
		{
			Editor editor = new Editor(args[0]);
			string line;
			while ((line = Console.ReadLine()) != null && editor.Run(line)) { }
		}

		public Editor(string scene)
		{
			// A new scene starts from nothing: the old one's objects and the scripts' statics go.
			MiniLab.MiniLab.lab = null;
			Time.time = 0;
			Application.isPlaying = false;
			foreach (GameObject go in Roots)
				UnityEngine.Object.DestroyImmediate(go);
			SceneManager.SetActiveScene(new Scene { name = scene });
			// The installed add-on's folder for saved benches.
			Directory.CreateDirectory(Application.dataPath + "/MiniLab/BenchFiles");
			GameObject rig = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("MiniLab/MiniLab", typeof(GameObject)), Vector3.zero, Quaternion.identity);
			rig.name = "MiniLab";
			Send(Scripts(rig), "OnValidate");
		}

		/// <summary>Runs one command; false after quit.</summary>
		public bool Run(string line)
		{
			string[] w = line.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
			try
			{
				switch (w.Length == 0 ? "" : w[0])
				{
				case "add":
					Transform tr = BasicBehaviour.CreateGo(Find(w.Length > 3 ? w[3] : "Bench").transform, w[1]);
					tr.name = w[2];
					Send(Scripts(tr.gameObject), "OnValidate");
					break;
				case "set":
					MonoBehaviour script = Find(w[1]).GetComponents<MonoBehaviour>().First(s => s.GetType().GetField(w[2]) != null);
					FieldInfo field = script.GetType().GetField(w[2]);
					field.SetValue(script, Parse(w[3], field.FieldType));
					Send(new[] { script }, "OnValidate");
					break;
				case "option":
					Find(w[1]).GetComponent<Dropdown>().options.Add(new Dropdown.OptionData(line.Split(new[] { ' ' }, 3)[2]));
					break;
				case "show":
					if (w.Length > 1)
						Show(Find(w[1]).transform, "");
					else
						foreach (GameObject root in Roots)
							Hierarchy(root.transform, "");
					break;
				case "attach":
					Attach();
					break;
				case "play":
					clock = Stopwatch.StartNew();
					Time.time = 0;
					Application.isPlaying = true;
					Send(Scripts(Roots), "Awake");
					Send(Scripts(Roots), "Start");
					break;
				case "wait":
					double end = clock.Elapsed.TotalSeconds + double.Parse(w[1], CultureInfo.InvariantCulture);
					do
						Frame((float)clock.Elapsed.TotalSeconds);
					while (clock.Elapsed.TotalSeconds < end);
					break;
				case "use":
					Use(Find(w[1]), w.Length > 2 ? w[2] : null);
					break;
				case "quit":
					if (clock != null)
						Send(Scripts(Roots), "OnApplicationQuit");
					return false;
				default:
					Console.WriteLine("Commands: add, set, option, show, attach, play, wait, use, quit.");
					break;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("Error! " + (e.InnerException ?? e).Message);
			}
			UnityEditor.EditorApplication.CallbackFunction delayCall = UnityEditor.EditorApplication.delayCall;
			UnityEditor.EditorApplication.delayCall = null;
			if (delayCall != null)
				delayCall();
			UnityEngine.Object.DestroyPending();
			return true;
		}

		/// <summary>One frame at the given Time.time: Update on every active script, then the due destroys.</summary>
		public void Frame(float time)
		{
			Time.time = time;
			Send(Scripts(Roots), "Update");
			UnityEngine.Object.DestroyPending();
			Thread.Sleep(5);
		}

		static GameObject[] Roots { get { return SceneManager.GetActiveScene().GetRootGameObjects(); } }

		public GameObject Find(string name)
		{
			return Roots.SelectMany(Tree).First(t => t.name == name).gameObject;
		}

		static Transform[] Tree(GameObject go)
		{
			return new[] { go.transform }.Concat(go.transform.Cast<Transform>().SelectMany(t => Tree(t.gameObject))).ToArray();
		}

		/// <summary>The scripts of the active objects from these down.</summary>
		static MonoBehaviour[] Scripts(params GameObject[] roots)
		{
			return roots.SelectMany(Tree)
				.Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.GetComponents<MonoBehaviour>()).ToArray();
		}

		/// <summary>Calls a script's message method, as the engine does, and prints what it throws.</summary>
		static void Send(MonoBehaviour[] scripts, string message)
		{
			foreach (MonoBehaviour script in scripts)
			{
				MethodInfo m = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				try
				{
					if (m != null && script)
						m.Invoke(script, null);
				}
				catch (TargetInvocationException e)
				{
					Console.WriteLine(e.InnerException);
				}
			}
		}

		/// <summary>An inspector value: a colour as r,g,b,a, an enum's name, text, a number or true/false.</summary>
		static object Parse(string value, Type type)
		{
			if (type == typeof(Color))
			{
				float[] c = value.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
				return new Color(c[0], c[1], c[2], c[3]);
			}
			return type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		/// <summary>The user's click on a Push, or a Check's, SlideBar's or Selector's new value.</summary>
		static void Use(GameObject go, string value)
		{
			Button button = go.GetComponent<Button>();
			if (button != null)
			{
				button.onClick.Invoke();
				return;
			}
			Component c = go.GetComponent<Toggle>() ?? go.GetComponent<Slider>() ?? (Component)go.GetComponent<Dropdown>();
			PropertyInfo p = c.GetType().GetProperty(c is Toggle ? "isOn" : "value");
			p.SetValue(c, Parse(value, p.PropertyType));
		}

		/// <summary>The editor's part of loading: compiles the saved Bench_scene.cs and adds it to the Bench.</summary>
		void Attach()
		{
			string name = "Bench_" + SceneManager.GetActiveScene().name;
			CompilerParameters p = new CompilerParameters(new[] { typeof(GameObject).Assembly.Location, typeof(Bench).Assembly.Location });
			p.GenerateInMemory = true;
			CompilerResults r = new CSharpCodeProvider().CompileAssemblyFromFile(p, Application.dataPath + "/MiniLab/BenchFiles/" + name + ".cs");
			foreach (CompilerError e in r.Errors)
				if (!e.IsWarning)
					throw new Exception(e.ToString());
			Find("Bench").AddComponent(r.CompiledAssembly.GetType(name));
		}

		static void Hierarchy(Transform t, string indent)
		{
			Console.WriteLine(indent + t.name + (t.gameObject.activeSelf ? "" : " (inactive)"));
			foreach (Transform ch in t)
				Hierarchy(ch, indent + "  ");
		}

		/// <summary>Every public value of the components of an object and of its children.</summary>
		static void Show(Transform t, string path)
		{
			path += t.name;
			Console.WriteLine(path + (t.gameObject.activeSelf ? "" : " (inactive)"));
			foreach (Component c in t.gameObject.GetComponents<Component>())
			{
				var values = c.GetType().GetFields().Where(f => f.DeclaringType != typeof(UnityEngine.Object)).Select(f => f.Name + "=" + Format(f.GetValue(c)))
					.Concat(c.GetType().GetProperties().Where(q => q.CanWrite && q.DeclaringType != typeof(UnityEngine.Object) && q.DeclaringType != typeof(Component))
						.Select(q => q.Name + "=" + Format(q.GetValue(c))));
				Console.WriteLine("  " + c.GetType().Name + " " + string.Join(" ", values));
			}
			foreach (Transform ch in t)
				Show(ch, path + "/");
		}

		static string Format(object value)
		{
			if (value is System.Collections.Generic.IEnumerable<Dropdown.OptionData>)
				return string.Join("|", ((System.Collections.Generic.IEnumerable<Dropdown.OptionData>)value).Select(o => o.text));
			if (value is System.Collections.IEnumerable && !(value is string))
				return string.Join("|", ((System.Collections.IEnumerable)value).Cast<UnityEngine.Object>().Select(o => o.name));
			return value is string ? "\"" + value + "\"" : "" + value;
		}
	}
}
