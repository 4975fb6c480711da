/*
 * Shows the crafting screen for one armor, reading the armor from Data under "armor" and building
 * a background that holds a material selection block and a bottom block. It fills four material
 * slots with the best material classes the user owns, totals the owned counts per class, and
 * pushes both into the blocks. It subscribes to CraftManager events so that material changes and
 * removed crafts rebuild the slots, armor updates refresh the result, and queued crafts for this
 * armor add a progress overlay. Clicking a slot opens a material dialog, and the back button
 * closes that dialog before it leaves the panel. Clean undoes every subscription.
 */
using System.Collections.Generic;
using System.Linq;
using EZData;
using UnityEngine;

public class CraftArmorPanel : CaptionPanel
{
    /// <summary>
    /// Armor being crafted, set from Data in CreateControls before any block is built, because
    /// AddBlocks and every recompute read it.
    /// </summary>
    DictionaryInfo.Armor _armor;
    /// <summary>
    /// Slot-to-material choice rebuilt from scratch by SelectMaxMaterials, which leaves exactly
    /// four entries, one per MaterialSlot.
    /// </summary>
    readonly Dictionary<MaterialSlot, CraftSelectedMaterial> _selectedMaterials = new Dictionary<MaterialSlot, CraftSelectedMaterial>();
    /// <summary>
    /// Owned count per material class, summed over every material the armor needs; rebuilt by
    /// UpdateItem.
    /// </summary>
    readonly Dictionary<MaterialClassType, int> _enabledMaterials = new Dictionary<MaterialClassType, int>();

    CraftArmorSelectMaterialBlock _armorSelect;
    CraftArmorBottomBlock _armorBottom;
    BackgroundControl _background;
    SelectMaterialDialog _selectMaterial;
    CraftProgressLayer _progressLayer;

    public CraftArmorPanel()
    {

    }

    protected override void CreateControls()
    {
        base.CreateControls();
        AddTopBorderControl();
        DontCleanPanel = true;
        _armor = Data.Get<DictionaryInfo.Armor>("armor");

        Data.Get<bool>("showProgress");
        Caption = Language.BuildingInfo.Building + ": " + Language.Buildings.Name[9];

        AddBlocks();

        // AddBlocks must already have created _armorSelect and _armorBottom, since the two
        // UpdatePercentage calls use them right after the slots and totals are rebuilt.
        SelectMaxMaterials();
        UpdateItem();
        _armorSelect.UpdatePercentage(_selectedMaterials, _enabledMaterials);
        _armorBottom.UpdatePercentage(_selectedMaterials);

        CoreBase.Game.CraftManager.CraftChanged += CraftChageHandler;
        CoreBase.Game.CraftManager.MaterialChanged += CraftManagerOnMaterialChanged;
        CoreBase.Game.CraftManager.ArmorChanged += ArmorChangedHandler;
        _armorSelect.ClickEvent += ClickEvent;
        CaptionControl.BackClickEvent += BackClickEvent;
       
        // Runs after the subscriptions and replays crafts already in the queue, so a craft of this
        // armor started before the panel opened still gets its overlay.
        CheckCraft();
    }

    protected virtual void AddTopBorderControl()
    {
    }

    /// <summary>
    /// Only Update events for this armor's id reach the select block; Add and Remove are ignored.
    /// </summary>
    void ArmorChangedHandler(UpdateTypes type, Data.ArmorData data)
    {
        switch (type)
        {
            case UpdateTypes.Update:
                if (_armor.Id != data.Id) return;
                _armorSelect.SetResult(data);
                break;
            case UpdateTypes.Add:
                break;
            case UpdateTypes.Remove:
                break;
            default:
                break;
        }
    }

    void CraftManagerOnMaterialChanged()
    {
        SelectMaxMaterials();
        UpdateItem();
        _armorSelect.UpdatePercentage(_selectedMaterials, _enabledMaterials);
        _armorBottom.UpdatePercentage(_selectedMaterials);
    }

    void CheckCraft()
    {
        foreach (var craftData in CoreBase.Game.User.CraftQueue)
        {
            // Each queued entry is treated as a fresh Add, so ClearResult runs for every entry,
            // while AddProgress itself filters by armor id.
            CraftChageHandler(UpdateTypes.Add, craftData.Key);
        }
    }

    void BackClickEvent()
    {
        // Back has two roles: with no dialog open it leaves the panel, otherwise it only closes
        // the dialog and restores the caption.
        if (_selectMaterial == null)
        {
            CaptionControl.BackClickEvent -= BackClickEvent;
            CaptionControl.CloseClickEvent -= BackClickEvent;
            SoundManager.Instance.PlaySoundByName("window_close", false, string.Empty);
            PanelManager.Back();
        }
        else
        {
            // The handler is detached before Clean, and the field is cleared so that ClickEvent
            // can open a new dialog later.
            _selectMaterial.MaterialSelected -= MaterialSelected;
            _background.RemoveChild(_selectMaterial);
            _selectMaterial.Clean();
            _selectMaterial = null;
            Caption = Language.BuildingInfo.Building + ": " + Language.Buildings.Name[9];
        }
    }

    void ClickEvent(MaterialSlot slot, Dictionary<MaterialSlot, CraftSelectedMaterial> selected)
    {
        // Only one material dialog can be open at a time; further slot clicks are ignored until it
        // closes.
        if (_selectMaterial != null) return;
        _selectMaterial = IoCSetup.Resolve<SelectMaterialDialog>(slot, selected);
        _selectMaterial.MaterialSelected += MaterialSelected;
        Caption = Language.Forge_Dialog.ChoiceOfMaterialType;
        _background.AddChild(_selectMaterial);
    }

    void MaterialSelected()
    {
        _armorSelect.UpdatePercentage(_selectedMaterials, _enabledMaterials);
        _armorBottom.UpdatePercentage(_selectedMaterials);
        // Closes the dialog through the same path as the back button once both blocks are
        // refreshed.
        BackClickEvent();
    }
    #region DynamicControl implementation
    public override void Clean()
    {
        // CaptionControl may be null here, so its handlers are detached only when it exists.
        if (CaptionControl != null)
        {
            CaptionControl.BackClickEvent -= BackClickEvent;
            CaptionControl.CloseClickEvent -= BackClickEvent;
        }
        CoreBase.Game.CraftManager.MaterialChanged -= CraftManagerOnMaterialChanged;
        CoreBase.Game.CraftManager.CraftChanged -= CraftChageHandler;
        CoreBase.Game.CraftManager.ArmorChanged -= ArmorChangedHandler;
        _armorSelect.ClickEvent -= ClickEvent;
        if (_selectMaterial != null)
        {
            _selectMaterial.MaterialSelected -= MaterialSelected;
        }
        // The overlay is removed and cleaned before base.Clean tears down the rest of the panel.
        RemoveProgress();
        base.Clean();
    }

    void CraftChageHandler(UpdateTypes type, string key)
    {
        switch (type)
        {
            case UpdateTypes.Add:
                AddProgress(key);
                _armorSelect.ClearResult();
                break;
            case UpdateTypes.Update:
                break;
            // A finished or cancelled craft drops the overlay and rebuilds slots and totals from
            // the user's current materials.
            case UpdateTypes.Remove:
                RemoveProgress();
                SelectMaxMaterials();
                UpdateItem();
                _armorSelect.UpdatePercentage(_selectedMaterials, _enabledMaterials);
                _armorBottom.UpdatePercentage(_selectedMaterials);
                break;
            default:
                break;
        }
    }

    void AddProgress(string key)
    {
        // At most one overlay exists; later Add events are ignored while it is shown.
        if (_progressLayer != null) return;
        var craftData = CoreBase.Game.User.CraftQueue[key];
        // Queued crafts for other armors get no overlay.
        if (craftData.Id != _armor.Id) return;
        _progressLayer = IoCSetup.Resolve<CraftProgressLayer>(craftData, PreferableSize);
        _background.AddChild(_progressLayer);
        Update();
    }

    void RemoveProgress()
    {
        if (_progressLayer == null) return;
        _background.RemoveChild(_progressLayer);
        _progressLayer.Clean();
        _progressLayer = null;
    }

    #endregion

    /// <summary>
    /// Fills one slot per unit of each needed material, each time taking the best class still free.
    /// Example: need two units of material A, and the user owns classes {2:1, 3:1}; the first unit
    /// takes class 3, and the second finds class 3 used up and takes class 2. Slots Three and Four
    /// are then padded with id 0, disabled and present.
    /// </summary>
    void SelectMaxMaterials()
    {
        _selectedMaterials.Clear();
        var neededMaterials = _armor.MaterialSimplePrices;
        var materials = CoreBase.Game.User.Materials;
        foreach (var need in neededMaterials)
        {
            // An owned material whose classes are all taken still fills a slot, marked enabled but
            // not present, with count 0.
            if (materials.ContainsKey(need.Value.MaterialId))
            {
                for (int i = 0; i < need.Value.Value; i++)
                {
                    var classType = GetMaxQualityMaterial(materials[need.Value.MaterialId]);
                    if (classType != MaterialClassType.Undefined)
                    {
                        AddSelectedMaterial(need.Value.MaterialId, classType, 1, true, true);
                    }
                    else
                    {
                        AddSelectedMaterial(need.Value.MaterialId, MaterialClassType.Undefined, 0, true, false);
                    }
                }
            }
            else
            {
                for (int i = 0; i < need.Value.Value; i++)
                {
                    AddSelectedMaterial(need.Value.MaterialId, MaterialClassType.Undefined, 0, true, false);
                }
            }
        }
        // Pads the remaining slots with empty, disabled entries so the blocks always see four.
        if (_selectedMaterials.Count < 4)
        {
            for (int i = _selectedMaterials.Count; i < 4; i++)
                AddSelectedMaterial(0, MaterialClassType.Undefined, 0, false, true);
        }
    }

    /// <summary>
    /// Puts the entry in the first free slot in the order One, Two, There, Four; when all four are
    /// taken it does nothing, so units beyond the fourth are dropped.
    /// </summary>
    void AddSelectedMaterial(int id, MaterialClassType classType, int count, bool enabled, bool present)
    {
        if (!_selectedMaterials.ContainsKey(MaterialSlot.One))
        {
            _selectedMaterials.Add(MaterialSlot.One, new CraftSelectedMaterial(id, classType, count, enabled, present));
            return;
        }
        if (!_selectedMaterials.ContainsKey(MaterialSlot.Two))
        {
            _selectedMaterials.Add(MaterialSlot.Two, new CraftSelectedMaterial(id, classType, count, enabled, present));
            return;
        }
        if (!_selectedMaterials.ContainsKey(MaterialSlot.There))
        {
            _selectedMaterials.Add(MaterialSlot.There, new CraftSelectedMaterial(id, classType, count, enabled, present));
            return;
        }
        if (!_selectedMaterials.ContainsKey(MaterialSlot.Four))
        {
            _selectedMaterials.Add(MaterialSlot.Four, new CraftSelectedMaterial(id, classType, count, enabled, present));
            return;
        }
    }

    /// <summary>
    /// Returns the highest class whose owned count exceeds the number of slots already holding this
    /// material in that class, or Undefined when none is left.
    /// </summary>
    MaterialClassType GetMaxQualityMaterial(Data.MaterialData data)
    {
        MaterialClassType result = MaterialClassType.Undefined;
        foreach (var materialClass in data.Classes)
        {
            int selectedCount=0;
            foreach (var selected in _selectedMaterials)
            {
                if (selected.Value.ClassType == materialClass.Key && selected.Value.MaterialId == data.MaterialId)
                {
                    selectedCount++;
                }
            }
            if (materialClass.Key > result && selectedCount < materialClass.Value)
            {
                result = materialClass.Key;
            }
        }
        return result;
    }

    /// <summary>
    /// Merges owned counts by class across every needed material. Example: A owns {2:3} and B owns
    /// {2:1, 3:2}, which gives {2:4, 3:2}. Materials the user does not own add nothing.
    /// </summary>
    void UpdateItem()
    {
        _enabledMaterials.Clear();
        var neededMaterials = _armor.MaterialSimplePrices;
        var materials = CoreBase.Game.User.Materials;
        foreach (var need in neededMaterials)
        {
            if (materials.ContainsKey(need.Value.MaterialId))
            {
                foreach (var materialClass in materials[need.Value.MaterialId].Classes)
                {
                    if (!_enabledMaterials.ContainsKey(materialClass.Key))
                    {
                        _enabledMaterials.Add(materialClass.Key, materialClass.Value);
                    }
                    else
                    {
                        _enabledMaterials[materialClass.Key] += materialClass.Value;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Both blocks are resolved with the current armor and placed on the background; Update then
    /// lays out the new children.
    /// </summary>
    void AddBlocks()
    {
        _background = AddChild<BackgroundControl>();
        _armorSelect = IoCSetup.Resolve<CraftArmorSelectMaterialBlock>(_armor);
        _armorBottom = IoCSetup.Resolve<CraftArmorBottomBlock>(_armor);
        _background.AddChild(_armorSelect);
        _background.AddChild(_armorBottom);
        Update();
    }
}
