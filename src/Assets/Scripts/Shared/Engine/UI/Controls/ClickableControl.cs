/*
 * Runs a different click action depending on the control's current state. AddTransaction appends a
 * condition–state pair to the inherited list, and AddClickAction binds an action to the state of
 * the most recently appended pair, so each AddClickAction must follow an AddTransaction. Once
 * SubscribeListener is called, a click looks up the action for the current state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Assets.Scripts.Shared.Engine.UI.Conditions.ViewConditions;

namespace Assets.Scripts.Shared.Engine.UI.Controls
{
    public class ClickableControl : Control
    {
        Dictionary<IState, Action> _clickActions = new Dictionary<IState, Action>();

        public ClickableControl() : base()
        {

        }

        public ClickableControl AddTransaction(BaseViewConditions condition, IState state)
        {
            states.Add(new ControlTransaction(condition, state));
            return this;
        }

        public ClickableControl AddClickAction(Action action)
        {
            // Last() throws when no transaction was added yet, and Dictionary.Add throws if this
            // state already has an action.
            _clickActions.Add(states.Last().State, action);
            return this;
        }

        public virtual void SubscribeListener()
        {
            // Assignment replaces any other onClick handler on this object instead of adding to
            // it.
            UIEventListener.Get(gameObject).onClick = clickCallback;
        }

        public virtual void UnsubscribeListener()
        {
            UIEventListener.Get(gameObject).onClick = null;
        }

        public override void Dispose()
        {
            base.Dispose();
            _clickActions.Clear();
        }

        protected virtual void clickCallback(GameObject sender)
        {
            Action action;
            // A state with no bound action, such as the initial None state, leaves action null.
            _clickActions.TryGetValue(state, out action);
            action.CallActionIfNotNull();
        }
    }
}
