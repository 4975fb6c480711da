using System.Collections.Generic;
using Xunit;

// J29: the cheats console's commands parse what is typed after their name.
public class CheatsTests
{
	[Fact]
	public void ExecParsesTypedArguments()
	{
		var got = new List<object>();
		new CheatsCommand<bool, int>("gold", (b, n) => { got.Add(b); got.Add(n); }).Exec("gold 1 x");
		new CheatsCommand<bool, float>("gold", (b, f) => { got.Add(b); got.Add(f); }).Exec("gold 0");
		Assert.Equal(new object[] { true, 0, false, 0f }, got);
	}

	[Fact]
	public void IsMatchLooksForTheFirstTypedWordInTheCommand()
	{
		var command = new CheatsCommand("addgold", () => { });
		Assert.True(command.IsMatch("GOLD 5"));
		Assert.False(command.IsMatch("wood"));
	}
}
