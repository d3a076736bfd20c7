using System;
using System.Collections.Generic;
using Assets.Scripts.Shared.Engine.UI;
using UnityEngine;

// Starts a mini game by name: its view is shown over the UI and receives the callback for the final score.
public class ManagerMiniGame : Singleton<ManagerMiniGame>
{
	private static readonly Dictionary<string, PrefabsManager.PREFABS_FEATURES> games = new Dictionary<string, PrefabsManager.PREFABS_FEATURES>
	{
		{ "PlantGrowing", PrefabsManager.PREFABS_FEATURES.PLANT_GROWING_GAME }
	};

	public void StarMiniGame(string gameName, Action<int> onFinish)
	{
		GameObject view = NGUITools.AddChild(ViewControllerBase.m_uiRoot.gameObject, PrefabsManager.LoadPrefab(games[gameName]));
		view.SendMessage("Init", onFinish, SendMessageOptions.DontRequireReceiver);
	}
}
