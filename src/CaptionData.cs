/*
 * Wraps one caption entry: its language code comes from key "l" and its text from "t".
 */
using SimpleJson;


public class CaptionData : Data.BaseData
{
    public CaptionData(JSONNode data)
        : base(data)
    { }

    public string Language
    {
        get { return GetCachedString("l"); }
    }

    public string Caption
    {
        get { return GetCachedString("t"); }
    }
}
