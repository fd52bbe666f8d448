using System;
using System.IO;

/// <summary>
/// Runs a scenario file (or standard input) against the lobby, printing what it shows and logs.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		string[] lines = (args.Length > 0) ? File.ReadAllLines(args[0]) : Console.In.ReadToEnd().Split('\n');
		new Scenario(Console.Out).Run(lines);
	}
}
