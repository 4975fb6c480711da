/*
 * Base class for console cheat commands. It holds the command text and description, matches typed
 * input against the command, and converts argument tokens to bool, string, int or float for
 * subclasses.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public abstract class CheatsCommandBase
{
	public string Command { get; protected set; } //любую команду можно набрать этой строчкой в консоли

	public string Description { get; protected set; } //описание команды

	/// <summary>
	/// Execute any action with input parameters
	/// </summary>
	/// <param name="input">Parameters, width from console</param>
	public abstract void Exec(string input = null);

	public CheatsCommandBase(string command, string description = "")
	{
		Command = command;
		Description = description;
	}

	/// <summary>
	/// Get parameters type list
	/// </summary>
	public virtual List<string> GetParameters()
	{
		return new List<string>();
	}

	public bool IsMatch(string input)
	{
		// Split always returns at least one element, so the branch below always runs.
		var parameters	= input.Split(new[] { ' ' });
		if (parameters.Length > 0)
		{
            // This is a substring test: the lowercased first token need only appear inside
            // Command, so "add" matches "additem". Command itself is not lowercased, and an empty
            // first token matches every command.
            return Command.Contains(parameters[0].ToLowerInvariant());
		}

		return false;
	}

	public override string ToString()
	{
		return Command.ToString() + "(" + string.Join(",", GetParameters().ToArray()) + ")";
	}

	protected static T ParseParam<T>(string param)
	{
		var type = typeof(T);

		if (type.Equals(typeof(bool)))
		{
			// Only the exact token "1" gives true; "true" gives false.
			return (T)Convert.ChangeType(param == "1", typeof(T));
		}

		if (type.Equals(typeof(string)))
		{
            return (T)Convert.ChangeType(param, typeof(T));
		}

		if (type.Equals(typeof(int)))
		{
			int r = 0;
			// Unparsable text becomes 0 instead of throwing; the parse uses the current culture.
			return (T)Convert.ChangeType(Int32.TryParse(param, out r) ? r : 0, typeof(T));
		}

		if (type.Equals(typeof(float)))
		{
			float r = 0;
			// Floats parse with the invariant culture, so "1.5" works on any locale; failure gives
			// 0.
			return (T)Convert.ChangeType(Single.TryParse(param, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out r) ? r : 0, typeof(T));
		}

		// Any other type, such as long or double, gets default(T).
		return default(T);
	}

	protected static T GetParam<T>(string[] parameters, int index)
	{
		// A missing token returns default(T) without parsing, for example null for string and 0
		// for int.
		if (parameters.Length <= index)
			return default(T);

		var param = parameters[index];

		return ParseParam<T>(param);
	}
}
