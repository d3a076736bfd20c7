/*
 * Serialized widgets of the in-game menu used by GameMenuViewController: the sliding position
 * tween, an overlay, the action buttons, the corner-filter icons and the table that lays the
 * buttons out.
 */
using Assets.Scripts.Shared.Engine.UI;
using UnityEngine;

namespace Game.UI
{
	public class GameMenuView : ViewBase
	{
		public TweenPosition  tweenPosition;
		public GameObject     btnOverlay;
		public UIToggle       btnPictures;
		public GameObject     btnPutOutPieces;
		public GameObject     btnToTrayPieces;
		public GameObject     btnExitToMenu;
		public GameObject     btnOpenSettings;
		public UIButtonColor  btnCornerPieces;
		public GameObject     iconCornerFilterEnabled;
		public GameObject     iconCornerFilterDisabled;
		public UITable        gameButtonsTable;
		public UIWidget       menuHolder;
	}
}
