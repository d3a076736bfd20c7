// The player's commands: one a line, each driving the Unity and NGUI stand-ins as a player on a phone would.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Player
{
	public class Commands
	{
		// Frames the game runs after each command that acts on it.
		const int FramesAfterCommand = 5;

		readonly TextWriter output;

		public Commands(TextWriter output)
		{
			this.output = output;
		}

		public bool Finished { get; private set; }

		// Runs every line until the input ends or a quit; the end of the input quits too.
		public void RunScript(TextReader input)
		{
			string line;
			while (!Finished && (line = input.ReadLine()) != null)
				Run(line);
			if (!Finished)
				Run("quit");
		}

		public void Run(string line)
		{
			string[] words = (line ?? "").Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (Finished || words.Length == 0 || words[0].StartsWith("#"))
				return;
			string rest = words.Length > 1 ? string.Join(" ", words.Skip(1)) : "";
			switch (words[0])
			{
				case "wait":
					if (words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
						Host.Run(seconds);
					else
						Error("usage: wait <seconds>");
					break;
				case "click":
					Act(rest, go => UIDriver.Click(go));
					break;
				case "drag":
					if (words.Length >= 4 && float.TryParse(words[words.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out float dx)
						&& float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out float dy))
						Act(string.Join(" ", words.Skip(1).Take(words.Length - 3)), go => UIDriver.Drag(go, new Vector2(dx, dy)));
					else
						Error("usage: drag <name> <dx> <dy>");
					break;
				case "key":
					if (words.Length == 2 && Enum.TryParse(words[1], true, out KeyCode key))
					{
						Input.SimulateKeyDown(key);
						Frames();
					}
					else
						Error("unknown key: " + rest);
					break;
				case "type":
					if (words.Length >= 3)
						Act(words[1], go => UIDriver.Type(go, string.Join(" ", words.Skip(2))));
					else
						Error("usage: type <name> <text>");
					break;
				case "pause":
					Host.SetPaused(true);
					break;
				case "resume":
					Host.SetPaused(false);
					Frames();
					break;
				case "screen":
					output.Write(UIDriver.Screen());
					output.WriteLine("--");
					output.Flush();
					break;
				case "quit":
					Quit();
					break;
				default:
					Error("unknown command: " + words[0]);
					break;
			}
			if (!Finished && Host.QuitRequested)
				Quit();
		}

		// The active object named so, or whose path ends with the given path; among several the topmost one
		// (highest panel depth, then widget depth), then one inside its panel's clip region (a carousel's centred item),
		// then the last in hierarchy order (the most recently shown).
		public static GameObject Find(string name)
		{
			string suffix = "/" + name.Trim('/');
			GameObject best = null;
			long bestDepth = long.MinValue;
			bool bestShown = false;
			foreach (GameObject go in Host.AllObjects())
			{
				if (!go.activeInHierarchy || !(Path(go) + "/").EndsWith(suffix + "/", StringComparison.Ordinal) && go.name != name)
					continue;
				long depth = Depth(go);
				bool shown = Shown(go);
				if (depth > bestDepth || depth == bestDepth && (shown || !bestShown))
				{
					best = go;
					bestDepth = depth;
					bestShown = shown;
				}
			}
			return best;
		}

		static bool Shown(GameObject go)
		{
			UIWidget w = go.GetComponent<UIWidget>();
			return w == null || w.panel == null || w.panel.IsVisible(w);
		}

		static string Path(GameObject go)
		{
			string path = "";
			for (Transform t = go.transform; t != null; t = t.parent)
				path = "/" + t.name + path;
			return path;
		}

		static long Depth(GameObject go)
		{
			UIWidget w = go.GetComponent<UIWidget>() ?? go.GetComponentInChildren<UIWidget>() ?? NGUITools.FindInParents<UIWidget>(go);
			UIPanel p = w != null ? w.panel : NGUITools.FindInParents<UIPanel>(go);
			return (p != null ? p.depth : 0) * 100000L + (w != null ? w.depth : 0);
		}

		void Act(string name, Action<GameObject> action)
		{
			GameObject go = name.Length > 0 ? Find(name) : null;
			if (go == null)
			{
				Error("no active object named " + name);
				return;
			}
			action(go);
			Frames();
		}

		static void Frames()
		{
			for (int i = 0; i < FramesAfterCommand; i++)
				Host.Step();
		}

		void Quit()
		{
			Host.Quit();
			Finished = true;
		}

		void Error(string message)
		{
			output.WriteLine("error: " + message);
			output.Flush();
		}
	}
}
