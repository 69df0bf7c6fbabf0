/*
 * Gives each test a new empty folder under the system temp path, and the assembly attribute makes
 * tests run one at a time.
 */
using System.IO;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class TestData
{
	public static string Folder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "heist-tests", Path.GetRandomFileName());
		Directory.CreateDirectory(dir);
		return dir;
	}
}
