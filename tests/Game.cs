/*
 * Play runs Example.dll under dotnet with the scene index as its only argument, feeds every
 * command to its standard input and returns everything it printed once it exits. Tap, Stroke and
 * Navigate are ready command groups that Play takes as array arguments, and Shows, Texts, Position
 * and InOrder pick the printed lines apart for the assertions.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

// Starts the game as the README does, types the commands and reads what it prints.
static class Game {
	public static readonly string[] Tap = { "touch Began 640 360", "touch Ended 640 360", "wait 0.05" };

	public static string[] Stroke(float seconds) {
		return new[] { "touch Began 640 360", "wait " + seconds, "touch Ended 640 360" };
	}

	public static string[] Navigate(int y) {
		return new[] { "touch Began 640 " + y, "call \"Main Camera\" Navigate", "wait 2" };
	}

	public static string Play(int scene, params object[] commands) {
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\" " + scene) {
			RedirectStandardInput = true, RedirectStandardOutput = true
		};
		using (Process game = Process.Start(start)) {
			foreach (object command in commands)
				game.StandardInput.WriteLine(command is string[] many ? string.Join("\n", many) : command);
			// Input is closed before the read so the game meets end of input and can finish while
			// ReadToEnd waits for its output to end.
			game.StandardInput.Close();
			string output = game.StandardOutput.ReadToEnd();
			game.WaitForExit();
			return output;
		}
	}

	// What each show of the object printed, in order.
	public static string[] Shows(string output, string name) {
		// The colon and space keep Ball1 from matching the lines of Ball10.
		return output.Split('\n').Where(l => l.StartsWith(name + ": ")).ToArray();
	}

	public static string[] Texts(string output, string name) {
		return Shows(output, name).Select(l => l.Split("text \"")[1].Split('"')[0]).ToArray();
	}

	public static float[] Position(string shown) {
		// Ten is the length of "position ("; "position (2.50, 0.30, -17.70)" gives 2.5, 0.3 and
		// -17.7.
		string p = shown.Substring(shown.IndexOf("position (") + 10);
		return p.Substring(0, p.IndexOf(')')).Split(", ").Select(f => float.Parse(f, CultureInfo.InvariantCulture)).ToArray();
	}

	public static void InOrder(string output, params string[] parts) {
		int at = 0;
		foreach (string part in parts) {
			// Each search starts after the end of the previous match, so parts can't overlap and
			// must come in the given order.
			int found = output.IndexOf(part, at, StringComparison.Ordinal);
			Assert.True(found >= 0, "missing, or out of order: " + part);
			at = found + part.Length;
		}
	}
}
