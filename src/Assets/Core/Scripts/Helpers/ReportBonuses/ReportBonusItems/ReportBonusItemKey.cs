using System;

namespace Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusItems
{
    /// <summary>Names the source of a part of a report bonus (a bonus, boost, hero skill, armor...).</summary>
    public struct ReportBonusItemKey : IComparable<ReportBonusItemKey>
    {
        public readonly ReportBonusItemType Type;
        public readonly int Id;
        public readonly string Name;

        public ReportBonusItemKey(ReportBonusItemType type, int id, string name)
        {
            Type = type;
            Id = id;
            Name = name;
        }

        public int CompareTo(ReportBonusItemKey other)
        {
            return Type != other.Type ? Type.CompareTo(other.Type) : Id.CompareTo(other.Id);
        }
    }
}
