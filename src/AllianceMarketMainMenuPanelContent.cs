/*
 * Clan store main menu: an info banner above a scroll of three menu blocks for the type codes 17,
 * 18 and 19. Selecting a block opens the store, catalogue or history panel, and a Remove update
 * from the alliance manager closes every panel. The constructor flag picks the background layout
 * or none.
 */
using System.Collections.Generic;
public class AllianceMarketMainMenuPanelContent : DynamicControl {
    public AllianceMarketMainMenuPanelContent(bool useBackground) : base(useBackground ? "EmptyControlWithBackground" : null) { }
    protected Scroll _scroll;

    public override void Clean() {
        CoreBase.Game.AllianceManager.AllianceChanged -= AllianceChangedHandler;
        base.Clean();
    }

    protected override void CreateControls() {
        base.CreateControls();
        IsFlexibleWidth = IsFlexibleHeight = true;
        AddTopSpacing();

        AddChild(new AllianceMarketMainMenuInfoBlock());
        _scroll = AddChild<Scroll>();

        List<int> list = new List<int>()
        {
            17,
            18,
            19,
           
        };

        // Spacing goes into the scroll before each block, so the first block is also preceded by a
        // gap.
        for (var i = 0; i < list.Count; i++) {
            var block = new AllianceMarketMenuBlockControl(list[i]);
            AddScrollspacing();
            block.Selected += BlockSelectedHandler;
            _scroll.AddChild(block);
        }

        CoreBase.Game.AllianceManager.AllianceChanged += AllianceChangedHandler;

        Update();
    }
    protected virtual void AddTopSpacing() { AddChild(new VBorderSpacingControl(16)); }
    protected virtual void AddScrollspacing() { _scroll.AddChild(new VBorderSpacingControl(5)); }

    void AllianceChangedHandler(UpdateTypes v) {
        if (v == UpdateTypes.Remove)
            PanelManager.CloseAll();
    }

    void BlockSelectedHandler(int type) {
        // Codes outside 17 to 19 do nothing; each case opens a fresh panel of the IoC-resolved
        // type with empty PanelData.
        switch (type) {
            case 17:
                PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<AllianceMarketPanel>(), new PanelData());
                break;
            case 18:
                PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<AllianceCatalogPanel>(), new PanelData());
                break;
            case 19:
                PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<AllianceMarketHistoryPanel>(), new PanelData());
                break;
        }
    }
}
