/*
 * Shows the disassemble option of the building delete dialog and deletes the building when
 * applied. FillContainer sets the bound texts once, when the controls are created. ApplyClick
 * later reads the same "buildingData" entry, sends the delete request and goes back from the
 * panel. The shown duration is half of the building's upgrade time at its current level.
 */
using Data;
using EZData;
using UnityEngine;

/// <summary>
/// Each value below is kept in a readonly Property and exposed twice: as that Property, and as a
/// plain getter and setter that read and write it.
/// </summary>
public class DeleteBuildingDisassembleBlock : DynamicControl
{
    
    private readonly Property<string> _privateDisassembleTextProperty = new Property<string>();
    private readonly Property<Texture2D> _privateDisassembleImageProperty = new Property<Texture2D>();
    private readonly Property<string> _privateDescriptionProperty = new Property<string>();
    private readonly Property<Texture2D> _privateIconProperty = new Property<Texture2D>();
    private readonly Property<string> _privateNeedTimeProperty = new Property<string>();
    private readonly Property<string> _privateApplyTextProperty = new Property<string>();
    
    public DeleteBuildingDisassembleBlock() : base("BuildingsPanel/DestroyPanel/DeleteBuildingDialogDisassembleBlock")
    {
    }
    
    public Property<string> DisassembleTextProperty
    {
        get
        {
            return _privateDisassembleTextProperty;
        }
    }
    
    public string DisassembleText
    {
        get
        {
            return DisassembleTextProperty.GetValue();
        }
        set { DisassembleTextProperty.SetValue(value); }
    }

    public Property<Texture2D> DisassembleImageProperty
    {
        get
        {
            return _privateDisassembleImageProperty;
        }
    }
    
    public Texture2D DisassembleImage
    {
        get
        {
            return DisassembleImageProperty.GetValue();
        }
        set { DisassembleImageProperty.SetValue(value); }
    }

    public Property<string> DescriptionProperty
    {
        get
        {
            return _privateDescriptionProperty;
        }
    }
    
    public string Description
    {
        get
        {
            return DescriptionProperty.GetValue();
        }
        set { DescriptionProperty.SetValue(value); }
    }

    public Property<Texture2D> IconProperty
    {
        get
        {
            return _privateIconProperty;
        }
    }
    
    public Texture2D Icon
    {
        get
        {
            return IconProperty.GetValue();
        }
        set { IconProperty.SetValue(value); }
    }

    public Property<string> NeedTimeProperty
    {
        get
        {
            return _privateNeedTimeProperty;
        }
    }
    
    public string NeedTime
    {
        get
        {
            return NeedTimeProperty.GetValue();
        }
        set { NeedTimeProperty.SetValue(value); }
    }

    public Property<string> ApplyTextProperty
    {
        get
        {
            return _privateApplyTextProperty;
        }
    }
    
    public string ApplyText
    {
        get
        {
            return ApplyTextProperty.GetValue();
        }
        set { ApplyTextProperty.SetValue(value); }
    }

    /// <summary>
    /// Deletes only when the building-task check for the current city passes; otherwise the click
    /// does nothing and the panel stays open.
    /// </summary>
    public void ApplyClick()
    {
        if (!CoreBase.Game.BuildingManager.CheckBuildingTask(Data.CityId))
        {
            return;
        }

        // The building is read under the same "buildingData" key that FillContainer used for the
        // duration.
        Data.BuildingData buildingData = Data.Get<Data.BuildingData>("buildingData");
        CoreBase.Server.Building.Delete(buildingData.CityId, buildingData.Key, false, false);
        // Leaves the dialog as soon as the delete call returns.
        PanelManager.Back();
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // FillContainer runs after base.CreateControls, so the values are set once the base has
        // built its controls.
        FillContainer();
    }

    protected void FillContainer()
    {
        // The title and the apply button (set two lines below) both use the Disassemble text.
        DisassembleText = Language.BuildingInfo.Disassemble;
        Description = Language.BuildingInfo.DisassembleBuildingForFreeTwiceFasterThanItWasBuilt;
        ApplyText = Language.BuildingInfo.Disassemble;
        Data.BuildingData buildingData = Data.Get<Data.BuildingData>("buildingData");
        int time = DataHelper.GetUpgradeTime(buildingData.Building, buildingData.Level);
        // The upgrade time is halved as a float, so an odd value stays exact: 601 seconds becomes
        // 300.5 before SecondsToString formats it with a space separator.
        NeedTime = Helper.SecondsToString(time / 2f, " ");
    }
}
