/*
 * Checks which pages builder MainController picks for a picture set. The test writes a one-line
 * MainView prefab into a temp resources folder, points GAME_RESOURCES_DIR and GAME_DATA_DIR at
 * temp folders, resets Host and sets a UI root before building any controller. The alias can
 * decide over the type: MyImagesAlias with REGULAR still gets MyImagesPagesBuilder, while TRADING
 * gets RegularPagesBuilder.
 */
using System;
using System.IO;
using Assets.Scripts.Shared.Engine.UI;
using DLC;
using Game.UI;
using Game.UI.PagesBuilder;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
	[Fact]
	public void PictureSetKindChoosesPagesBuilder()
	{
		string resources = Directory.CreateTempSubdirectory().FullName;
		Directory.CreateDirectory(Path.Combine(resources, "Prefabs/UI/Main"));
		File.WriteAllText(Path.Combine(resources, "Prefabs/UI/Main/MainView.prefab"), "MainView\n");
		Environment.SetEnvironmentVariable("GAME_RESOURCES_DIR", resources);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory().FullName);
		Host.Reset();
		ViewControllerBase.SetUIRoot(new GameObject("UIRoot").AddComponent<UIRoot>());
		try
		{
			Func<string, PictureSetType, Type> builder = (alias, type) => new MainController(new PictureSet(alias, type)).BuilderType;

			Assert.Equal(typeof(IOTDPagesBuilder), builder("Daily", PictureSetType.IMAGE_OF_THE_DAY));
			Assert.Equal(typeof(MyImagesPagesBuilder), builder("Mine", PictureSetType.MY_IMAGES));
			Assert.Equal(typeof(MyImagesPagesBuilder), builder(Content.MyImagesAlias, PictureSetType.REGULAR));
			Assert.Equal(typeof(SocialPagesBuilder), builder(Content.SocialPictureSetAlias, PictureSetType.SOCIAL));
			Assert.Equal(typeof(RegularPagesBuilder), builder("OldTowns", PictureSetType.REGULAR));
			Assert.Equal(typeof(RegularPagesBuilder), builder("Shop", PictureSetType.TRADING));
		}
		finally
		{
			// Cleared in finally even when an assertion fails, so later tests do not read
			// resources from this temp folder.
			Environment.SetEnvironmentVariable("GAME_RESOURCES_DIR", null);
		}
	}
}
