/// <summary>
/// Confirmation body for starting an assault early. It builds an AssaultStartChecker for the given
/// assault in CreateControls and disposes it in Clean. On each checker change it closes the panel,
/// starts the assault, or shows the arrived and maximum unit counts.
/// </summary>
public class AssaultStartControl : global::DynamicControl {
    private EZData.Property<string> _privateTextProperty = new EZData.Property<string>();
    private readonly global::AssaultData _assaultData;
    private global::AssaultStartChecker _checker;

    public AssaultStartControl (global::AssaultData assaultData) : base("Assault/AssaultStartControl")
    {
        _assaultData = assaultData;
    }

    public EZData.Property<string> TextProperty {
        get {
            return _privateTextProperty;
        }
    }

    public string Text {
        get {
            return TextProperty.GetValue();
        }
        set {
            TextProperty.SetValue(value);
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        _checker = new AssaultStartChecker(_assaultData, new global::EmptyHandler(CheckerChangeHandler));
    }

    public override void Clean()
    {
        base.Clean();
        _checker.Dispose();
    }

    private void CheckerChangeHandler ()
    {
        // The test is equality only. Reaching exactly MaxUnits starts the assault without
        // confirmation, while a total above it falls through to the text.
        if (_checker.IsAttackStarted || !_checker.CanStart || _checker.AssaultDeleted)
        {
            CancelClick();
        }
        else if (_checker.CurrentUnitsInCity == _checker.AssaultData.MaxUnits)
        {
            StartClick();
        }
        else
        {
            UpdateText(_checker);
        }
    }
    
    private void UpdateText(AssaultStartChecker checker)
    {
        Text = string.Format(Language.OnslaughtMoreDetailed_Dialog.YouSureWantStartAssaultIncompleteDetachmentSoldiers, ForamtNumber(checker.CurrentUnitsInCity), ForamtNumber(checker.AssaultData.MaxUnits));
    }

    private static string ForamtNumber(double number)
    {
        return Helper.FormatNumberWithSeparator(number, 0);
    }

    public void StartClick()
    {
        // Start sends nothing when CanStart is false, yet the panel closes either way.
        _checker.Start();
        PanelManager.Close(ParentPanel);
    }

    public void CancelClick()
    {
        SoundManager.Instance.PlaySoundByName("window_close", false, string.Empty);
        PanelManager.Close(ParentPanel);
    }
}
