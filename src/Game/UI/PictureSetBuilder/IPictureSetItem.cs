/*
 * A built picture set item: alias, transform, object, cover refresh, disposal.
 */
using UnityEngine;

namespace Game.UI.PictureSetBuilder
{
	public interface IPictureSetItem
	{
		string Alias { get; }

		Transform Transform { get; }

		GameObject GameObject { get; }

		void UpdateCover();

		void Dispose();
	}
}
