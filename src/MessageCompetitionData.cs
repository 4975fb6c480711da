/*
 * Holds a competition result message: presents, localized captions, place, points and an image
 * address. GetCaption picks the caption that matches LanguageInitializer.currentLang.
 */
using Data;
using SimpleJson;


public class MessageCompetitionData : BaseData
{
    public MessageCompetitionData(JSONNode data)
        : base(data)
    { }

    public ArrayData<PresentData> Presents
    {
        get { return GetCached<ArrayData<PresentData>>("prs"); }
    }

    public ArrayData<CaptionData> Caption
    {
        get { return GetCached<ArrayData<CaptionData>>("cap"); }
    }

    public int Place
    {
        get { return GetCachedInt("pl"); }
    }

    public float Points
    {
        get { return GetCachedFloat("pnt"); }
    }

    public string ImageURL
    {
        get { return GetCachedString("url"); }
    }

    public string GetCaption()
    {
        // Returns an empty string when there is no caption array or no entry in the current
        // language. With duplicate languages, the first match in list order wins.
        if (Caption == null)
        {
            return string.Empty;
        }
        foreach (CaptionData data in Caption.List)
        {
            if (data.Language == LanguageInitializer.currentLang)
            {
                return data.Caption;
            }
        }
        return string.Empty;
    }
}
