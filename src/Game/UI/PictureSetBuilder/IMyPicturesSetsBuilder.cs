/*
 * Picture set builder with a Build overload that takes no centred set.
 */
using Assets.Scripts.Shared;
using DLC;

namespace Game.UI.PictureSetBuilder
{
	public interface IMyPicturesSetsBuilder : IPictureSetBuilder
	{
		void Build(OrderedMap<string, PictureSet> pictureSets);
	}
}
