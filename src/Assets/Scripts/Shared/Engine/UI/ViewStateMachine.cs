/*
 * Holds the added controls, initializing each on entry; Apply then asks every control to update
 * its state, in insertion order.
 */
using System.Collections.Generic;
using Assets.Scripts.Shared.Engine.UI.Controls;

namespace Assets.Scripts.Shared.Engine.UI
{
	public class ViewStateMachine
	{
		private readonly List<Control> _controls = new List<Control>();

		public void AddControls(Control[] controls)
		{
			foreach (var control in controls)
			{
				// Init runs before adding, so a control whose Init throws is never applied.
				control.Init();
				_controls.Add(control);
			}
		}

		public void Apply()
		{
			foreach (var control in _controls)
			{
				control.UpdateState();
			}
		}
	}
}
