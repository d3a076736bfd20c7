/*
 * Mini-game panel: it refreshes its visibility on enable, removes the force-start click handler on
 * disable, and hides the timer holder when the timer expires.
 */
using UnityEngine;
using Utils.Timer;

namespace UI.Views.EventView
{
	public class MiniGameModeView : MonoBehaviour
	{
		#region Fields

		[SerializeField]
		private UILabel miniGameComeSoonWidget;
		[SerializeField]
		private GameObject btnForceStartMiniGame;
		[SerializeField]
		private TimerControl timer;
		[SerializeField]
		private GameObject timerHolder;
		#endregion

		#region Methods

		private void OnEnable()
		{
			this.updateViewVisibility();
		}

		private void OnDisable()
		{
			UIEventListener.Get(btnForceStartMiniGame).onClick = null;
		}

		private void onBtnForceStartMiniGameClicked(GameObject go)
		{
		}

		private void updateViewVisibility()
		{
		}

		private void TimerExpired()
		{
			timerHolder.SetActive(false);
		}
		#endregion
	}
}
