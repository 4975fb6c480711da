/*
 * Lists one collapsible tile per VIP level from the dictionary inside a scroll. The user's level
 * is expanded when VIP is active, and all other tiles are collapsed. After one frame, the scroll
 * jumps to the expanded tile. ShowMoreHandler repeats that positioning whenever a tile opens.
 */
using System.Collections.Generic;

public class VipAccoutInfoContent : VerticalDynamicContent
{
    private Scroll _scroll;
    private List<VipMoreInfoTile> _tiles;

    public VipAccoutInfoContent()
        : base("EmptyControl", 768)
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        AddChild(new SpacingControl(0, 5));

        _scroll = new Scroll();
        AddChild(_scroll);

        _tiles = new List<VipMoreInfoTile>();

        // Sums the heights of collapsed tiles whose id is below the user's level. Example: levels
        // 1, 2, 3 with the user active at 3 gives height of tile 1 plus height of tile 2.
        var scrollShift = 0;
        var isActive = CoreBase.Game.User.VipStatusData.Status == VipStatusType.Active;
        var vipLevel = CoreBase.Game.User.VipStatusData.Id;

        foreach (var level in CoreBase.Game.Dictionary.VipLevels)
        {
            var tile = IoCSetup.Resolve<VipMoreInfoTile>(new object[] { level.Value.Id });
            tile.ClickShowHandler += ShowMoreHandler;

            _scroll.AddChild(tile);
            _tiles.Add(tile);

            if (isActive && level.Value.Id == vipLevel)
            {
                tile.ForceShow();
            }
            else
            {
                tile.ForceHide();

                if (level.Value.Id < vipLevel)
                    scrollShift += tile.TileHeight;
            }
        }

        // Waiting a frame lets the scroll measure the new tiles before scrolling. The offset is
        // capped at MaxScrollAbsolutePosition.
        Helper.Wait1Frame(() =>
        {
            _scroll.Update();

            _scroll.ScrollToPosition(scrollShift > _scroll.MaxScrollAbsolutePosition ? _scroll.MaxScrollAbsolutePosition : scrollShift);
        });
    }

    public override void Clean()
    {
        base.Clean();

        // Only the list is cleared; the tiles themselves stay children of the scroll.
        if (_tiles != null)
            _tiles.Clear();
    }

    private void ShowMoreHandler(int index, bool isShow)
    {
        Helper.Wait1Frame(() =>
        {
            _scroll.Update();

            if (!isShow)
                return;

            var shift = 0;

            // Sums the first index - 1 tiles. Index 3 adds tiles[0] and tiles[1], and index 1 or
            // less gives 0.
            for (var i = 0; i < index - 1; i++)
            {
                shift += _tiles[i].TileHeight;
            }

            _scroll.ScrollToPosition(shift > _scroll.MaxScrollAbsolutePosition ? _scroll.MaxScrollAbsolutePosition : shift);
        });
    }
}
