/*
 * Tests the cheats console with xUnit. The parse tests build a CheatsCommand whose callback
 * records the values it is given, then call Exec or IsMatch on it. The field test adds a
 * CommandField under a Root background and hangs a HelpPopup with a UILabel below the field's
 * instance. It then sets Text and reads the popup back.
 */
using System.Collections.Generic;
using Xunit;

// The cheats console's commands parse what is typed after their name.
public class CheatsTests
{
	[Fact]
	public void ExecParsesTypedArguments()
	{
		var got = new List<object>();
		new CheatsCommand<bool, int>("gold", (b, n) => { got.Add(b); got.Add(n); }).Exec("gold 1 x");
		new CheatsCommand<bool, float>("gold", (b, f) => { got.Add(b); got.Add(f); }).Exec("gold 0");
		new CheatsCommand<int, string>("gold", (n, t) => { got.Add(n); got.Add(t); }).Exec("gold");
		// "1" gives true and the unreadable "x" gives int 0. A missing float gives 0f, and with no
		// words the int is 0 and the string null, so missing or bad words give the type's default.
		Assert.Equal(new object[] { true, 0, false, 0f, 0, null }, got);
	}

	[Fact]
	public void AFloatTypedWithADotIsReadTheSameInACommaCulture()
	{
		var culture = System.Globalization.CultureInfo.CurrentCulture;
		// In de-DE the comma is the decimal separator, so reading "1.5" by the current culture
		// would not give 1.5.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			float got = 0;
			new CheatsCommand<float>("speed", f => got = f).Exec("speed 1.5");
			Assert.Equal(1.5f, got);
		}
		finally
		{
			// Restored in finally so that a failed assertion does not leave de-DE set for later
			// code on this thread.
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void IsMatchLooksForTheFirstTypedWordInTheCommand()
	{
		var command = new CheatsCommand("addgold", () => { });
		Assert.True(command.IsMatch("GOLD 5"));
		Assert.False(command.IsMatch("wood"));
	}
}

// The console's command field, built inside the framework, lists the registered commands that
// contain the typed word.
public class CommandFieldTests
{
	private class Root : CheatsGuiControls.Background
	{
		public void Create()
		{
			CreateInternal(null);
		}
	}

	[Fact]
	public void HelpPopupListsTheMatchingCommands()
	{
		var root = new Root();
		root.Create();
		var field = new CheatsGuiControls.CommandField();
		root.AddChild(field);
		var popup = new UnityEngine.GameObject("HelpPopup");
		popup.transform.parent = field.Instance.transform;
		var label = popup.AddComponent<UILabel>();
		field.RegisterCommands(new List<CheatsCommandBase>
		{
			new CheatsCommand("addgold", () => { }),
			new CheatsCommand<int>("addwood", n => { }),
			new CheatsCommand("kill", () => { })
		});

		field.Text = "ADD 5";
		Assert.True(popup.activeSelf);
		// ADD matches addgold and addwood but not kill. Each line is the name, a space and the
		// argument type names, so addgold, which has none, keeps a trailing space.
		Assert.Equal("addgold " + System.Environment.NewLine + "addwood Int32", label.text);

		field.Text = "zzz";
		Assert.False(popup.activeSelf);
	}
}
