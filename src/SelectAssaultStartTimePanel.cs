/// <summary>
/// Compact dialog for choosing the assault countdown. It adds a caption, then a modal background
/// holding top spacing, the picker content and bottom spacing, each registered with
/// AddCompactControl. Subclasses can override AddBottomSpacing to change the last gap.
/// </summary>
internal class SelectAssaultStartTimePanel : global::CompactDialog {
    public SelectAssaultStartTimePanel()
        : base("EmptyDialogWithShading")
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        base.AddCompactControl(AddChild(new global::DialogCaptionControl(global::Language.Locations_Dialog.Connected_Win_Name_BeginningOfOnslaught, null, 574), -1));
        global::DynamicControl bg = AddChild(new global::ModalBackground(), -1);
        base.AddCompactControl(bg.AddChild(new global::VBorderSpacingControl(20), -1));
        base.AddCompactControl(bg.AddChild(new global::SelectAssaultStartTimeContent(), -1));
        AddBottomSpacing(bg);
    }

    protected virtual void AddBottomSpacing(global::DynamicControl bg)
    {
        base.AddCompactControl(bg.AddChild(new global::VBorderSpacingControl(30), -1));
    }
}
