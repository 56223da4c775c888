// The start: `dotnet run --project player [-- --data DIR] [--seed N] [FILE]`. It starts at the boot scene, as Unity
// starts its first scene, and reads commands from FILE or standard input, one a line, until the end.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string data = "data", file = null;
		int seed = Environment.TickCount;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data") data = args[++i];
			else if (args[i] == "--seed") seed = int.Parse(args[++i]);
			else file = args[i];
		}
		Host.Start(data, seed);
		TextReader input = file == null ? Console.In : new StreamReader(file);
		string line;
		while ((line = input.ReadLine()) != null)
		{
			try { Host.Run(line); }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		}
		PlayerPrefs.Flush();
		return 0;
	}
}
