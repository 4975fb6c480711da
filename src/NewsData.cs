/*
 * A news item that reads its id, image, date and localized texts from its node, and sorts newest
 * first.
 */
using Data;

public class NewsData : BaseData, System.IComparable
{
    public NewsData(SimpleJson.JSONNode data) : base(data)
    {
        // Readed is copied out of the payload once, so unlike the other properties it can be
        // changed locally.
        Readed = GetCachedBool("r");
    }


    public int Id
    {
        get { return GetCachedInt("nid"); }
    }

    public string ImageUrl
    {
        get { return GetCachedString("img"); }
    }

    public bool Readed { get; set; }

    public uint Date
    {
        get { return GetCachedUInt("d"); }
    }

    /// <summary>
    /// Caption, ShortDescription and FullDescription each scan their array for the first entry
    /// whose "l" equals the current language. They return its "t", or an empty string when none
    /// matches.
    /// </summary>
    public string Caption
    {
        get
        {
            foreach (SimpleJson.JSONNode node in _data["cap"].AsArray)
            {
                var language = node["l"].Value;
                if (!language.Equals(LanguageInitializer.currentLang))
                    continue;
                return node["t"].Value;
            }
            return string.Empty;
        }
    }

    public string ShortDescription
    {
        get
        {
            foreach (SimpleJson.JSONNode node in _data["sds"].AsArray)
            {
                var language = node["l"].Value;
                if (!language.Equals(LanguageInitializer.currentLang))
                    continue;
                return node["t"].Value;
            }
            return string.Empty;
        }
    }

    public string FullDescription
    {
        get
        {
            foreach (SimpleJson.JSONNode node in _data["des"].AsArray)
            {
                var language = node["l"].Value;
                if (language.Equals(LanguageInitializer.currentLang))
                    return node["t"].Value;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Compares the other item's date with this one, reversing the usual order, so sorting puts
    /// larger dates first. A non-NewsData argument throws on the cast.
    /// </summary>
    public int CompareTo(object obj)
    {
        return ((NewsData) obj).Date.CompareTo(Date);
    }
}
