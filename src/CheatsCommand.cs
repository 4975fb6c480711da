/*
 * Console command variants that bind a command name to an action taking zero to four typed
 * arguments. Exec splits the raw console line on single spaces and skips token 0, which is the
 * command word. It converts tokens 1 to n through GetParam, which yields the type's default for a
 * missing token. GetParameters reports the argument type names that ToString prints.
 */
using System;
using System.Collections.Generic;

public class CheatsCommand : CheatsCommandBase
{
	private Action Action;

	public CheatsCommand(string command, Action action, string description = "") : base (command, description)
	{
		this.Action = action;
	}

	/// <summary>
	/// The input is ignored; a null action makes Exec do nothing.
	/// </summary>
	public override void Exec(string input = null)
	{
		if (Action != null)
			Action();
	}
}

public class CheatsCommand<T1> : CheatsCommandBase
{
	private Action<T1> Action;

	public CheatsCommand(string command, Action<T1> action, string description = "")	: base (command, description)
	{
		Action = action;
	}

	public override List<string> GetParameters()
	{
		// Type names come from the CLR, for example Int32 for int, so ToString shows
		// "gold(Int32)".
		return new List<string>() { typeof(T1).Name };
	}

	public override void Exec(string input)
	{
		// Splitting on single spaces turns a doubled space into an empty token. For example, "cmd
		// 5" puts "" at index 1, and an int parameter then becomes 0.
		var parameters = input.Split(new[] { ' ' });

		if (Action != null)
			Action(GetParam<T1>(parameters, 1));
	}
}

public class CheatsCommand<T1, T2> : CheatsCommandBase
{
	private Action<T1, T2> Action;

	public CheatsCommand(string command, Action<T1, T2> action, string description = "") : base (command, description)
	{
		Action = action;
	}

	public override List<string> GetParameters()
	{
		return new List<string>() { typeof(T1).Name, typeof(T2).Name };
	}

	public override void Exec(string input)
	{
		var parameters = input.Split(new[] { ' ' });

		if (Action != null)
			Action(GetParam<T1>(parameters, 1), GetParam<T2>(parameters, 2));
	}
}

public class CheatsCommand<T1, T2, T3> : CheatsCommandBase
{
	private Action<T1, T2, T3> Action;

	public CheatsCommand(string command, Action<T1, T2, T3> action, string description = "")	: base (command, description)
	{
		Action = action;
	}

	public override List<string> GetParameters()
	{
		return new List<string>() { typeof(T1).Name, typeof(T2).Name, typeof(T3).Name };
	}

	public override void Exec(string input)
	{
		var parameters = input.Split(new[] { ' ' });

		if (Action != null)
			Action(GetParam<T1>(parameters, 1), GetParam<T2>(parameters, 2),  GetParam<T3>(parameters, 3));
	}
}

public class CheatsCommand<T1, T2, T3, T4> : CheatsCommandBase
{
	private Action<T1, T2, T3, T4> Action;

	public CheatsCommand(string command, Action<T1, T2, T3, T4> action, string description = "")	: base (command, description)
	{
		Action = action;
	}

	public override List<string> GetParameters()
	{
		return new List<string>() { typeof(T1).Name, typeof(T2).Name, typeof(T3).Name, typeof(T4).Name };
	}

	public override void Exec(string input)
	{
		var parameters = input.Split(new[] { ' ' });

		if (Action != null)
			Action(GetParam<T1>(parameters, 1), GetParam<T2>(parameters, 2),  GetParam<T3>(parameters, 3), GetParam<T4>(parameters, 4));
	}
}
