using System;

// Plays Torsato from commands read on standard input, one a line (see README.md).
public static class Program
{
	public static void Main()
	{
		Host.Start(1);
		string line;
		// Blank lines and lines starting with # are skipped; input ends when ReadLine returns
		// null.
		while ((line = Console.ReadLine()) != null)
			if (line.Trim().Length > 0 && !line.TrimStart().StartsWith("#")) Host.Run(line);
	}
}
