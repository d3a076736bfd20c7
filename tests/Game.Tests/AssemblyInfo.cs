// The engine stand-in keeps its state in statics: tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class TestSettings
{
	// No test reaches the server address written in the code, nor a server it did not start: the game's server is
	// this machine, at a free port.
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void PointServerHere()
	{
		System.Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + ProgramStart.FreePort());
	}
}
