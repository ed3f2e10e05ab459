using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace MiniLab.Tests
{
	/// <summary>The test plays the board at one end of a fresh socat pair; the bench's end is the file Port.</summary>
	public class Board : IDisposable
	{
		public readonly string Port = Path.GetFullPath("board");
		readonly Process socat;
		readonly BlockingCollection<string> received = new BlockingCollection<string>();

		public Board()
		{
			socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,wait-slave,link=" + Port + " STDIO")
				{ UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
			new Thread(() => { for (string line; (line = socat.StandardOutput.ReadLine()) != null; ) received.Add(line); received.CompleteAdding(); }).Start();
			while (!File.Exists(Port))
				Thread.Sleep(10);
		}

		public void Send(string lines)
		{
			socat.StandardInput.Write(lines.Replace(' ', '\n') + "\n");
			socat.StandardInput.Flush();
			Thread.Sleep(100);
		}

		/// <summary>The next line from the bench, or null once the bench has closed the port.</summary>
		public string Read()
		{
			string line;
			received.TryTake(out line, 5000);
			return line;
		}

		public void Dispose()
		{
			if (!socat.HasExited)
				socat.Kill();
		}
	}
}
