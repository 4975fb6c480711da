/*
 * Sets fixed localized texts once when the controls are created: a heading plus one line per
 * condition. It also sets one bound flag per condition, so the view can mark each condition as met
 * or not. The flags are read from the panel data only at creation, so later changes to that data
 * are not shown. Closing goes back through PanelManager.
 */
using EZData;

/// <summary>
/// The body of AssaultRequirementsDialog: why an assault can't be sent yet. It reads the checks that
/// PanelManager.OpenAssaultRequirementsDialog put in the data (hasMilBlock, isAllianceMember,
/// enemyIsHighLevel, enemyIsAllianceMember) and shows each condition with whether it is met: a war
/// block in the city, membership of a clan, and a target in a clan or with a palace of level 15 or above.
/// </summary>
public class AssaultRequirementsContent : DynamicControl
{
    /// <summary>
    /// Each condition pairs a text property with a bool property for the view to bind. Text holds
    /// the heading above them.
    /// </summary>
    private readonly Property<string> _privateTextProperty = new Property<string>();
    public Property<string> TextProperty { get { return _privateTextProperty; } }
    public string Text { get { return TextProperty.GetValue(); } set { TextProperty.SetValue(value); } }

    private readonly Property<string> _privateMilitaryBlockTextProperty = new Property<string>();
    public Property<string> MilitaryBlockTextProperty { get { return _privateMilitaryBlockTextProperty; } }
    public string MilitaryBlockText { get { return MilitaryBlockTextProperty.GetValue(); } set { MilitaryBlockTextProperty.SetValue(value); } }

    private readonly Property<bool> _privateHasMilitaryBlockProperty = new Property<bool>();
    public Property<bool> HasMilitaryBlockProperty { get { return _privateHasMilitaryBlockProperty; } }
    public bool HasMilitaryBlock { get { return HasMilitaryBlockProperty.GetValue(); } set { HasMilitaryBlockProperty.SetValue(value); } }

    private readonly Property<string> _privateAllianceTextProperty = new Property<string>();
    public Property<string> AllianceTextProperty { get { return _privateAllianceTextProperty; } }
    public string AllianceText { get { return AllianceTextProperty.GetValue(); } set { AllianceTextProperty.SetValue(value); } }

    private readonly Property<bool> _privateIsAllianceMemberProperty = new Property<bool>();
    public Property<bool> IsAllianceMemberProperty { get { return _privateIsAllianceMemberProperty; } }
    public bool IsAllianceMember { get { return IsAllianceMemberProperty.GetValue(); } set { IsAllianceMemberProperty.SetValue(value); } }

    private readonly Property<string> _privateEnemyTextProperty = new Property<string>();
    public Property<string> EnemyTextProperty { get { return _privateEnemyTextProperty; } }
    public string EnemyText { get { return EnemyTextProperty.GetValue(); } set { EnemyTextProperty.SetValue(value); } }

    private readonly Property<bool> _privateIsEnemySuitableProperty = new Property<bool>();
    public Property<bool> IsEnemySuitableProperty { get { return _privateIsEnemySuitableProperty; } }
    public bool IsEnemySuitable { get { return IsEnemySuitableProperty.GetValue(); } set { IsEnemySuitableProperty.SetValue(value); } }

    public AssaultRequirementsContent() : base("Assault/AssaultRequirementsContent")
    {
    }

    /// <summary>
    /// PanelManager.Back decides which panel is shown next; this content does not close the dialog
    /// by name.
    /// </summary>
    public void CloseClick()
    {
        PanelManager.Back();
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // The texts are fixed, so they are set only in CreateControls; there is no UpdateControls
        // override to refresh them.
        Text = Language.Message.SendingOnslaughtWillBePossibleIfAllConditionsArePerformed;
        MilitaryBlockText = Language.Message.InYourCityHaveToBeBuiltWarBlock;
        AllianceText = Language.Message.YouHaveToJoinClan;
        EnemyText = Language.Message.YourTargetHasToBeInClanOrHasToHavePalaceOf15LevelOrAbove;

        // These values are copied once. The view does not follow any later change to the panel
        // data.
        HasMilitaryBlock = Data.Get<bool>("hasMilBlock");
        IsAllianceMember = Data.Get<bool>("isAllianceMember");
        // The target condition is met by either check. For example, enemyIsHighLevel false and
        // enemyIsAllianceMember true gives true; only two false values leave it unmet.
        IsEnemySuitable = Data.Get<bool>("enemyIsHighLevel") || Data.Get<bool>("enemyIsAllianceMember");
    }
}
