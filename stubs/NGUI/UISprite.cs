// Stand-in for NGUI's UISprite: a widget showing one named sprite of an atlas.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		// Only stores the atlas; NGUI's setter also marks the widget as changed.
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}

	public UISpriteData GetAtlasSprite()
	{
		return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
	}

	public override Material material
	{
		get { return mAtlas != null ? mAtlas.spriteMaterial : null; }
	}

	public override Vector4 border
	{
		get
		{
			UISpriteData sp = GetAtlasSprite();
			return sp != null ? new Vector4(sp.borderLeft, sp.borderBottom, sp.borderRight, sp.borderTop) : Vector4.zero;
		}
	}

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UISpriteData sp = GetAtlasSprite();
		if (sp != null && (type == Type.Simple || type == Type.Filled))
			SetDimensions(Mathf.Max(2, sp.width), Mathf.Max(2, sp.height));
	}
}
