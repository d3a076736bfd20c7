/*
 * Starts the inherited tweens one after another. Before each one it waits a random time between x
 * and y, unless both are zero, so the waits add up.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Shared.Engine.UI.Tweens
{
	public class PlayTweensWithRandomStartDelay : PlayTweens {
	
		[SerializeField] private Vector2 randomDelaymaxMin = Vector2.zero;
	
		protected override IEnumerator startTweens()
		{
			foreach (UITweener t in tweens)
			{
				if(randomDelaymaxMin != Vector2.zero)
				{
					yield return new WaitForSeconds(Random.Range(randomDelaymaxMin.x, randomDelaymaxMin.y));
				}
				t.PlayForward();
			}
		}
	}
}
