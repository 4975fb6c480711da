/*
 * Watchtower upgrade-bonus dialog that lays out a header and sixteen bonus tiles inside a scroll
 * placed in a background. Subclasses supply the background and three spacing hooks. CreateControls
 * calls the hooks at fixed points between the fixed controls, so their content lands exactly
 * there. Each tile tracks the watchtower level on its own.
 */
using DictionaryInfo;
using EZData;
using Data;
using Braredex.Vikings.Server.API.Dictionary;

public abstract class SentinelBuildingInfoPanel : CaptionPanel
{
    private BackgroundControl _background;
    private Scroll _scroll;

    protected abstract BackgroundControl CreateBackground();
    protected abstract void BackgroundTopSpacing(DynamicControl control);
    protected abstract void ScrollTopSpacing();
    protected abstract void BeforeItemsSpacing();

    protected SentinelBuildingInfoPanel()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        Caption = Language.WatchTower_Dialog.UpgradeBonus_WinName;

        // CreateBackground is called once, and the result is kept so that the closing spacing can
        // be added to the same control.
        _background = CreateBackground();

        AddChild(_background);

        BackgroundTopSpacing(_background);

        // _scroll must be assigned before ScrollTopSpacing and BeforeItemsSpacing, since they may
        // add to it through AddChildToScroll; calling that earlier would dereference a null field.
        _scroll = _background.AddChild<Scroll>();

        ScrollTopSpacing();

        AddChildToScroll(new DynamicControl("SentinelBuildingInfo/SentinelInfoHeader"));

        BeforeItemsSpacing();

        AddItems();

        AddChildToScroll(new VBorderSpacingControl(1));

        _background.AddChild(new VBorderSpacingControl(15));
    }
    /// <summary>
    /// Tile n shows entry n, from 1 to 16, of the bonus and level text lists and covers a
    /// watchtower level range. Tiles 1 to 10 cover two levels each (1–2 up to 19–20); the rest
    /// cover one level each, 21 through 26.
    /// </summary>
    private void AddItems()
    {
        AddChildToScroll(new SentinelBuildingInfoTile(Language.WatchTower_Dialog.UpgradeBonus_BonusList[1], Language.WatchTower_Dialog.UpgradeBonus_LevelList[1], 1, 2));
        AddChildToScroll(new SentinelBuildingInfoTile(Language.WatchTower_Dialog.UpgradeBonus_BonusList[2], Language.WatchTower_Dialog.UpgradeBonus_LevelList[2], 3, 4));
        AddChildToScroll(new SentinelBuildingInfoTile(Language.WatchTower_Dialog.UpgradeBonus_BonusList[3], Language.WatchTower_Dialog.UpgradeBonus_LevelList[3], 5, 6));
        AddChildToScroll(new SentinelBuildingInfoTile(Language.WatchTower_Dialog.UpgradeBonus_BonusList[4], Language.WatchTower_Dialog.UpgradeBonus_LevelList[4], 7, 8));
        AddChildToScroll(new SentinelBuildingInfoTile(Language.WatchTower_Dialog.UpgradeBonus_BonusList[5], Language.WatchTower_Dialog.UpgradeBonus_LevelList[5], 9, 10));
        AddChildToScroll(new SentinelBuildingInfoTile(Language.WatchTower_Dialog.UpgradeBonus_BonusList[6], Language.WatchTower_Dialog.UpgradeBonus_LevelList[6], 11, 12));
        AddChildToScroll(new SentinelBuildingInfoTile(Language.WatchTower_Dialog.UpgradeBonus_BonusList[7], Language.WatchTower_Dialog.UpgradeBonus_LevelList[7], 13, 14));
        AddChildToScroll(new SentinelBuildingInfoTile(Language.WatchTower_Dialog.UpgradeBonus_BonusList[8], Language.WatchTower_Dialog.UpgradeBonus_LevelList[8], 15, 16));
        AddChildToScroll(new SentinelBuildingInfoTile(Language.WatchTower_Dialog.UpgradeBonus_BonusList[9], Language.WatchTower_Dialog.UpgradeBonus_LevelList[9], 17, 18));
        AddChildToScroll(new SentinelBuildingInfoTile(Language.WatchTower_Dialog.UpgradeBonus_BonusList[10], Language.WatchTower_Dialog.UpgradeBonus_LevelList[10], 19, 20));
        AddChildToScroll(new SentinelBuildingInfoTile(Language.WatchTower_Dialog.UpgradeBonus_BonusList[11], Language.WatchTower_Dialog.UpgradeBonus_LevelList[11], 21, 21));
        AddChildToScroll(new SentinelBuildingInfoTile(Language.WatchTower_Dialog.UpgradeBonus_BonusList[12], Language.WatchTower_Dialog.UpgradeBonus_LevelList[12], 22, 22));
        AddChildToScroll(new SentinelBuildingInfoTile(Language.WatchTower_Dialog.UpgradeBonus_BonusList[13], Language.WatchTower_Dialog.UpgradeBonus_LevelList[13], 23, 23));
        AddChildToScroll(new SentinelBuildingInfoTile(Language.WatchTower_Dialog.UpgradeBonus_BonusList[14], Language.WatchTower_Dialog.UpgradeBonus_LevelList[14], 24, 24));
        AddChildToScroll(new SentinelBuildingInfoTile(Language.WatchTower_Dialog.UpgradeBonus_BonusList[15], Language.WatchTower_Dialog.UpgradeBonus_LevelList[15], 25, 25));
        AddChildToScroll(new SentinelBuildingInfoTile(Language.WatchTower_Dialog.UpgradeBonus_BonusList[16], Language.WatchTower_Dialog.UpgradeBonus_LevelList[16], 26, 26));
    }

    /// <summary>
    /// Lets subclasses add to the scroll from their spacing hooks; beforePosition is passed to
    /// Scroll.AddChild unchanged.
    /// </summary>
    protected void AddChildToScroll(DynamicControl control, int beforePosition = -1)
    {
        _scroll.AddChild(control, beforePosition);
    }
}
