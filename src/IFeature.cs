/// <summary>
/// A part of the game with one set-up step, run by calling Init.
/// </summary>
public interface IFeature
{
	void Init();
}
