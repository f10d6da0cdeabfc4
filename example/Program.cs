// The start: loads the level, then runs frames from typed commands, one line each, and prints a view.
using System;
using System.Linq;

Level level = Level.Load();
Console.WriteLine(level.View());
string line;
while ((line = Console.ReadLine()) != null)
{
	string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	int frames = 1;
	if (words.Length == 0 || words.Any(w => !Level.Words.Contains(w) && !(int.TryParse(w, out frames) && frames > 0)))
	{
		Console.WriteLine($"words: {string.Join(" ", Level.Words)}, then a number of frames (1 when left out)");
		continue;
	}
	level.Run(frames, words.Where(Level.Words.Contains).ToArray());
	Console.WriteLine($"> {line}");
	Console.WriteLine(level.View());
}
