/*
 * At Awake, sets the attached TweenAlpha's duration to 0.15 seconds, overriding the value stored
 * on the component.
 */
using Assets.Scripts.Shared.Engine.UI.Tweens;
using UnityEngine;

namespace Assets.Scripts.Shared.Engine.UI.Tweens
{
	public class ViewTweenAlphaDurationUpdater : MonoBehaviour {

		private void Awake ()
		{
			TweenAlpha t = GetComponent<TweenAlpha>();
			t.duration = 0.15f;
		}
	}
}
