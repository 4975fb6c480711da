/*
 * Shows the details of one kingdom, read from the shared Data store under "KingdomData", which
 * must be set before the dialog builds its controls. CreateControls fills in the name with its id,
 * the population, the registration date, the wonder icon, the king and the alliance. It also
 * enables the competition marker when this kingdom is the active enemy. For a real alliance,
 * InitCrest splits the crest string and looks up icon and form textures in the game dictionaries.
 * GoClick closes all panels and shows a location in the kingdom, preferring the user's city
 * phantom when it lies there.
 */
using System;
using EZData;
using Braredex.Vikings.Server.API;
using UnityEngine;

public class KingdomInfoControl : DialogControl
{
    private readonly Property<Texture2D> _privateIconProperty = new Property<Texture2D>();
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
        set
        {
            IconProperty.SetValue(value);
        }
    }
    private readonly Property<string> _privateKingdomNameProperty = new Property<string>();
    public Property<string> KingdomNameProperty
    {
        get
        {
            return _privateKingdomNameProperty;
        }
    }
    public string KingdomName
    {
        get
        {
            return KingdomNameProperty.GetValue();
        }
        set
        {
            KingdomNameProperty.SetValue(value);
        }
    }
    private readonly Property<string> _privatePopulationProperty = new Property<string>();
    public Property<string> PopulationProperty
    {
        get
        {
            return _privatePopulationProperty;
        }
    }
    public string Population
    {
        get
        {
            return PopulationProperty.GetValue();
        }
        set
        {
            PopulationProperty.SetValue(value);
        }
    }
    private readonly Property<string> _privateCreationDateProperty = new Property<string>();
    public Property<string> CreationDateProperty
    {
        get
        {
            return _privateCreationDateProperty;
        }
    }
    public string CreationDate
    {
        get
        {
            return CreationDateProperty.GetValue();
        }
        set
        {
            CreationDateProperty.SetValue(value);
        }
    }
    private readonly Property<string> _privateKingProperty = new Property<string>();
    public Property<string> KingProperty
    {
        get
        {
            return _privateKingProperty;
        }
    }
    public string King
    {
        get
        {
            return KingProperty.GetValue();
        }
        set
        {
            KingProperty.SetValue(value);
        }
    }
    private readonly Property<string> _privateAllyProperty = new Property<string>();
    public Property<string> AllyProperty
    {
        get
        {
            return _privateAllyProperty;
        }
    }
    public string Ally
    {
        get
        {
            return AllyProperty.GetValue();
        }
        set
        {
            AllyProperty.SetValue(value);
        }
    }
    private readonly Property<bool> _privateMarkerIsEnabledProperty = new Property<bool>();
    public Property<bool> MarkerIsEnabledProperty
    {
        get
        {
            return _privateMarkerIsEnabledProperty;
        }
    }
    public bool MarkerIsEnabled
    {
        get
        {
            return MarkerIsEnabledProperty.GetValue();
        }
        set
        {
            MarkerIsEnabledProperty.SetValue(value);
        }
    }
    private readonly Property<bool> _privateCrestIsEnabledProperty = new Property<bool>();
    public Property<bool> CrestIsEnabledProperty
    {
        get
        {
            return _privateCrestIsEnabledProperty;
        }
    }
    public bool CrestIsEnabled
    {
        get
        {
            return CrestIsEnabledProperty.GetValue();
        }
        set
        {
            CrestIsEnabledProperty.SetValue(value);
        }
    }
    private readonly Property<Texture2D> _privateFormTextureProperty = new Property<Texture2D>();
    public Property<Texture2D> FormTextureProperty
    {
        get
        {
            return _privateFormTextureProperty;
        }
    }
    public Texture2D FormTexture
    {
        get
        {
            return FormTextureProperty.GetValue();
        }
        set
        {
            FormTextureProperty.SetValue(value);
        }
    }
    private readonly Property<Texture2D> _privateIconTextureProperty = new Property<Texture2D>();
    public Property<Texture2D> IconTextureProperty
    {
        get
        {
            return _privateIconTextureProperty;
        }
    }
    public Texture2D IconTexture
    {
        get
        {
            return IconTextureProperty.GetValue();
        }
        set
        {
            IconTextureProperty.SetValue(value);
        }
    }
    /// <summary>
    /// Set in CreateControls; GoClick checks it for null because the click can come before the data
    /// is loaded.
    /// </summary>
    protected Data.KingdomData _data;

    public KingdomInfoControl():base("Kingdoms/KingdomInfo")
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // The opener must have stored the kingdom under this exact key, since every field below
        // reads from it.
        _data = Data.Get<Data.KingdomData>("KingdomData");
        // A kingdom named "North" with id 12 shows as "North #12".
        KingdomName = _data.Name + " #" + _data.KingdomId;
        // LocationsCount is passed with 0 and "," as formatting arguments, so the population text
        // uses a comma separator.
        Population = Helper.FormatNumberWithSeparator(_data.LocationsCount, 0, ",", false);
        // Each placeholder reads argument 0, giving two-digit day, month and year separated by
        // slashes.
        CreationDate = string.Format("{0:dd}/{0:MM}/{0:yy}", _data.Registered);
        SetImage(IconProperty, DataHelper.GetWonderById(_data.WonderType).WonderMapIcon);
        var userData = _data.King;
        // A missing king, or one with Id below 1, counts as no king. King and Ally then both get
        // the "there is not" text, and the crest stays off.
        if (userData == null || userData.Id < 1)
        {
            King = Language.Bookmarks_Dialog.ThereIsNot;
            Ally = Language.Bookmarks_Dialog.ThereIsNot;
        }
        else
        {
            var allianceData = userData.Alliance;
            King = userData.Name;
            // An alliance with Id below 1 is treated the same as no alliance.
            if (allianceData == null || allianceData.Id < 1)
                Ally = Language.Bookmarks_Dialog.ThereIsNot;
            else
                Ally = "[" + allianceData.Tag + "] " + allianceData.Name;
            // CrestIsEnabled is only ever set to true here. It stays at its default whenever there
            // is no real alliance.
            if (allianceData != null && allianceData.Id >= 1)
            {
                CrestIsEnabled = true;
                InitCrest(allianceData.Gerb);
            }
        }
        // The marker is on only while a kingdom competition is active and this kingdom's id equals
        // the enemy kingdom id.
        MarkerIsEnabled = CoreBase.Game.CompetitionsManager.KingdomCompetitionIsActive && _data.KingdomId == CoreBase.Game.CompetitionsManager.EnemyKingdomId;
    }

    public void GoClick()
    {
        // Panels close before the null check, so the dialog closes even when there is no data to
        // navigate to.
        PanelManager.CloseAll();
        if (_data == null)
            return;
        // Point.Z carries the kingdom id. If the current city's phantom sits in this kingdom, the
        // view goes to the phantom's exact point; otherwise it goes to (256, 512) in that kingdom.
        if (CoreBase.Game.User.CurrentCity.CityPhantom != null && _data.KingdomId == CoreBase.Game.User.CurrentCity.CityPhantom.Point.Z)
            KingdomView_v2.ShowLocation(CoreBase.Game.User.CurrentCity.CityPhantom.Point);
        else
            KingdomView_v2.ShowLocation(new Point(256, 512, _data.KingdomId));
    }

    /// <summary>
    /// Expects exactly four semicolon-separated, non-empty fields in the order
    /// icon;form;color;fourth. Any other shape returns without setting textures, and the fourth
    /// field is only checked for being non-empty.
    /// </summary>
    private void InitCrest(string crest)
    {
        if (string.IsNullOrEmpty(crest))
            return;
        var parts = crest.Split(';');
        if (parts.Length != 4)
            return;
        var iconPart = parts[0];
        var formPart = parts[1];
        var colorPart = parts[2];
        var fourthPart = parts[3];
        if (iconPart.Length <= 0 || formPart.Length <= 0 || (colorPart.Length <= 0 || fourthPart.Length <= 0))
            return;
        // The crest stores zero-based indexes while the dictionaries use one-based keys, so
        // "0;2;1;x" gives icon 1, form 3 and color 2. Convert.ToInt32 throws FormatException on a
        // non-numeric field.
        var iconKey = Convert.ToInt32(iconPart) + 1;
        if (!CoreBase.Game.Dictionary.AllianceCrestsIcons.ContainsKey(iconKey))
        {
            CoreBase.LogWarning("Error - can't find icon key " + iconKey + " in crests collections!");
        }
        else
        {
            var assetId = CoreBase.Game.Dictionary.AllianceCrestsIcons[iconKey].AssetId;
            // The icon texture is set before the color lookup, so a missing color or form key
            // still leaves the icon showing without a form.
            SetImage(IconTextureProperty, assetId);
            var colorKey = Convert.ToInt32(colorPart) + 1;
            if (!CoreBase.Game.Dictionary.AllianceCrestsColors.ContainsKey(colorKey))
            {
                CoreBase.LogWarning("Error - can't find color key " + colorKey + " in crests collections!");
            }
            else
            {
                // Forms are looked up inside the chosen color entry, so the same form index can
                // resolve to a different asset for each color.
                var allianceCrestsColor = (CrestColor)CoreBase.Game.Dictionary.AllianceCrestsColors[colorKey];
                var formKey = Convert.ToInt32(formPart) + 1;
                if (!allianceCrestsColor.Forms.ContainsKey(formKey))
                {
                    CoreBase.LogWarning("Error - can't find form key " + formKey + " in crests collections!");
                }
                else
                {
                    var url = allianceCrestsColor.Forms[formKey].AssetId;
                    SetImage(FormTextureProperty, url);
                }
            }
        }
    }
}
