/*
 * Preview popup for the user's own album: after the base constructor centers the named set, the
 * builder is replaced by the album builder and only then initialised with the given pool.
 */
using Assets.Scripts.Shared.Engine.UI;
using DLC;
using Game.UI.PictureSetBuilder;
using UnityEngine;

namespace Game.UI.PictureSetBuilder
{
	public class PopUpMyAlbumPackagePreviewViewController: PopUpPackagePreviewViewController
	{
		public PopUpMyAlbumPackagePreviewViewController(IObjectPool pool, string centeredPictureSet) : base (centeredPictureSet)
		{
            popUpPackagePreview.builder = new PictureSetBuilderFactory(popUpPackagePreview.gameObject).GetMyAlbumBuilder();
			popUpPackagePreview.builder.Init(pool);
		}
	}
}
