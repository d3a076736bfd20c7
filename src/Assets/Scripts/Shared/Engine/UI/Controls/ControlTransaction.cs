/*
 * Pairs a view condition with a state; only the constructor sets them, and both are read-only
 * afterward.
 */
using static Assets.Scripts.Shared.Engine.UI.Conditions.ViewConditions;

namespace Assets.Scripts.Shared.Engine.UI.Controls
{
	public class ControlTransaction
	{
		public BaseViewConditions Condition { get; private set; }
		public IState State { get; private set; }

		public ControlTransaction(BaseViewConditions condition, IState state)
		{
			Condition = condition;
			State = state;
		}
	}
}
