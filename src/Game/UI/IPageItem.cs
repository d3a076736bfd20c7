/*
 * What a page item exposes: its picture, GameObject and texture widget.
 */
using DLC;
using UnityEngine;

namespace Game.UI
{
	public interface IPageItem
	{
		Picture Picture { get; }

		GameObject GameObject { get; }

		UITexture Texture { get; }
	}
}
