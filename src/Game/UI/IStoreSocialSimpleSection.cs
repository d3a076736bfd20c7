using System.Collections;

namespace Game.UI
{
	// A section of the social pictures page.
	public interface IStoreSocialSimpleSection
	{
		void Init();

		IEnumerator Reposition();

		void Dispose();
	}
}
