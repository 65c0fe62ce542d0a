using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

// A program of this project in a process of its own: takes commands, and its output is read in order.
sealed class Peer : IDisposable
{
	readonly Process process;
	readonly StringBuilder output = new StringBuilder();
	int read;

	public Peer(string program, string arguments, params string[] settings)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", program + " " + arguments) { RedirectStandardInput = true, RedirectStandardOutput = true };
		for (int i = 0; i < settings.Length; i += 2) info.Environment[settings[i]] = settings[i + 1];
		process = Process.Start(info);
		process.OutputDataReceived += (sender, e) => { lock (output) output.Append(e.Data + "\n"); };
		process.BeginOutputReadLine();
	}

	/// <summary>The start, with settings such as UNITY_IP or http_proxy.</summary>
	public static Peer Game(params string[] settings) { return new Peer("Example.dll", string.Empty, settings); }

	/// <summary>The registration stand-in at a free port, and the http_proxy setting that reaches it.</summary>
	public static Peer Registry(string version, out string[] proxy)
	{
		int port = FreePort();
		proxy = new[] { "http_proxy", "http://127.0.0.1:" + port };
		return new Peer("Registry.dll", port + " " + version).Wait("registry on");
	}

	public static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	public string Output { get { lock (output) return output.ToString(); } }
	public bool Exited { get { return process.WaitForExit(10000); } }

	public Peer Send(params string[] lines)
	{
		foreach (string line in lines) process.StandardInput.WriteLine(line);
		process.StandardInput.Flush();
		return this;
	}

	/// <summary>Waits for the text in the output after what earlier waits read.</summary>
	public Peer Wait(string text, int seconds = 20)
	{
		Stopwatch clock = Stopwatch.StartNew();
		int at;
		while ((at = Output.IndexOf(text, read, StringComparison.Ordinal)) < 0)
		{
			Assert.True(clock.Elapsed.TotalSeconds < seconds, "no \"" + text + "\" after:\n" + Output.Substring(read));
			Thread.Sleep(50);
		}
		read = at + text.Length;
		return this;
	}

	public void Dispose()
	{
		if (!process.HasExited) process.Kill();
		process.Dispose();
	}
}
