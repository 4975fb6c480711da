/*
 * Lists the armors that match one protection type and category from panel data, taken from both
 * the hero's equipped armors and the user's stored armors. Matches appear as clickable rows inside
 * a scroll, or a warning linking to the forge appears when nothing matches. The caption follows
 * the protection type. Any armor change from the craft or hero manager clears everything and
 * rebuilds the list, and Clean detaches both handlers.
 */
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API.Dictionary;

public class JewelryItemsPanelContent : BackgroundControl
{
    private ArmorCategory _category;
    private ProtectionType _protectionType;
    
    private Scroll _scroll;
    private JewleryArmorsWarning _warning;

    private readonly List<JewelryArmorItem> _items = new List<JewelryArmorItem>();

    public JewelryItemsPanelContent()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        _category = GetData<ArmorCategory>("category");
        _protectionType = GetData<ProtectionType>("type");

        // Protection types other than these five leave the caption unchanged.
        if (_protectionType == ProtectionType.Hat)
        {
            PanelCaption = Language.Forge_Dialog.SubTab_Helmets;
        }
        if (_protectionType == ProtectionType.Body)
        {
            PanelCaption = Language.Forge_Dialog.SubTab_Armors;
        }
        if (_protectionType == ProtectionType.Weapon)
        {
            PanelCaption = Language.Forge_Dialog.SubTab_Weapon;
        }
        if (_protectionType == ProtectionType.Boots)
        {
            PanelCaption = Language.Forge_Dialog.SubTab_Boots;
        }
        if (_protectionType == ProtectionType.Gloves)
        {
            PanelCaption = Language.Forge_Dialog.SubTab_Gloves;
        }

        CreateItems();

        // Subscribed after the first build; the managers' events keep referencing this control
        // until Clean unsubscribes.
        CoreBase.Game.CraftManager.ArmorChanged += CraftManagerOnArmorChanged;
        CoreBase.Game.HeroManager.HeroArmorChanged += HeroManagerOnHeroArmorChanged;
    }

    protected virtual void AddTopBorder()
    {
        AddChild(new VBorderSpacingControl(15));
    }

    private void HeroManagerOnHeroArmorChanged(int v1, List<ArmorData> v2)
    {
        RemoveItems();
        CreateItems();
    }

    private void CraftManagerOnArmorChanged(UpdateTypes v1, ArmorData v2)
    {
        RemoveItems();
        CreateItems();
    }

    private void RemoveItems()
    {
        // CleanChilds clears the borders, scroll and warning from this control; the tracked rows
        // and the scroll are then cleaned on their own.
        CleanChilds();

        foreach (var item in _items)
        {
            item.Clean();
        }

        _items.Clear();

        if (_scroll != null)
        {
            _scroll.Clean();
            _scroll = null;
        }

        if (_warning != null)
        {
            _warning.Clean();
        }

        Update();
    }

    private void CreateItems()
    {
        AddTopBorder();

        // The hero's equipped armors come first, then the user's stored armors, and both pass
        // through the same filter.
        foreach (ArmorData data in CoreBase.Game.User.CurrentCity.Hero.Armors.List)
        {
            TryToCreateItem(data);
        }

        foreach (var item in CoreBase.Game.User.Armor)
        {
            TryToCreateItem(item.Value);
        }

        // The warning appears only when no armor matched, in which case no scroll was created.
        if (_items.Count == 0)
        {
            _warning = new JewleryArmorsWarning(_protectionType, _category);
            AddChild(_warning);
        }

        AddChild(new VBorderSpacingControl(15));
        Update();
    }

    public override void Clean()
    {
        base.Clean();

        CoreBase.Game.CraftManager.ArmorChanged -= CraftManagerOnArmorChanged;
        CoreBase.Game.HeroManager.HeroArmorChanged -= HeroManagerOnHeroArmorChanged;
    }

    private void TryToCreateItem(ArmorData data)
    {
        DictionaryInfo.Armor info = CoreBase.Game.Dictionary.Armors[data.Id];

        if (info.ProtectionType == _protectionType && info.Category == _category)
        {
            // The scroll is created on the first match, so it sits right after the top border and
            // exists only when there are rows.
            if (_scroll == null)
            {
                _scroll = new Scroll();
                AddChild(_scroll);
            }

            CreateItem(data, info);
        }
    }

    private void CreateItem(ArmorData value, DictionaryInfo.Armor armor)
    {
        JewelryArmorItem item = IoCSetup.Resolve<JewelryArmorItem>(value, armor);

        _scroll.AddChild(item);
        // A 7-high spacer follows each row.
        _scroll.AddChild(new VBorderSpacingControl(7));

        _items.Add(item);
    }
}
