using System;

namespace Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusItems
{
    /// <summary>Names the source of a part of a report bonus (a bonus, boost, hero skill, armor...).</summary>
    public struct ReportBonusItemKey : IComparable<ReportBonusItemKey>
    {
        public readonly ReportBonusItemType Type;
        public readonly int Id;

        public ReportBonusItemKey(ReportBonusItemType type, int id)
        {
            Type = type;
            Id = id;
        }

        /// <summary>The source's name, read from the texts when shown (they load after the tables).</summary>
        public string Name
        {
            get { return ReportBonusHelper.GetItemName(Type, Id); }
        }

        public int CompareTo(ReportBonusItemKey other)
        {
            return Type != other.Type ? Type.CompareTo(other.Type) : Id.CompareTo(other.Id);
        }
    }
}
