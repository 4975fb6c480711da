/*
 * A description block that fills its bound text with a fixed localized message about a research
 * already being upgraded.
 */
using Assets.Scripts;
using Assets.Scripts.NGUIScripts;
using EZData;

public class ResearchInProgressDesription : DynamicControl
{
    public ResearchInProgressDesription()
        : base("BuildingsStorePanel/Description")
    {
    }

    #region Overrides of DynamicControl
    
    protected override void CreateControls()
    {
        base.CreateControls();
        
        // Assigned after base.CreateControls, each time the block's controls are created.
        Description = Language.Message.AtThisMomentAlreadyInProgressUpgradeOfResearchYouCanSpeedUpProcessUsingGoldOrHireProphet;
    }

    #endregion

    private readonly Property<string> _privateDescriptionProperty = new Property<string>();
    public Property<string> DescriptionProperty
    {
        get { return _privateDescriptionProperty; }
    }
    public string Description
    {
        get { return DescriptionProperty.GetValue(); }
        set { DescriptionProperty.SetValue(value); }
    }

}
