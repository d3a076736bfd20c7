/*
 * Checks how a ClickableControl picks its state and click action from its transactions. Three Flag
 * conditions, each switched by its field, are added in order. After each UpdateControls on the
 * owning Screen, the last satisfied one decides visibility and which action runs. Clicks go
 * through UIDriver and only count while the listener is subscribed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Shared.Engine.UI;
using Assets.Scripts.Shared.Engine.UI.Conditions;
using Assets.Scripts.Shared.Engine.UI.Controls;
using UnityEngine;
using Xunit;

public class ControlTests
{
	/// <summary>
	/// A condition whose result the test sets directly.
	/// </summary>
	class Flag : ViewConditions.BaseViewConditions
	{
		public bool on;

		public override bool IsSatisfied
		{
			get { return on; }
		}
	}

	class Screen : ViewControllerBase
	{
		public Screen() : base(typeof(Screen))
		{
		}
	}

	[Fact]
	public void LastSatisfiedConditionChoosesButtonStateAndClickAction()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory().FullName);
		Host.Reset();
		var button = new GameObject("Button").AddComponent<ClickableControl>();
		var regular = new Flag();
		var social = new Flag();
		var tutorial = new Flag();
		var clicks = new List<string>();
		button.AddTransaction(regular, new ViewControlState.Visible()).AddClickAction(() => clicks.Add("play"))
			.AddTransaction(social, new ViewControlState.Visible()).AddClickAction(() => clicks.Add("comments"))
			.AddTransaction(tutorial, new ViewControlState.Invisible());
		var screen = new Screen();
		screen.SetViewControls(new Control[] { button });
		button.SubscribeListener();

		regular.on = true;
		screen.UpdateControls();
		UIDriver.Click(button.gameObject);
		social.on = true;
		screen.UpdateControls();
		UIDriver.Click(button.gameObject);
		Assert.Equal(new[] { "play", "comments" }, clicks);

		tutorial.on = true;
		screen.UpdateControls();
		Assert.False(button.gameObject.activeSelf);
		// A click on the hidden button runs no action; the list stays two long.
		UIDriver.Click(button.gameObject);

		tutorial.on = social.on = false;
		screen.UpdateControls();
		Assert.True(button.gameObject.activeSelf);
		// With only regular satisfied again, the button is shown and clicks run play once more.
		UIDriver.Click(button.gameObject);
		button.UnsubscribeListener();
		UIDriver.Click(button.gameObject);
		Assert.Equal(new[] { "play", "comments", "play" }, clicks);
	}
}
