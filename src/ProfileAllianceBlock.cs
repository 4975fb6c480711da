/*
 * Shows the player's alliance in the castle profile: "[tag] name", crest icon, crest form and a
 * details label. Each shown value is backed by a bindable Property field. UpdateData fills these
 * when controls are created and again on every AllianceChanged event from the alliance manager.
 * The constructor subscribes to that event and Clean unsubscribes. ClickAllianceDetails opens the
 * alliance panel and plays a sound.
 */
using System;
using EZData;
using UnityEngine;

public class ProfileAllianceBlock : DynamicControl
{
    #region Constructors

    /// <summary>
    /// The handler is attached in the constructor, so Clean has to run to detach it from
    /// CoreBase.Game.AllianceManager.
    /// </summary>
    public ProfileAllianceBlock()
        : base("BuildingsPanel/Castle/ProfileAllianceBlock")
    {
        CoreBase.Game.AllianceManager.AllianceChanged += AllianceManagerOnAllianceChanged;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Each value has a Property field for binding plus a plain accessor that reads or writes
    /// through it.
    /// </summary>
    readonly Property<bool> _privateAllianceInfoVisibleProperty = new Property<bool>();
    readonly Property<string> _privateNoAllianceCaptionProperty = new Property<string>();
    readonly Property<string> _privateAllianceNameProperty = new Property<string>();
    readonly Property<Texture2D> _privateAllianceFormImageProperty = new Property<Texture2D>();
    readonly Property<Texture2D> _privateAllianceIconImageProperty = new Property<Texture2D>();
    readonly Property<string> _privateAllianceDetailsLabelProperty = new Property<string>();
    readonly Property<string> _privateDescriptionLabelProperty = new Property<string>();

    public Property<bool> AllianceInfoVisibleProperty
    {
        get { return _privateAllianceInfoVisibleProperty; }
    }

    public bool AllianceInfoVisible
    {
        get { return AllianceInfoVisibleProperty.GetValue(); }
        set { AllianceInfoVisibleProperty.SetValue(value); }
    }
    
    public Property<string> NoAllianceCaptionProperty
    {
        get { return _privateNoAllianceCaptionProperty; }
    }

    public string NoAllianceCaption
    {
        get { return NoAllianceCaptionProperty.GetValue(); }
        set { NoAllianceCaptionProperty.SetValue(value); }
    }

    public Property<string> AllianceNameProperty
    {
        get { return _privateAllianceNameProperty; }
    }

    public string AllianceName
    {
        get { return AllianceNameProperty.GetValue(); }
        set { AllianceNameProperty.SetValue(value); }
    }
    
    public Property<Texture2D> AllianceFormImageProperty
    {
        get { return _privateAllianceFormImageProperty; }
    }

    public Texture2D AllianceFormImage
    {
        get { return AllianceFormImageProperty.GetValue(); }
        set { AllianceFormImageProperty.SetValue(value); }
    }
    
    public Property<Texture2D> AllianceIconImageProperty
    {
        get { return _privateAllianceIconImageProperty; }
    }

    public Texture2D AllianceIconImage
    {
        get { return AllianceIconImageProperty.GetValue(); }
        set { AllianceIconImageProperty.SetValue(value); }
    }
    
    public Property<string> AllianceDetailsLabelProperty
    {
        get { return _privateAllianceDetailsLabelProperty; }
    }

    public string AllianceDetailsLabel
    {
        get { return AllianceDetailsLabelProperty.GetValue(); }
        set { AllianceDetailsLabelProperty.SetValue(value); }
    }
    
    public Property<string> DescriptionLabelProperty
    {
        get { return _privateDescriptionLabelProperty; }
    }

    public string DescriptionLabel
    {
        get { return DescriptionLabelProperty.GetValue(); }
        set { DescriptionLabelProperty.SetValue(value); }
    }
    
    #endregion
    
    #region Event handlers
    
    void AllianceManagerOnAllianceChanged(UpdateTypes updateTypes)
    {
        // Every update type triggers a full refresh, whatever the argument holds.
        UpdateData();
    }


    #endregion
    
    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.AllianceManager.AllianceChanged -= AllianceManagerOnAllianceChanged;
    }

    #region Events handlers

    /// <summary>
    /// Opens the alliance panel, then plays the "alliance" sound.
    /// </summary>
    public void ClickAllianceDetails()
    {
        PanelManager.Instance.OpenPanel(typeof(AlliancePanel));
        SoundManager.Instance.PlaySoundByName("alliance");
    }

    #endregion

    protected override void CreateControls()
    {
        base.CreateControls();

        UpdateData();
    }

    private void UpdateData()
    {
        if (CoreBase.Game.User.Alliance != null)
        {
            // Tag ABC and name Wolves produce "[ABC] Wolves".
            AllianceName = AllianceName = String.Format("[{0}] {1}", CoreBase.Game.User.Alliance.Tag, CoreBase.Game.User.Alliance.Name);
            AllianceInfoVisible = true;
            AllianceDetailsLabel = Language.Common.Alliance;
            DescriptionLabel = string.Empty;
            // The crest is set last, after the text fields.
            SetAllianceTexture();
        }
        else
        {
            // With no alliance, only visibility and the details label change. Name, description
            // and images keep whatever they held before.
            AllianceInfoVisible = false;
            AllianceDetailsLabel = Language.Common.Alliances;
        }
    }

    private void SetAllianceTexture()
    {
        // The crest string is split on ';' into icon, form, color and background parts. Any count
        // other than four, or any empty part, leaves the images unchanged.
        string[] arrGerb = CoreBase.Game.User.Alliance.Gerb.Split(';');

        if (arrGerb.Length != 4) return;

        string icons = arrGerb[0];
        string forms = arrGerb[1];
        string colors = arrGerb[2];
        string background = arrGerb[3];

        if (icons.Length <= 0 || forms.Length <= 0 || colors.Length <= 0 ||
            background.Length <= 0) return;

        // Indexes in the string start at zero, while the dictionary keys are offset by one. For
        // "2;0;1;3" the icon key is 3, the color key is 2, and the form key is 1 within that
        // color.
        var assetId = CoreBase.Game.Dictionary.AllianceCrestsIcons[Convert.ToInt32(icons) + 1].AssetId;

        SetImage(AllianceIconImageProperty, assetId, false);

        // The form asset comes from the chosen color's own form list, so the color has to be
        // resolved before the form image can be set.
        var crestColor = (CrestColor)CoreBase.Game.Dictionary.AllianceCrestsColors[Convert.ToInt32(colors) + 1];

        var formAssetId = crestColor.Forms[Convert.ToInt32(forms) + 1].AssetId;

        SetImage(AllianceFormImageProperty, formAssetId, false);
    }
}
