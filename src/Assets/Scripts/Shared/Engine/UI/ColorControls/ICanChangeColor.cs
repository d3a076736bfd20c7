/*
 * Declares a single parameterless SetColor method for implementers to define.
 */
namespace Assets.Scripts.Shared.Engine.UI.ColorControls
{
	public interface ICanChangeColor
	{
		void SetColor();
	}
}
