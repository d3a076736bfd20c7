/*
 * SpecialOfferView holds the offer popup's inspector references and implements IHaveTexture.
 * LocalTextureLoaded only sets the loaded flag, and IsVisible always returns true. Dispose
 * destroys the shown texture when its name is null or empty, then drops the image references.
 */
using System.Collections.Generic;
using DLC;
using DLC.Localization;
using PuzzleGame.Game;
using UnityEngine;
using Assets.Scripts.Shared.Engine.UI;

namespace Game.UI
{
	public class SpecialOfferView : ViewBase, IHaveTexture
	{
		public GameObject btnClose;
		public GameObject btnGet;
		public UILabel   labelBtnGet;

		public UITexture image;
		public GameObject labelLoading;
		private bool _textureLoaded;
		
		public void LocalTextureLoaded(List<UITexture> victims)
		{
			_textureLoaded = true;
		}

		public bool IsTextureLoaded
		{
			get { return _textureLoaded; }
		}

		public bool IsVisible
		{
			get { return true; }
		}

		public void Dispose()
		{
			if(image != null)
			{
				if(image.mainTexture != null && string.IsNullOrEmpty(image.mainTexture.name))
					GameObject.Destroy(image.mainTexture);
				image.mainTexture = null;
				image = null;
			}
		}
	}
}
