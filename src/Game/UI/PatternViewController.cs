/*
 * Controller for a pop-up screen. It instantiates the OK pop-up prefab under the UI root and keeps
 * the PatternView on it. The back action pops the screen, and the show, hide and pop overrides
 * only defer to the base.
 */
using UnityEngine;
using Assets.Scripts.Shared.Engine.UI;

namespace Game.UI
{
    public class PatternViewController : ViewControllerBase
    {
        private PatternView patternView;

        public PatternViewController() : base(typeof(PatternViewController))
        {
            // m_uiRoot comes from the base constructor, which runs before this body.
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.POP_UP_OK_VIEW));
            patternView = viewObject.GetComponent<PatternView>();
        }

        public override void HandleBackAction()
        {
            // Back closes this screen through the base pop.
            PopView();
        }

        public override void PrepareViewBeforeShow()
        {
            base.PrepareViewBeforeShow();
        }

        public override void PrepareViewBeforeHide()
        {
            base.PrepareViewBeforeHide();
        }

        protected override void PopView()
        {
            base.PopView();
        }
    }
}
