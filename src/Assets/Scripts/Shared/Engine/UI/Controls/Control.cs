/*
 * Base UI control that holds an ordered list of condition–state pairs. UpdateState walks the whole
 * list and switches to the state of every satisfied condition, so when several are satisfied the
 * last one in list order ends up current. Each switch to a different state calls Handle on the new
 * state with this control.
 */
using System.Collections.Generic;
using UnityEngine;
using static Assets.Scripts.Shared.Engine.UI.Conditions.ViewConditions;

namespace Assets.Scripts.Shared.Engine.UI.Controls
{
    public class Control : MonoBehaviour
    {
        protected List<ControlTransaction> states = new List<ControlTransaction>();
        protected IState state = new ViewControlState.None();

        public Control() : base()
        {
        }

        public virtual void Init()
        {
        }

        public Control AddTransaction(BaseViewConditions condition, IState state)
        {
            states.Add(new ControlTransaction(condition, state));
            return this;
        }

        public virtual void UpdateState()
        {
            // There is no break, so each satisfied pair can trigger its own Handle call during one
            // pass.
            foreach (var target in states)
            {
                if (target.Condition.IsSatisfied)
                {
                    changeState(target.State);
                }
            }
        }

        private void changeState(IState value)
        {
            // This is a reference comparison on the interface, so re-selecting the same state
            // object does not run Handle again.
            if (state == value)
            {
                return;
            }
            state = value;
            state.Handle(this);
        }

        public virtual void Dispose()
        {
            states.Clear();
        }
    }
}
