/*
 * Holds an older, minimal rename dialog and the frame of the current one. ChangePlayerNameBlockOld
 * edits FirstName, prefilled from the user's name, and on Click sends it straight to the server.
 * ChangePlayerNamePanel stacks a caption, then a ModalBackground with subclass-supplied spacers
 * around a ChangePlayerNameBlock.
 */
using UnityEngine;

using EZData;
using static Language;

public class ChangePlayerNameBlockOld : DynamicControl
{
    public ChangePlayerNameBlockOld()
        : base("ChangePlayerName/Main")
    {
        FirstName = CoreBase.Game.User.Name;
    }

    public Property<string> FirstNameProperty
    {
        get { return this._privateFirstNameProperty; }
    }

    private readonly Property<string> _privateFirstNameProperty = new Property<string>();
    public string FirstName
    {
        get
        {
            return FirstNameProperty.GetValue();
        }

        set
        {
            FirstNameProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Writes the trimmed name back to the field and ignores empty input or a pending server
    /// command. It then sends ChangeName and closes all panels at once, without waiting for the
    /// answer or checking length.
    /// </summary>
    public void Click()
    {
        FirstName = FirstName.Trim();
        if (string.IsNullOrEmpty(FirstName))
            return;

        if(Server.BasePlugin.IsWaitCommand)
            return;

        CoreBase.Server.User.ChangeName(FirstName, false);
        PanelManager.CloseAll();
    }
}

public class ChangePlayerNamePanelOld : CompactDialog
{
    public ChangePlayerNamePanelOld()
        : base("EmptyDialogWithShading")
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        this.AddCompactControl(this.AddChild(new DialogCaptionControl("Change name?")));

        var world = this.AddChild(new WorldBackgroundControl());

        this.AddCompactControl(world.AddChild(new ChangePlayerNameBlockOld()));
    }
}

public abstract class ChangePlayerNamePanel : CompactDialog
{
    protected ChangePlayerNamePanel()
        : base("EmptyDialogWithShading")
    {
        
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        this.AddCompactControl(this.AddChild(new DialogCaptionControl(Language.Stronghold_Dialog.Connected_Win_Name_ChangeName)));
        DynamicControl background =  this.AddChild(new ModalBackground());
        // Children are added in display order: top spacer, name block, bottom spacer.
        this.AddCompactControl(background.AddChild(BackgroundTopSpacing()));
        this.AddCompactControl(background.AddChild(new ChangePlayerNameBlock()));
        this.AddCompactControl(background.AddChild(BackgroundBottomSpacing()));
    }
	protected abstract DynamicControl BackgroundTopSpacing();
	protected abstract DynamicControl BackgroundBottomSpacing();
}
