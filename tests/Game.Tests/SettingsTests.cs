/*
 * Checks that the last picture set alias and picture index written to GameState are saved and read
 * back after Host.Reset, starting from empty and -1 in a new data folder.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SettingsTests
{
	[Fact]
	public void LastPlayedPictureSurvivesARestart()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory().FullName);
		Host.Reset();
		Assert.Equal(string.Empty, GameState.LastPictureSetAlias);
		Assert.Equal(-1, GameState.LastUsedPictureIndex);

		GameState.LastPictureSetAlias = "OldTowns";
		GameState.LastUsedPictureIndex = 2;
		Host.Reset();

		Assert.Equal("OldTowns", GameState.LastPictureSetAlias);
		Assert.Equal(2, GameState.LastUsedPictureIndex);
	}
}
