/*
 * Contract of a builder of picture set items: given a pool, it builds them from an ordered map,
 * reports clicks and build results.
 */
using System;
using Assets.Scripts.Shared;
using DLC;

namespace Game.UI.PictureSetBuilder
{
	public interface IPictureSetBuilder
	{
		Action<bool> OnBuildedCallback { get; set; }

		Action<PictureSet> OnPackageClick { get; set; }

		Predicate<PictureSet> PickSetCondition { get; }

		void Init(IObjectPool pool);

		void Build(OrderedMap<string, PictureSet> pictureSets, string centeredPictureSet);

		void Dispose();
	}
}
