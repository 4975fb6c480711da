namespace Veltelix
{
    /// <summary>
    /// The unit panel's description: the unit's picture, its full description and how many the
    /// player has.
    /// </summary>
    public class UnitDescriptionBlock : global::UnitDescriptionBlock
    {
        protected override void SetDescriptionImage(DictionaryInfo.Unit unit)
        {
            SetImage(BuildingImageProperty, DataHelper.GetUnitIcon(unit));
        }
    }
}
