/*
 * A timed city skin record whose Skin is resolved from the dictionary, using the "sid"
 * field.
 */
using SimpleJson;
using System;

namespace Data
{
    public class CityBoostSkinData : Data.TimerData
    {
        public CityBoostSkinData(JSONNode data, DateTime recieveTime) : base(data, recieveTime)
        {
            DictionaryInfo.CityBoostSkin skin;
            // If the dictionary has no skin for this id, Skin stays null.
            if (CoreBase.Game.Dictionary.CitySkins.TryGetValue(data["sid"].AsInt, out skin))
            {
                Skin = skin;
            }
        }    
        public DictionaryInfo.CityBoostSkin Skin { get; set; }

        /// <summary>
        /// The new JSON is wrapped in a plain TimerData and passed to Update.
        /// </summary>
        public void UpdateCurrentSkin(JSONNode data, DateTime recieveTime)
        {
            Update(new TimerData(data, recieveTime));
            DictionaryInfo.CityBoostSkin skin;
            if (CoreBase.Game.Dictionary.CitySkins.TryGetValue(data["sid"].AsInt, out skin))
            {
                Skin = skin;
            }
        }
    }
}
