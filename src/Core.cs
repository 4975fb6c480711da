using System.Diagnostics;
using ActionScript;
using Debug = UnityEngine.Debug;

using SimpleJson;

public class Core : CoreBase
{
    public Core() { }
}
