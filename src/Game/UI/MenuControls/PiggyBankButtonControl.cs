/*
 * A clickable menu button that owns a piggy-bank timer control. The timer is initialized after the
 * base button and disposed before it.
 */
using Assets.Scripts.Shared.Engine.UI.Controls;
using UnityEngine;

namespace Game.UI.MenuControls
{
    public class PiggyBankButtonControl : ClickableControl
    {
        public PiggyTimerControl TimerControl;

        public override void Init()
        {
            base.Init();
            TimerControl.Init();
        }

        public override void Dispose()
        {
            TimerControl.Dispose();
            base.Dispose();
        }
    }
}
