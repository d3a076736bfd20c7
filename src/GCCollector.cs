using System;

public static class GCCollector
{
	// Called when a scene's atlases ("Menu", "Game") are no longer used: their memory is collected.
	public static void DisposeAtlas(string atlasName)
	{
		GC.Collect();
	}
}
