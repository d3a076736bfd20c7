/*
 * Declares Handle, which receives the Control that a state acts on.
 */
namespace Assets.Scripts.Shared.Engine.UI.Controls
{
	public interface IState
	{
		void Handle(Control control);
	}
}
