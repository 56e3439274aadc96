/*
 * Checks the RMS store, which keeps typed values under string keys in a gameStateData file inside
 * Application.persistentDataPath. Each test points that path at a new temporary folder. A second
 * RMS that calls LoadGameStateData then shows what the first one wrote. Parallel runs are turned
 * off, because these tests share static engine and console state.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveTests
{
	static string NewFolder()
	{
		string folder = Path.Combine(Path.GetTempPath(), "save-" + Guid.NewGuid());
		// The persistent path is set before any RMS is made, because the store's file lives in
		// that folder.
		Directory.CreateDirectory(Application.persistentDataPath = folder);
		return folder;
	}

	[Fact]
	public void ValuesSurviveIntoANewStoreThatLoadsTheFile()
	{
		NewFolder();
		RMS rms = new RMS();
		// No separate save call follows: the new store can read these values.
		rms.saveInt("bestScore", 42);
		rms.saveBool("SoundEnabled", false);
		rms.saveFloat("volume", 0.25f);
		rms.saveString("language", "pt");

		RMS loaded = new RMS();
		loaded.LoadGameStateData();
		Assert.Equal(42, loaded.loadInt("bestScore", 0));
		Assert.False(loaded.loadBool("SoundEnabled", true));
		Assert.Equal(0.25f, loaded.loadFloat("volume", 1));
		Assert.Equal("pt", loaded.loadString("language", "en"));
	}

	[Fact]
	public void AMissingKeyIsKeptWithItsDefault()
	{
		NewFolder();
		// Loading a missing key keeps its default. A later store reads 7, not the 0 it passes.
		new RMS().loadInt("maxScanned", 7);

		RMS loaded = new RMS();
		loaded.LoadGameStateData();
		Assert.Equal(7, loaded.loadInt("maxScanned", 0));
	}

	[Fact]
	public void AMissingOrDamagedFileGivesAnEmptyStore()
	{
		string folder = NewFolder();
		RMS missing = new RMS();
		missing.LoadGameStateData();
		// Both a missing file and content that does not parse leave the store empty.
		Assert.Empty(missing.gameStateData);

		File.WriteAllText(Path.Combine(folder, "gameStateData"), "not a saved game");
		RMS damaged = new RMS();
		damaged.LoadGameStateData();
		Assert.Empty(damaged.gameStateData);
	}
}
