/*
 * Shows a notice about the newcomer relocation item, with the item's icon and a formatted
 * description, and hides itself once a building update meets a level condition. CreateControls
 * looks the item up in the game dictionary and subscribes to building changes. Both Clean and the
 * hide path unsubscribe, so the handler is not left attached after the block is cleaned.
 */
using UnityEngine;

public class DescriptionTeleportBlock : BaseBlock
{
    public override void Clean()
    {
        // Removing a handler that BuildingChanged already removed does nothing, so this is
        // harmless after the block has hidden itself.
        base.Clean();
        CoreBase.Game.BuildingManager.Changed -= BuildingChanged;
    }

    public DescriptionTeleportBlock()
        : base("Blocks/DescriptionTeleportBlock")
    {
        
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        DictionaryInfo.Item itm = null;
        // Scans every dictionary entry. If several match the type, the last one enumerated is
        // used.
        foreach (var curItm in CoreBase.Game.Dictionary.Items)
        {
            if (curItm.Value.Type == Braredex.Vikings.Server.API.Dictionary.ItemType.NewbieTeleport)
            {
                itm = curItm.Value;
            }
        }

        SetImage(ImageProperty, itm.IconURL);
        
        // The localized pattern takes the bold hour count as {0} and the bold item name as {1},
        // each wrapped in its own color tag and closed with [-].
        var descPattern = "[553615]" + Language.Stronghold_Dialog.AttentionForItemNoviceRelocation + "[-]";
        var descNumberHours = "[8D0802][b]6[/b][-]";
        var itemName = string.Format("[{1}][b]{0}[/b][-]", Language.Items.Name[itm.Id], "8D0802");
        Description = string.Format(descPattern, descNumberHours, itemName);

        CoreBase.Game.BuildingManager.Changed += BuildingChanged;
    }

    private void BuildingChanged(UpdateTypes type, int cityId, System.Collections.Generic.List<string> keys)
    {
        var buildingData = Data.Get<Data.BuildingData>("buildingData");
        // Hides only on an update event when the bound building data has id 1 and a level above 5.
        // Other event types and missing data leave the block visible and subscribed.
        if (type == UpdateTypes.Update && buildingData != null && buildingData.Level > 5 && buildingData.Id == 1)
        {
            Visible = false;
            CoreBase.Game.BuildingManager.Changed -= BuildingChanged;
        }
    }

    #region Bindable fields

    private readonly EZData.Property<Texture2D> _privateImageProperty = new EZData.Property<Texture2D>();

    public EZData.Property<Texture2D> ImageProperty
    {
        get { return _privateImageProperty; }
    }

    public Texture2D Image
    {
        get { return ImageProperty.GetValue(); }
        set { ImageProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateDescriptionProperty = new EZData.Property<string>();

    public EZData.Property<string> DescriptionProperty
    {
        get { return _privateDescriptionProperty; }
    }

    public string Description
    {
        get { return DescriptionProperty.GetValue(); }
        set { DescriptionProperty.SetValue(value); }
    }
    #endregion
}
