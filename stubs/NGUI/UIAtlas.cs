// Stand-in for NGUI's UIAtlas: a material and the list of sprite rectangles on its texture.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[SerializeField] Material material;
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

	public Material spriteMaterial
	{
		get { return material; }
		set { material = value; }
	}

	public Texture texture
	{
		get { return material != null ? material.mainTexture : null; }
	}

	public List<UISpriteData> spriteList
	{
		get { return mSprites; }
	}

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name))
			return null;
		for (int i = 0; i < mSprites.Count; ++i)
			if (mSprites[i].name == name)
				return mSprites[i];
		return null;
	}

	// Sprites are looked up by name each time, so there is no index to rebuild.
	public void MarkSpriteListAsChanged()
	{
	}
}
