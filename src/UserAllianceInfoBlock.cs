/*
 * Shows the opposing party's alliance in a battle report: its tag and name or a no-alliance
 * warning, plus a crest built from a semicolon-separated code. ShowAllianceInfo asks the alliance
 * manager for that alliance's details and listens for the server's AllianceInfo event. The handler
 * unsubscribes itself, opens the enemy alliance panel with the data it received and plays a sound.
 * Clean removes the listener, so a reply that arrives after the block is gone does nothing here.
 */
using System;
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API;
using UnityEngine;

public class UserAllianceInfoBlock : ReportMailBattlePartyBlock
{
    public UserAllianceInfoBlock(bool attacker)
        : base(attacker, "UserAllianceInfoBlock")
    {
    }

    public EZData.Property<UnityEngine.Texture2D> FormTextureProperty
    {
        get { return _privateFormTextureProperty; }
    }

    public UnityEngine.Texture2D FormTexture
    {
        get { return FormTextureProperty.GetValue(); }
        set { FormTextureProperty.SetValue(value); }
    }

    public EZData.Property<UnityEngine.Texture2D> IconTextureProperty
    {
        get { return _privateIconTextureProperty; }
    }

    public UnityEngine.Texture2D IconTexture
    {
        get { return IconTextureProperty.GetValue(); }
        set { IconTextureProperty.SetValue(value); }
    }

    public EZData.Property<bool> InfoExistsProperty
    {
        get { return _privateInfoExistsProperty; }
    }

    public bool InfoExists
    {
        get { return InfoExistsProperty.GetValue(); }
        set { InfoExistsProperty.SetValue(value); }
    }

    public EZData.Property<string> InfoTextProperty
    {
        get { return _privateInfoTextProperty; }
    }

    public string InfoText
    {
        get { return InfoTextProperty.GetValue(); }
        set { InfoTextProperty.SetValue(value); }
    }

    public EZData.Property<string> AllianceTextProperty
    {
        get { return _privateAllianceTextProperty; }
    }

    public string AllianceText
    {
        get { return AllianceTextProperty.GetValue(); }
        set { AllianceTextProperty.SetValue(value); }
    }

    public EZData.Property<string> AllianceTitleProperty
    {
        get { return _privateAllianceTitleProperty; }
    }

    public string AllianceTitle
    {
        get { return AllianceTitleProperty.GetValue(); }
        set { AllianceTitleProperty.SetValue(value); }
    }

    /// <summary>
    /// An alliance Id of 0 means no alliance, so nothing is requested.
    /// </summary>
    public void ShowAllianceInfo()
    {
        if (Party.User.Alliance.Id == 0)
        {
            return;
        }

        // Removing before adding keeps repeated calls from registering the handler twice, so one
        // reply opens one panel.
        CoreBase.Server.Alliance.AllianceInfo -= EnemyAllianceInfoHandler;
        CoreBase.Server.Alliance.AllianceInfo += EnemyAllianceInfoHandler;

        CoreBase.Game.AllianceManager.GetAllianceInfo(Party.User.Alliance.Id);
    }

    public override void Clean()
    {
        base.Clean();
        CoreBase.Server.Alliance.AllianceInfo -= EnemyAllianceInfoHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // Victory takes its value from the base block's IsWon.
        Victory = this.IsWon;

        if (Party.User.Alliance.Id == 0)
        {
            InfoExists = false;
            InfoText = Language.Message.Warnings[(int) WarningType.NobodyYourAlliances];
        }
        else
        {
            InfoExists = true;
            AllianceText = Language.Common.Alliance;
            AllianceTitle = "[" + Party.User.Alliance.Tag + "] " + Party.User.Alliance.Name;
        }

        // The crest is parsed even when the Id is 0; a code that does not split into four
        // non-empty fields leaves the textures unset.
        InitCrest(Party.User.Alliance.Gerb);
    }

    /// <summary>
    /// The crest code has four fields: icon, form, color, and a fourth that is only checked for
    /// being non-empty. The fields are zero-based while dictionary keys start at 1, so each is
    /// shifted by one: "2;0;5;7" looks up icon 3, color 6, and form 1 within that color.
    /// </summary>
    private void InitCrest(string crest)
    {
        var gerbData = crest.Split(';');

        if (gerbData.Length != 4)
        {
            return;
        }

        var iconKey = gerbData[0];
        var formKey = gerbData[1];
        var colorKey = gerbData[2];
        var fourthKey = gerbData[3];

        if (iconKey.Length <= 0 || formKey.Length <= 0 ||
            colorKey.Length <= 0 || fourthKey.Length <= 0)
        {
            return;
        }

        var iconIndex = Convert.ToInt32(iconKey) + 1;


        if (!CoreBase.Game.Dictionary.AllianceCrestsIcons.ContainsKey(iconIndex))
        {
            CoreBase.LogWarning("Error - can't find icon key " + iconIndex + " in crests collections!");
            return;
        }
        var iconAsset = CoreBase.Game.Dictionary.AllianceCrestsIcons[iconIndex].AssetId;
        // The icon is set before the color and form checks, so a crest with an unknown color still
        // shows its icon but no form.
        SetImage(IconTextureProperty, iconAsset);

        var colorIndex = Convert.ToInt32(colorKey) + 1;

        if (!CoreBase.Game.Dictionary.AllianceCrestsColors.ContainsKey(colorIndex))
        {
            CoreBase.LogWarning("Error - can't find color key " + colorIndex + " in crests collections!");
            return;
        }

        // Forms are stored inside each color entry, so the form key is looked up only after the
        // color is found.
        var colorObj = (CrestColor) CoreBase.Game.Dictionary.AllianceCrestsColors[colorIndex];

        var formIndex = Convert.ToInt32(formKey) + 1;

        if (!colorObj.Forms.ContainsKey(formIndex))
        {
            CoreBase.LogWarning("Error - can't find form key " + formIndex + " in crests collections!");
            return;
        }

        var formAsset = colorObj.Forms[formIndex].AssetId;

        SetImage( FormTextureProperty, formAsset);
    }

    /// <summary>
    /// Runs once per request: it unsubscribes first, so later AllianceInfo events from other
    /// requests don't open more panels.
    /// </summary>
    private void EnemyAllianceInfoHandler(AllianceData alliance)
    {
        CoreBase.Server.Alliance.AllianceInfo -= EnemyAllianceInfoHandler;

        var allianceDialogData = new PanelData();
        // The panel receives both the id and the full alliance record.
        allianceDialogData.Set("allianceId", alliance.Id);
        allianceDialogData.Set("alliance", alliance);
        PanelManager.Instance.OpenPanel(typeof (EnemyAlliancePanel), allianceDialogData);

        SoundManager.Instance.PlaySoundByName("alliance");
    }

    private readonly EZData.Property<UnityEngine.Texture2D> _privateFormTextureProperty = new EZData.Property<UnityEngine.Texture2D>();
    private readonly EZData.Property<UnityEngine.Texture2D> _privateIconTextureProperty = new EZData.Property<UnityEngine.Texture2D>();
    private readonly EZData.Property<bool> _privateInfoExistsProperty = new EZData.Property<bool>();
    private readonly EZData.Property<string> _privateInfoTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateAllianceTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateAllianceTitleProperty = new EZData.Property<string>();
    
}
