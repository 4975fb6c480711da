/*
 * Picks the display template for a building bonus value by building type and bonus type. The
 * returned string still holds the "{0}" placeholder, which the caller fills.
 */
using System;

namespace Veltelix
{
    public class DetailBonusBuildingsStatistics : global::DetailBonusBuildingsStatistics
    {
        public DetailBonusBuildingsStatistics()
        {
        }

        protected override string GetPercentString(DictionaryInfo.BuildingType buildingType, DictionaryInfo.BuildingBonusType bonusType)
        {
            // Building types not listed below, and Market bonuses other than the two it checks,
            // keep this bare placeholder.
            string s = "{0}";
            switch (buildingType)
            {
                case DictionaryInfo.BuildingType.Academy:
                case DictionaryInfo.BuildingType.Storage:
                case DictionaryInfo.BuildingType.Wall:
                case DictionaryInfo.BuildingType.Forge:
                case DictionaryInfo.BuildingType.Manor:
                case DictionaryInfo.BuildingType.PalaceWarrior:
                case DictionaryInfo.BuildingType.Jewelry:
                    s = "+" + Helper.FormatPercent("{0}");
                    break;
                case DictionaryInfo.BuildingType.Watchtower:
                    if(bonusType == DictionaryInfo.BuildingBonusType.GiveMoreInfoAboutAttack)
                    {
                        s = "+" + Helper.FormatPercent("{0}");
                    }
                    else
                    {
                        // Other watchtower bonuses show no percent: the value is followed by the
                        // League text, formatted with a space and then trimmed.
                        s = "{0}" + string.Format(Language.WatchTower_Dialog.League, " ").Trim();
                    }

                break;
                case DictionaryInfo.BuildingType.Market:
                    if(bonusType == DictionaryInfo.BuildingBonusType.DecreaseOfMarketFee || bonusType == DictionaryInfo.BuildingBonusType.MarchSpeedup)
                    {
                        // The market fee decrease is a percent with no plus sign, while march
                        // speedup gets one; for example, MarchSpeedup yields "+" +
                        // FormatPercent("{0}").
                        s = (bonusType == DictionaryInfo.BuildingBonusType.DecreaseOfMarketFee ? string.Empty : "+") + Helper.FormatPercent("{0}");
                    }

                break;
            }

            return s;
        }
    }
}
