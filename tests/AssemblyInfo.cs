// The engine stand-in is static: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class TestData
{
	// The tests keep their PlayerPrefs and saves out of the host's default data folder.
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void Init()
	{
		System.Environment.SetEnvironmentVariable("UNITY_DATA_PATH", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-data"));
	}
}
