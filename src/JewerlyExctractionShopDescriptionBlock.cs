/*
 * Description block for removing a jewel from a piece of armour. Its click plays a sound, asks the
 * server to remove the jewel from the armour slot described in Data, and then goes back.
 */
using DictionaryInfo;
using Braredex.Vikings.Server.API.Dictionary;

internal class JewerlyExctractionShopDescriptionBlock : DynamicControl
{
    #region Constructors

    public JewerlyExctractionShopDescriptionBlock(string prefabName = "BuildingsPanel/Jewelry/JewerlyShopDescription")
        : base(prefabName)
    {
    }

    #endregion Constructors

    #region  Instance Methods

    protected override void CreateControls()
    {
        base.CreateControls();
        var jewel = Data.Get<Jewel>("jewel");
        var jewelClass = Data.Get<MaterialClassType>("class");
    }

    public void Click()
    {
        SoundManager.Instance.PlaySoundByName("gem_destroy");
        var jewel = Data.Get<Jewel>("jewel");
        var jewelClass = Data.Get<MaterialClassType>("class");
        var info = GetData<Data.ArmorData>("armorData");
        bool isHeroArmor = GetData<bool>("heroArmor");
        int jewelSlot = GetData<int>("jewelSlot");
        // The armour key and slot id come from the "armorData" entry, with the hero flag and jewel
        // slot index passed alongside them; the last two arguments are fixed at 0 and false.
        CoreBase.Server.Craft.RemoveJewel(CoreBase.Game.User.CurrentCityId, isHeroArmor, info.Key, info.SlotId, jewelSlot, 0, false);
        PanelManager.Back();
    }

    #endregion Instance Methods
}
