using UnityEngine;
using Xunit;

public class NewCharacterTests
{
	[Fact]
	public void NameGeneratorNamesAfterItsStartHasRun()
	{
		Scene.Begin(TestData.Folder());
		NameGenerator names = Scene.Add<NameGenerator>("NameGenerator");
		PlayerLoop.Frame();
		string first = names.GenerateNewCharacter();
		Assert.Contains(" ", first);
		Assert.Empty(PlayerLoop.exceptions);
	}
}
