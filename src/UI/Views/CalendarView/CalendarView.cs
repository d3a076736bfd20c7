/*
 * Holds the calendar screen's inspector references. It repositions the table at the end of the
 * frame, after the items added during that frame are in place.
 */
using System.Collections;
using Assets.Scripts.Shared.Engine.UI;
using UnityEngine;

namespace UI.Views.CalendarView
{
    public class CalendarView : ViewBase
    {       
        public GameObject CloseButton;
        public UITable PictureSetsHolderTable;
        public TweenAlpha ViewTweenAlpha;

        public void Reposition()
        {
            StartCoroutine(reposition());
        }

        private IEnumerator reposition()
        {
            yield return new WaitForEndOfFrame();
            PictureSetsHolderTable.Reposition();
        } 
    }
}
