using UnityEngine;

namespace Game.UI.GameControls.HideableControls
{
	// Plays the tweens on the controls' toggle button while the controls are hidden.
	public class AnimControls : MonoBehaviour
	{
		public void PlayAnimation()
		{
			foreach (UITweener tween in GetComponents<UITweener>())
			{
				tween.ResetToBeginning();
				tween.PlayForward();
			}
		}

		public void StopAnimation()
		{
			foreach (UITweener tween in GetComponents<UITweener>())
			{
				tween.ResetToBeginning();
				tween.enabled = false;
			}
		}
	}
}
