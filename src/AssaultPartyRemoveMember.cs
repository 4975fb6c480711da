/*
 * Row control that lets an assault creator remove a member: it sets its description and button
 * caption when created and forwards RemoveClick to its Clicked event.
 */
using EZData;

public class AssaultPartyRemoveMember : DynamicControl
{
    private readonly Property<string> _privateDescriptionProperty = new Property<string>();
    private readonly Property<string> _privateButtonCaptionProperty = new Property<string>();
    
    private Data.UnitData _unitData;

    public AssaultPartyRemoveMember() : base("Assault/AssaultMemberInfoRemove")
    {
        
    }

    #region Events
    public event EmptyHandler Clicked;
    #endregion

    #region Properties
    public Property<string> DescriptionProperty
    {
        get { return _privateDescriptionProperty; }
    }
    
    public string Description
    {
        get { return DescriptionProperty.GetValue(); }
        set { DescriptionProperty.SetValue(value); }
    }
    
    public Property<string> ButtonCaptionProperty
    {
        get { return _privateButtonCaptionProperty; }
    }
    
    public string ButtonCaption
    {
        get { return ButtonCaptionProperty.GetValue(); }
        set { ButtonCaptionProperty.SetValue(value); }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Raises Clicked only when a handler is attached; AssaultPartyListItem attaches its removal
    /// confirmation.
    /// </summary>
    public void RemoveClick()
    {
        if(Clicked != null) 
            Clicked();
    }

    /// <summary>
    /// Base creation runs first, then the localized texts are set.
    /// </summary>
    protected override void CreateControls()
    {
        base.CreateControls();
        
        Description = Language.OnslaughtMoreDetailed_Dialog.YouCanRemoveThisJarlFromListOfParticipants;
        ButtonCaption = Language.Common.Remove;
    }
    #endregion
}
