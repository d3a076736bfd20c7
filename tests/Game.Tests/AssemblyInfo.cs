// The engine stand-in keeps its state in statics: tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class TestSettings
{
	// No test reaches the server address written in the code: the game's server is this machine.
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void PointServerHere()
	{
		if (string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("GAME_SERVER")))
			System.Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:5055");
	}
}
