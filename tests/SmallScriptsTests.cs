using System;
using System.IO;
using UnityEngine;
using Xunit;
using static Setup;

// The small scripts of the main menu scene as play/ builds it.
public class SmallScriptsTests
{
	[Fact]
	public void FileIOWritesGameInfoOnIAndPrintsItBackOnO()
	{
		string folder = Boot();

		Play.Command("key i");
		Assert.Equal("TestString", File.ReadAllText(Path.Combine(folder, "gameInfo.txt")));

		// The file is read back and printed to the log (the console).
		var log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try { Play.Command("key o"); }
		finally { Console.SetOut(console); }
		Assert.Contains("TestString", log.ToString());
		Assert.Empty(Engine.errors);
	}
}
