/*
 * Records the order in which NavigationController calls each view controller's lifecycle methods.
 * Every View writes its name and hook into a shared log, which Take returns and clears between
 * steps. The ServiceLocator's root is set while its holder is inactive, before the holder is
 * switched on. Init then shows the root view, and the test pushes, pushes a pop-up, pops, pops to
 * a type and pops to the root. NavigationController.Dispose runs in finally even if an assertion
 * fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Shared.Engine.UI;
using UnityEngine;
using Xunit;

public class NavigationTests
{
	class View : ViewControllerBase
	{
		readonly string name;
		readonly List<string> log;

		public View(string name, List<string> log) : this(name, log, typeof(View))
		{
		}

		/// <summary>
		/// Each view owns a new GameObject whose activeSelf the test checks. The type passed to
		/// base is what PopViewControllerToView matches and what OnViewControllerChanged reports.
		/// </summary>
		protected View(string name, List<string> log, Type type) : base(type)
		{
			this.name = name;
			this.log = log;
			viewObject = new GameObject(name);
		}

		public void Close()
		{
			// Pops the view itself and then the navigation stack; this is how the pop-up is
			// closed.
			PopView();
			NavigationController.PopViewController();
		}

		public override void OnViewCreation()
		{
			log.Add(name + ".Creation");
		}

		public override void PrepareViewBeforeShow()
		{
			log.Add(name + ".PrepareShow");
		}

		public override void ShowView()
		{
			log.Add(name + ".Show");
			base.ShowView();
		}

		public override void PrepareViewBeforeHide()
		{
			log.Add(name + ".PrepareHide");
		}

		public override void HideView()
		{
			log.Add(name + ".Hide");
			base.HideView();
		}

		public override void OnViewConstructed()
		{
			log.Add(name + ".Constructed");
		}

		public override void DisposeView()
		{
			log.Add(name + ".Dispose");
			base.DisposeView();
		}
	}

	/// <summary>
	/// A second type gives PopViewControllerToView(typeof(OtherView)) a target apart from the View
	/// instances.
	/// </summary>
	class OtherView : View
	{
		public OtherView(string name, List<string> log) : base(name, log, typeof(OtherView))
		{
		}
	}

	static string[] Take(List<string> log)
	{
		string[] calls = log.ToArray();
		log.Clear();
		return calls;
	}

	[Fact]
	public void StackShowsHidesAndDisposesViewsInOrder()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory().FullName);
		Host.Reset();
		var holder = new GameObject("ServiceLocator");
		holder.SetActive(false);
		holder.AddComponent<ServiceLocator>().root = new GameObject("UIRoot");
		holder.SetActive(true);

		var log = new List<string>();
		var root = new View("root", log);
		var a = new View("A", log);
		var popUp = new View("P", log);
		var b = new OtherView("B", log);
		var c = new View("C", log);
		NavigationController.OnViewControllerChanged = type => log.Add("changed " + type.Name);
		new NavigationController().Init(new NavigationController(), root);
		try
		{
			Assert.Equal(new[] { "root.Creation", "root.PrepareShow", "root.Show", "root.Constructed" }, Take(log));

			NavigationController.PushViewController(a);
			Assert.Equal(new[] { "A.Creation", "root.PrepareHide", "root.Hide", "A.PrepareShow", "A.Show", "A.Constructed", "changed View" }, Take(log));
			Assert.False(root.viewObject.activeSelf);

			NavigationController.PushViewControllerPopUp(popUp);
			// A pop-up only prepares the view below it for hiding: A gets no Hide and its object
			// stays active.
			Assert.Equal(new[] { "P.Creation", "A.PrepareHide", "P.PrepareShow", "P.Show", "P.Constructed", "changed View" }, Take(log));
			Assert.True(a.viewObject.activeSelf);

			popUp.Close();
			Assert.Equal(new[] { "P.PrepareHide", "P.Hide", "A.PrepareShow", "A.Show", "P.Dispose", "changed View" }, Take(log));
			Assert.Same(a, NavigationController.TopViewController);

			NavigationController.PushViewController(b);
			NavigationController.PushViewController(c);
			Take(log);
			NavigationController.PopViewControllerToView(typeof(OtherView));
			// Popping to a type reports the change twice, and C is disposed only after B is shown.
			Assert.Equal(new[] { "C.PrepareHide", "C.Hide", "B.PrepareShow", "B.Show", "C.Dispose", "changed OtherView", "changed OtherView" }, Take(log));
			Assert.Same(b, NavigationController.TopViewController);

			NavigationController.PopToRootController();
			// Popping to the root disposes the pushed views top first and then shows the root
			// again. It logs no change, and TopViewController becomes null.
			Assert.Equal(new[] { "B.PrepareHide", "B.Hide", "B.Dispose", "A.PrepareHide", "A.Hide", "A.Dispose", "root.PrepareShow", "root.Show" }, Take(log));
			Assert.Null(NavigationController.TopViewController);
			Assert.True(root.viewObject.activeSelf);

			// A pop with nothing pushed leaves the root shown and not disposed.
			NavigationController.PopViewController();
			Assert.DoesNotContain("root.Dispose", Take(log));
			Assert.True(root.viewObject.activeSelf);
		}
		finally
		{
			NavigationController.Dispose();
		}
	}
}
