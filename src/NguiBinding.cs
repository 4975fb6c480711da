/*
 * A binding tied to a single model path, which it reports as its only referenced path.
 */
using System.Collections.Generic;


[System.Serializable]
public class NguiBinding : NguiBaseBinding
{
    public string Path;

    public override IList<string> ReferencedPaths
    {
        get
        {
            return new List<string> { Path };
        }
    }
}
