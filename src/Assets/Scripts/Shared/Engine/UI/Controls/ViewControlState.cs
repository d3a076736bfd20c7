/*
 * Implements IState objects whose Handle method applies one change to a Control. The changes are
 * toggling its GameObject or 2D collider, selecting one child, starting a position tween, opening
 * the settings pop-up, or showing a tutorial on the control's widget. Only
 * ActiveGameObjectByIndexExcludeLast holds data, its index, so every other state instance behaves
 * the same on any control.
 */
using Game.UI;
using Tutorials;
using UnityEngine;

namespace Assets.Scripts.Shared.Engine.UI.Controls
{
    public class ViewControlState
    {
        abstract public class BaseControlState : IState
        {
            protected BaseControlState() { }
            /// <summary>
            /// Base Handle does nothing, which is all None inherits.
            /// </summary>
            virtual public void Handle(Control control) { }
        }

        public class None : BaseControlState
        {
            public None() { }
        }

        public class Invisible : BaseControlState
        {
            public Invisible() { }
            override public void Handle(Control control)
            {
                control.gameObject.SetActive(false);
            }
        }

        public class ActiveGameObjectByIndexExcludeLast : BaseControlState
        {
            readonly int index;
            public ActiveGameObjectByIndexExcludeLast(int index)
            {
                this.index = index;
            }
            /// <summary>
            /// Activates the control, then turns on only the child at index among all children
            /// except the last. Example: four children and index 1 give off, on, off, with child 3
            /// left as it was. An index outside 0 to count-2 turns all of them off.
            /// </summary>
            override public void Handle(Control control)
            {
                control.gameObject.SetActive(true);

                int count = control.transform.childCount;
                for (int i = 0; i < count - 1; ++i)
                {
                    control.transform.GetChild(i).gameObject.SetActive(i == index);
                }
            }
        }

        public class Disabled : BaseControlState
        {
            public Disabled() { }
            override public void Handle(Control control)
            {
                // Requires a Collider2D on the control itself. Only that collider is toggled; the
                // GameObject stays active.
                control.GetComponent<Collider2D>().enabled = false;
            }
        }

        public class Enabled : BaseControlState
        {
            public Enabled() { }
            override public void Handle(Control control)
            {
                control.GetComponent<Collider2D>().enabled = true;
            }
        }

        public class Visible : BaseControlState
        {
            public Visible() { }
            override public void Handle(Control control)
            {
                control.gameObject.SetActive(true);
            }
        }
        public class TweenStart : BaseControlState
        {
            public TweenStart() { }
            override public void Handle(Control control)
            {
                // Plays the first TweenPosition found on the control or its children.
                control.GetComponentInChildren<TweenPosition>().PlayForward();
            }
        }
        
        public class ClickSettings : BaseControlState
        {
            public ClickSettings() { }
            override public void Handle(Control control)
            {
                // Ignores the control and pushes a new settings pop-up every time it is handled.
                NavigationController.PushViewControllerPopUp(new SettingsViewController());
            }
        }

        public class ShowTutorial : BaseControlState
        {
            public ShowTutorial() { }
            override public void Handle(Control control)
            {
                ManagerTutorial.Instance.ShowTutorial(control.GetComponent<UIWidget>());
            }
        }
    }
}
