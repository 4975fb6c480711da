/*
 * Builds the scrolling armour list from the current city hero's pieces plus the user's stored
 * pieces. Each piece is matched to its dictionary entry, and a notice appears when both sources
 * are empty. CreateControls builds the list and subscribes to craft and hero armour change events.
 * Each event schedules a full rebuild one frame later, and Clean removes both subscriptions.
 */
using System.Collections.Generic;

public class StorehouseArmorsBlockContent : VerticalDynamicContent
{
    private Scroll _scroll;

    public StorehouseArmorsBlockContent()
        : base("EmptyControl", 768)
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        CreateItems();

        CoreBase.Game.CraftManager.ArmorChanged += CraftManagerOnArmorChanged;
        CoreBase.Game.HeroManager.HeroArmorChanged += HeroManagerOnHeroArmorChanged;
    }

    private void HeroManagerOnHeroArmorChanged(int cityId, List<Data.ArmorData> armors)
    {
        // The rebuild is deferred through Helper.Wait1Frame with this control's UniqueName instead
        // of running inside the event.
        Helper.Wait1Frame(UpdateItems,UniqueName);
    }

    private void CraftManagerOnArmorChanged(UpdateTypes type, Data.ArmorData armor)
    {
        Helper.Wait1Frame(UpdateItems,UniqueName);
    }

    private void UpdateItems()
    {
        RemoveItems();
        CreateItems();
    }

    private void RemoveItems()
    {
        CleanChilds();
        // Dropping the reference makes the next TryToCreateItem add a fresh scroll after the old
        // children are gone.
        _scroll = null;
    }

    private void CreateItems()
    {
        AddUpSpacing();

        var armors = CoreBase.Game.User.CurrentCity.Hero.Armors.List;

        for (var i = 0; i < armors.Count; i++)
        {
            TryToCreateItem(armors[i]);
        }

        foreach (var stuff in CoreBase.Game.User.Armor)
        {
            TryToCreateItem(stuff.Value);
        }

        // With no armour in either source, no scroll is created, and only the notice sits between
        // the two spacers.
        if (armors.Count == 0 && CoreBase.Game.User.Armor.Count == 0)
            AddChild(new NoItemBlock("BuildingsPanel/Blacksmith/NoArmorsWarning"));

        AddBottomSpacing();

        Update();
    }

    protected virtual void AddUpSpacing()
    {
        AddChild(new VBorderSpacingControl(7));
    }

    protected virtual void AddBottomSpacing()
    {
        AddChild(new VBorderSpacingControl(15));
    }

    public override void Clean()
    {
        base.Clean();

        CoreBase.Game.HeroManager.HeroArmorChanged -= HeroManagerOnHeroArmorChanged;
        CoreBase.Game.CraftManager.ArmorChanged -= CraftManagerOnArmorChanged;
    }

    private void TryToCreateItem(Data.ArmorData data)
    {
        // The first item creates the scroll, so the top spacer always comes before it.
        if (_scroll == null)
        {
            _scroll = this.AddChild<Scroll>();
        }

        var armor = CoreBase.Game.Dictionary.Armors[data.Id];

        CreateItem(data, armor);
    }

    private void CreateItem(Data.ArmorData value, DictionaryInfo.Armor armor)
    {
        // Each row is resolved from the IoC container with the owned data and dictionary entry,
        // then followed by a 7-unit gap inside the scroll.
        var item = IoCSetup.Resolve<JewelryArmorItem>(value, armor);
        _scroll.AddChild(item);

        AddBetweenItemsSpacing(_scroll);
    }

    protected virtual void AddBetweenItemsSpacing(Scroll scroll)
    {
        scroll.AddChild(new VBorderSpacingControl(7));
    }
}
