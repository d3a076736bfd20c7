// Editor tool that stores the generated piece atlases (segment textures and their materials) as project assets.
// A player build has no asset database to store them in, so here both calls do nothing.
public static class GeneratorAtlasPuzzle
{
	public static void SaveTex(UnityEngine.Texture2D texture)
	{
	}

	public static void SaveMaterial(int atlasIndex)
	{
	}
}
