// The start: does the Unity player's part (scenes, frame loop) and reads the player's commands.
using System;
using System.IO;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Host.Reset();
			Scenes.Register();
			Scenes.Start();
			var commands = new Commands(Console.Out);
			if (args.Length > 0)
			{
				using (var reader = new StreamReader(args[0]))
					commands.RunScript(reader);
			}
			else
				commands.RunScript(Console.In);
			return 0;
		}
	}
}
