/*
 * Loads the PreferableSizeFunctions resource and passes its expression strings to
 * ThreadHelper.WaitJob, which compiles each with NCalc and then sets the volatile IsReady flag. A
 * missing asset only logs a warning and leaves IsReady untouched.
 */
using UnityEngine;

public class PreferableSizeFunctions : ScriptableObject
{
	public string[] Functions;

	public static volatile bool IsReady;

	public static void CompileFunctions()
	{
		PreferableSizeFunctions preferableSizeFunctions = LoadAsset();
		if (!preferableSizeFunctions)
		{
			CoreBase.LogWarning("Not PreferableSizeFunctions. Do functions evaluation in RUNTIME");
			return;
		}
		string[] functions = preferableSizeFunctions.Functions;
		ThreadHelper.WaitJob(delegate
		{
			Compile(functions);
		}, delegate
		{
			CoreBase.LogWarning("Functions compiling done");
		});
	}

	private static PreferableSizeFunctions LoadAsset()
	{
		return Resources.Load<PreferableSizeFunctions>("PreferableSizeFunctions");
	}

	private static void Compile(string[] functions)
	{
		for (int i = 0; i < functions.Length; i++)
		{
			string expression = functions[i];
			NCalc.Expression.Compile(expression, false);
		}
		IsReady = true;
	}
}
