/*
 * Button that owns an IOTDTimerControl. It initializes the timer after the base control and
 * disposes it before the base control.
 */
using Assets.Scripts.Shared.Engine.UI.Controls;
using Assets.Scripts.Shared.Socialization;

namespace Game.UI.MenuControls
{
    public class IotdButtonControl : ClickableControl
    {
        public IOTDTimerControl _timerControl;
    
        public override void Init()
        {
            base.Init();
            _timerControl.Init();
        }
    
        public override void Dispose()
        {
            _timerControl.Dispose();
            base.Dispose();
        }
    
    }
}
