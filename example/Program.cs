// The host: loads the scene "World" and runs one frame of 0.1 s for each typed line, then prints the screen.
// A line holds the keys pressed (up, down, left, right, 1, 2, 3, f, pause), or "click LABEL", or "wait N".
using System;
using System.Linq;
using UnityEngine;

if (args.Length > 0)
	UnityEngine.Random.InitState(int.Parse(args[0]));
Engine.RegisterLevel("World", World.Build);
Engine.LoadLevel("World");
Engine.Frame(0.1f);
Console.Write(Engine.Draw(0, 0, 12, 12));
string line;
while ((line = Console.ReadLine()) != null)
{
	string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (words.FirstOrDefault() == "wait")
		for (int n = int.Parse(words[1]); n > 0; n--)
			Engine.Frame(0.1f);
	else if (words.FirstOrDefault() == "click")
		Engine.Frame(0.1f, null, string.Join(" ", words.Skip(1)));
	else
		Engine.Frame(0.1f, words);
	Console.WriteLine();
	Console.Write(Engine.Draw(0, 0, 12, 12));
}
