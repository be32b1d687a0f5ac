// The start: boots the game as the Unity player would and reads typed commands from standard input.
using System;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Console.OutputEncoding = System.Text.Encoding.UTF8;
			GameHost.Boot();
			string line;
			while (!UnityEngine.Engine.QuitRequested && (line = Console.ReadLine()) != null) GameHost.Execute(line);
			if (!UnityEngine.Engine.QuitRequested) UnityEngine.Application.Quit();	// the end of the input quits too
			return 0;
		}
	}
}
