using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: runs frames at about 30 a second and reads one command a line from standard input,
/// until the input ends or the game quits.
/// </summary>
public static class Program
{
	public static void Main()
	{
		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();

		Session.Start();
		Stopwatch clock = Stopwatch.StartNew();
		double due = 0, next = 0;
		while (!Engine.quit)
		{
			string line;
			if (clock.Elapsed.TotalSeconds >= due)
			{
				if (lines.TryTake(out line)) due = clock.Elapsed.TotalSeconds + Session.Do(line);
				else if (lines.IsCompleted) break;
			}
			Engine.Step(Session.Frame);
			next += Session.Frame;
			Thread.Sleep(Math.Max(0, (int)((next - clock.Elapsed.TotalSeconds) * 1000)));
		}
	}
}
