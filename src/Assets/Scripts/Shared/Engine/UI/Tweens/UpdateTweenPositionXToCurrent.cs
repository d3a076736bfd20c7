/*
 * Copies the object's current local position into its TweenPosition once. This happens either one
 * frame after Start or on the first Puzzle.OnGameStart, so the tween begins or ends where the
 * object actually sits.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Shared.Engine.UI.Tweens
{
	public class UpdateTweenPositionXToCurrent : MonoBehaviour
    {
	    public bool updateYPos;
        public bool updateAtStart;
        public bool UpdateFrom;
        public bool UpdateTo;

        IEnumerator Start()
        {
            if (updateAtStart)
            {
                // Waiting one frame means positions changed during the first frame are the ones
                // read.
                yield return null;

                updateTween();
            }
            else
            {
                Puzzle.OnGameStart += updateTween;
            }
        }

	    void OnDestroy()
	    {
			Puzzle.OnGameStart -= updateTween;
	    }

		void updateTween()
		{
		    // Unsubscribing here makes the update run once; OnDestroy covers the case where the
		    // event never fires.
		    Puzzle.OnGameStart -= updateTween;
		    Transform t = transform;
			TweenPosition pos = GetComponent<TweenPosition>();

            if (updateYPos)
            {
                pos.from.y = t.localPosition.y;
                // For example, y of -100 and height 80 give from.y -100 and to.y -20.
                pos.to.y = pos.from.y + GetComponent<UIWidget>().height;
                
            }
            if(UpdateFrom)
            {
                pos.from = new Vector3(t.localPosition.x, pos.from.y, pos.from.z);
            }

            if (UpdateTo)
            {
                pos.to = new Vector3(t.localPosition.x, pos.to.y, pos.to.z);
		    }
		}
	}
}
