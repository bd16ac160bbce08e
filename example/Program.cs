// Starts the game: builds the first scene, then turns each typed line into mouse and key input.
// At the end of input the application quits, as when its window is closed.
using System;

public static class Program
{
	public static void Main()
	{
		Host.Boot();
		string line;
		while (!UnityEngine.Player.ended && (line = Console.ReadLine()) != null)
			Host.Do(line);
		Host.End();
	}
}
