/*
 * Something that shows a texture: reports whether it is loaded and visible, and is handed a
 * UITexture list once a local texture has loaded.
 */
using System.Collections.Generic;

public interface IHaveTexture
{
	bool IsTextureLoaded { get; }
	bool IsVisible { get; }
	void LocalTextureLoaded(List<UITexture> victims);
}
