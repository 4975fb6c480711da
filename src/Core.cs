/*
 * Core adds nothing to CoreBase except a public parameterless constructor.
 */
using System.Diagnostics;
using Debug = UnityEngine.Debug;

using SimpleJson;

public class Core : CoreBase
{
    public Core() { }
}
