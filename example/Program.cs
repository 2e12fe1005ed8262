// The start: plays the engine's part for the game's scripts. Its one argument is the data folder (PlayerPrefs
// and saved playbacks), by default the current folder; commands are read from standard input, one a line.
using System;
using System.IO;

public static class Program
{
	public static void Main(string[] args)
	{
		Host.Start(args.Length > 0 ? args[0] : Directory.GetCurrentDirectory(), Environment.TickCount);
		string line;
		while ((line = Console.ReadLine()) != null)
			Host.Run(line);
	}
}
