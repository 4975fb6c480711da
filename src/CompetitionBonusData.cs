/*
 * Models one competition bonus: its type, value, icon and localized caption and description. The
 * category is resolved once, from the game dictionary. Caption and description texts are chosen by
 * matching the current language.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using SimpleJson;
using UserPoints = System.Collections.Generic.SortedList<int, int>;

public class CompetitionBonusData : Data.BaseData
{
    /// <summary>
    /// If the dictionary lacks this bonus type, a warning is logged and Category keeps its default
    /// value. Construction does not fail.
    /// </summary>
    public CompetitionBonusData(JSONNode data) : base(data)
    {
        if (!CoreBase.Game.Dictionary.Bonuses.ContainsKey(Id))
        {
            CoreBase.LogWarning("Can't find bonus in dictionary with id: " + Id);
            return;
        }

        Category = CoreBase.Game.Dictionary.Bonuses[Id];
    }

    public BonusType Id
    {
        get { return (BonusType)GetCachedInt("bid"); }
    }

    public int Value
    {
        get { return GetCachedInt("v"); }
    }

    public string IconUrl
    {
        get { return GetCachedString("irl"); }
    }

    public Data.ArrayData<CaptionData> Caption
    {
        get { return GetCached<Data.ArrayData<CaptionData>>("cap"); }
    }

    public Data.ArrayData<CaptionData> Description
    {
        get { return GetCached<Data.ArrayData<CaptionData>>("des"); }
    }

    public BonusCategory Category { get; private set; }

    /// <summary>
    /// Returns the first caption whose language equals the current language, or an empty string if
    /// there are no captions or none match.
    /// </summary>
    public string GetCaption()
    {
        if (Caption == null)
            return string.Empty;

        foreach (CaptionData item in Caption.List)
        {
            if (item.Language == LanguageInitializer.currentLang)
                return item.Caption;
        }

        return string.Empty;
    }

    public string GetDescription()
    {
        if (Description == null)
            return string.Empty;

        foreach (CaptionData item in Description.List)
        {
            if (item.Language == LanguageInitializer.currentLang)
                return item.Caption;
        }

        return string.Empty;
    }
}
