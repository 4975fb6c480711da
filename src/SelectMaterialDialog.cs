/*
 * Choosing the quality of the material for one slot of an armor being crafted: a button for each
 * class of that material the player still has beyond what the other slots take. A choice puts
 * the material in the slot (the dictionary passed in) and raises MaterialSelected.
 */
using System.Collections.Generic;
using System.Linq;

public class SelectMaterialDialog : DynamicControl
{
    private readonly MaterialSlot _slot;
    /// <summary>
    /// The caller's own dictionary, not a copy: Select writes the choice into it, and the counts
    /// below read the other slots from it.
    /// </summary>
    private readonly Dictionary<MaterialSlot, CraftSelectedMaterial> _selected;

    public event EmptyHandler MaterialSelected;

    public SelectMaterialDialog(MaterialSlot slot, Dictionary<MaterialSlot, CraftSelectedMaterial> selected)
        : base("EmptyControl")
    {
        _slot = slot;
        _selected = selected;
        IsFlexibleWidth = IsFlexibleHeight = true;
        _layoutType = LayoutType.Vertical;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        AddChild(new VBorderSpacingControl());
        AddChild(new SimpleTextBlock(Language.Forge_Dialog.YouCanChooseMaterialOfAnyTypeOfThoseThatYouHaveMaterialTypeMatchesColorOfBackgroundIfCertainTypeOfMaterialIsMissingWindowOfSlotWillBeBlockedOnTypeOfSelectedMaterialsWillDependQualityOfCraftingItem));
        var scroll = AddChild<Scroll>();

        CraftSelectedMaterial current;
        Data.MaterialData material;
        // The slot must already hold a material; only its class is chosen here. With no entry for
        // the slot, or no such material among the player's, only the NoMaterials text shows.
        if (!_selected.TryGetValue(_slot, out current) ||
            !CoreBase.Game.User.Materials.TryGetValue(current.MaterialId, out material))
        {
            scroll.AddChild(new SimpleTextBlock(Language.Forge_Dialog.NoMaterials));
            return;
        }

        // Classes are listed from the highest key down.
        foreach (var materialClass in material.Classes.OrderByDescending(c => c.Key))
        {
            var classType = materialClass.Key;
            // Each other slot holding this material in this class takes one; the slot being edited
            // is left out so its own choice does not count against it. Example: 3 owned and 2
            // other slots using it leave 1, shown as "(1)".
            int taken = _selected.Count(s => s.Key != _slot && s.Value.MaterialId == current.MaterialId && s.Value.ClassType == classType);
            int left = materialClass.Value - taken;
            // Classes used up get no button; if all are, the scroll stays empty.
            if (left <= 0)
                continue;

            var text = string.Format("[{0}]{1}[-] ({2})", DataHelper.GetMaterialClassTypeColor(classType),
                                     Language.Forge_Dialog.Material_Types[(int)classType].Value, left);
            var button = (CommonButton)scroll.AddChild(new CommonButton("Common/GreyBigButton", text, true));
            // classType is declared inside the loop, so each button's lambda keeps its own class.
            button.Clicked += () => Select(current.MaterialId, classType);
        }
    }

    private void Select(int materialId, MaterialClassType classType)
    {
        _selected[_slot] = new CraftSelectedMaterial(materialId, classType, 1, true, true);
        if (MaterialSelected != null)
            MaterialSelected();
    }
}
