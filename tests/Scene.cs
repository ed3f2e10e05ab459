/*
 * Gives each test a fresh scene named Scene1 in a new random temp folder and captures console
 * output; Run returns only what its commands print, and Dispose restores the saved console writer
 * and culture.
 */
using System;
using System.Globalization;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MiniLab.Tests
{
	/// <summary>A new scene in a folder of its own, built and edited through the start's own code, with what it prints kept.</summary>
	public class Scene : IDisposable
	{
		protected readonly MiniLabStart.Editor editor;
		protected readonly StringWriter output = new StringWriter();
		readonly TextWriter console = Console.Out;
		readonly CultureInfo culture = CultureInfo.CurrentCulture;

		public Scene()
		{
			// The working directory is process-wide, so tests that change it cannot safely run in
			// parallel.
			Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName);
			Console.SetOut(output);
			editor = new MiniLabStart.Editor("Scene1");
		}

		protected string Run(params string[] commands)
		{
			// Recording the buffer length first keeps earlier output out of the returned text.
			int start = output.GetStringBuilder().Length;
			foreach (string command in commands)
				editor.Run(command);
			return output.ToString().Substring(start);
		}

		protected T Get<T>(string path)
		{
			// The split happens only at the first slash, so "Cube/Arm/Hand" gives the root "Cube"
			// and the child path "Arm/Hand".
			string[] names = path.Split(new[] { '/' }, 2);
			UnityEngine.Transform t = editor.Find(names[0]).transform;
			return (names.Length > 1 ? t.Find(names[1]) : t).GetComponent<T>();
		}

		public virtual void Dispose()
		{
			Console.SetOut(console);
			CultureInfo.CurrentCulture = culture;
		}
	}
}
