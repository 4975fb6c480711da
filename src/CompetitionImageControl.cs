/*
 * Shows the banner image of the competition the user has opened, downloading it from the
 * competition's ImageUrl into the bound Icon texture.
 */
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class CompetitionImageControl : DynamicControl
{
    #region Constructors

    public CompetitionImageControl() : base("Competitions/CompetitionImageControl")
    {
    }

    #endregion

    #region Properties

    private readonly Property<Texture2D> _privateIconProperty = new Property<Texture2D>();
    public Property<Texture2D> IconProperty
    {
        get { return _privateIconProperty; }
    }
    public Texture2D Icon
    {
        get { return IconProperty.GetValue(); }
        set { IconProperty.SetValue(value); }
    }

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

    #endregion

    #region Fields

    private CompetitionData _competitionData;

    #endregion

    #region Methods

    protected override void CreateControls()
    {
        base.CreateControls();

        // Read once at creation; if no competition is opened, nothing is loaded and Update is
        // skipped.
        _competitionData = CoreBase.Game.User.CompetitionOpened;
        if (_competitionData == null)
        {
            return;
        }

        // An empty URL skips the download, so Icon keeps whatever it had.
        if (_competitionData.ImageUrl.Length > 0)
        {
            Helper.LoadWebTexture(_competitionData.ImageUrl,
                IconProperty, null, this, true);
        }

        // Update runs right after the download starts, not after it finishes.
        Update();
    }

    #endregion
}
