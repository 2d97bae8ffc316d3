using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// What the tests do as a user of the program does: a start, then commands.
static class Setup
{
	// A start of the program (or of the map editor) with its saves in folder, a new one when none.
	public static string Boot(string folder = null, bool editor = false)
	{
		folder = folder ?? Directory.CreateTempSubdirectory().FullName;
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
		Engine.Reset();
		Play.Boot(editor);
		return folder;
	}

	// Runs the commands as play reads them and returns the last screen; none may log an error.
	public static string Do(params string[] commands)
	{
		string screen = null;
		foreach (string c in commands) screen = Play.Command(c);
		Assert.Empty(Engine.errors);
		return screen;
	}

	// The component of the scene object so named, or null.
	public static T Find<T>(string name) where T : Component
	{
		GameObject go = GameObject.Find(name);
		return go ? go.GetComponent<T>() : null;
	}
}
