/*
 * Plays its tweens forward each time the object is enabled.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Shared.Engine.UI.Tweens
{
	public class PlayTweens : MonoBehaviour
	{
		[SerializeField] protected UITweener[] tweens = new UITweener[0];

		private void OnEnable()
		{
			StartCoroutine(startTweens());
		}

		protected virtual IEnumerator startTweens()
		{
			foreach (UITweener t in tweens)
			{
				t.PlayForward();
			}
			yield break;
		}
	}
}
