/*
 * Fills the report-mail block for one side of a reinforcement: the sender or the receiver. It
 * shows the player's avatar, name, position and power, plus the escorting hero's level and
 * experience as a progress bar between two level labels. CreateControls takes the user from the
 * supplied party data and then calls UpdateView for the action and hero fields. The side is always
 * passed to the base as a non-attacker.
 */
using Data;
using Braredex.Vikings.Server.API;
using System;
using System.Collections.Generic;

public class ReportMailUserReinforce : ReportMailBattlePartyBlock
{
    /// <summary>
    /// Party data given by the caller; it supplies both the user shown and the hero.
    /// </summary>
    private BattlePartyData _data;
    private Boolean _receiver;

    public ReportMailUserReinforce(BattlePartyData data, Boolean receiver, String prefabName = "UserReinforce") : base(false, prefabName)
    {
        this._data = data;
        this._receiver = receiver;
    }

    private readonly EZData.Property<Int32> _privateLevelProperty = new EZData.Property<Int32>();
    public EZData.Property<Int32> LevelProperty { get { return _privateLevelProperty; } }
    public Int32 Level { get { return LevelProperty.GetValue(); } set { LevelProperty.SetValue(value); } }

    private readonly EZData.Property<String> _privateXpLabelProperty = new EZData.Property<String>();
    public EZData.Property<String> XpLabelProperty { get { return _privateXpLabelProperty; } }
    public String XpLabel { get { return XpLabelProperty.GetValue(); } set { XpLabelProperty.SetValue(value); } }

    private readonly EZData.Property<String> _privateXpProperty = new EZData.Property<String>();
    public EZData.Property<String> XpProperty { get { return _privateXpProperty; } }
    public String Xp { get { return XpProperty.GetValue(); } set { XpProperty.SetValue(value); } }

    private readonly EZData.Property<Int32> _privateReinforceCountProperty = new EZData.Property<Int32>();
    public EZData.Property<Int32> ReinforceCountProperty { get { return _privateReinforceCountProperty; } }
    public Int32 ReinforceCount { get { return ReinforceCountProperty.GetValue(); } set { ReinforceCountProperty.SetValue(value); } }

    private readonly EZData.Property<String> _privateHeroCaptionTextProperty = new EZData.Property<String>();
    public EZData.Property<String> HeroCaptionTextProperty { get { return _privateHeroCaptionTextProperty; } }
    public String HeroCaptionText { get { return HeroCaptionTextProperty.GetValue(); } set { HeroCaptionTextProperty.SetValue(value); } }

    private readonly EZData.Property<String> _privateHeroNameProperty = new EZData.Property<String>();
    public EZData.Property<String> HeroNameProperty { get { return _privateHeroNameProperty; } }
    public String HeroName { get { return HeroNameProperty.GetValue(); } set { HeroNameProperty.SetValue(value); } }

    private readonly EZData.Property<Boolean> _privateHeroExistsProperty = new EZData.Property<Boolean>();
    public EZData.Property<Boolean> HeroExistsProperty { get { return _privateHeroExistsProperty; } }
    public Boolean HeroExists { get { return HeroExistsProperty.GetValue(); } set { HeroExistsProperty.SetValue(value); } }

    private readonly EZData.Property<Int32> _privateHeroLevelProperty = new EZData.Property<Int32>();
    public EZData.Property<Int32> HeroLevelProperty { get { return _privateHeroLevelProperty; } }
    public Int32 HeroLevel { get { return HeroLevelProperty.GetValue(); } set { HeroLevelProperty.SetValue(value); } }

    private readonly EZData.Property<Single> _privateScrollValueFirstProperty = new EZData.Property<Single>();
    public EZData.Property<Single> ScrollValueFirstProperty { get { return _privateScrollValueFirstProperty; } }
    public Single ScrollValueFirst { get { return ScrollValueFirstProperty.GetValue(); } set { ScrollValueFirstProperty.SetValue(value); } }

    private readonly EZData.Property<Single> _privateScrollValueSecondProperty = new EZData.Property<Single>();
    public EZData.Property<Single> ScrollValueSecondProperty { get { return _privateScrollValueSecondProperty; } }
    public Single ScrollValueSecond { get { return ScrollValueSecondProperty.GetValue(); } set { ScrollValueSecondProperty.SetValue(value); } }

    private readonly EZData.Property<String> _privateLevelFirstProperty = new EZData.Property<String>();
    public EZData.Property<String> LevelFirstProperty { get { return _privateLevelFirstProperty; } }
    public String LevelFirst { get { return LevelFirstProperty.GetValue(); } set { LevelFirstProperty.SetValue(value); } }

    private readonly EZData.Property<String> _privateLevelSecondProperty = new EZData.Property<String>();
    public EZData.Property<String> LevelSecondProperty { get { return _privateLevelSecondProperty; } }
    public String LevelSecond { get { return LevelSecondProperty.GetValue(); } set { LevelSecondProperty.SetValue(value); } }

    private readonly EZData.Property<String> _privateLevelCenterProperty = new EZData.Property<String>();
    public EZData.Property<String> LevelCenterProperty { get { return _privateLevelCenterProperty; } }
    public String LevelCenter { get { return LevelCenterProperty.GetValue(); } set { LevelCenterProperty.SetValue(value); } }

    private readonly EZData.Property<String> _privateHeroTextProperty = new EZData.Property<String>();
    public EZData.Property<String> HeroTextProperty { get { return _privateHeroTextProperty; } }
    public String HeroText { get { return HeroTextProperty.GetValue(); } set { HeroTextProperty.SetValue(value); } }
    /// <summary>
    /// _user must be set from the data before AddAvatar and the name, position and power lines,
    /// which read it.
    /// </summary>
    protected override void CreateControls()
    {
        base.CreateControls();

        this._user = this._data.User;

        AddAvatar();

        UpdateView();

        Nickname = DataHelper.GetUserName(this._user);
        this.Position = this._user.Location.Point;

        PowerLabel = Language.Stronghold_Dialog.Power;
        Power = Helper.FormatNumberWithSeparator(this._user.PowerTotal);

        // Heading for the hero section, made of the localized word followed by a colon.
        HeroText = String.Format("{0}:", Language.Common.Hero);
    }

    /// <summary>
    /// The action label depends on direction and side. For a ToTarget reinforcement the receiver
    /// reads "received" and the sender "sent". For the other direction the receiver reads "troop
    /// left from" and the sender "troop returned to". When there is no hero, the hero fields stay
    /// unset and Message shows that the hero is missing.
    /// </summary>
    protected virtual void UpdateView()
    {
        if (this.Reinforce.Direction == ReinforceDirection.ToTarget)
        {
            ActionText = _receiver ? Language.ReportsMoreDetailed_Dialogs.ReceivedReinforcement : Language.ReportsMoreDetailed_Dialogs.SentReinforcement;
        }
        else
        {
            ActionText = _receiver ? Language.ReportsMoreDetailed_Dialogs.TroopLeftFrom : Language.ReportsMoreDetailed_Dialogs.TroopReturnedTo;
        }

        HeroCaptionText = Language.ReportsMoreDetailed_Dialogs.Hero;

        this._hero = this._data.Hero;
        this.HeroExists = this._hero != null;
        if (this._hero != null)
        {
            AddHeroAvatar();

            HeroName = this._hero.Name;
            HeroLevel = this._hero.Level;

            XpLabel = Language.Common.Experience;
            // Total experience is shown with separators, followed by the amount just gained in
            // parentheses without separators.
            Xp = Helper.FormatNumberWithSeparator(this._hero.Xp) + "(" + this._hero.ReceiveXp + ")";

            var heroLevels = CoreBase.Game.Dictionary.HeroLevels;

            // Uses the experience of the next level's entry as the bar's full value. If there is
            // no next entry, it falls back to the entry keyed by the dictionary's count. This
            // works as long as levels are keyed from 1 up to that count.
            var maxXpForLevel = heroLevels.ContainsKey(this._hero.Level + 1) ? heroLevels[this._hero.Level + 1].Xp : heroLevels[heroLevels.Count].Xp;
            // The cast to Single comes before the division, so the ratio is not truncated. For
            // example, 450 XP against a next level needing 1000 gives 0.45.
            ScrollValueFirst = (Single)this._hero.Xp / maxXpForLevel;
            ScrollValueSecond = 0;

            // For example, with 30 level entries a level-5 hero gets labels for levels 5 and 6.
            // Once level + 1 reaches the entry count, the max-level text is used instead.
            if ((this._hero.Level + 1) < heroLevels.Count)
            {
                // The number is appended directly to the localized word with no added separator.
                LevelFirst = Language.ReportsMoreDetailed_Dialogs.Level + this._hero.Level;
                LevelSecond = Language.ReportsMoreDetailed_Dialogs.Level + (this._hero.Level + 1);
            }
            else
            {
                SetMaxLevelText();
            }
        }
        else
        {
            Message = Language.ReportsMoreDetailed_Dialogs.HeroIsMissing;
        }
    }

    /// <summary>
    /// At the top levels the left label is blank and the right label shows the highest level
    /// number, equal to the entry count.
    /// </summary>
    protected virtual void SetMaxLevelText()
    {
        var heroLevels = CoreBase.Game.Dictionary.HeroLevels;
        LevelFirst = String.Empty;
        LevelSecond = Language.ReportsMoreDetailed_Dialogs.Level + heroLevels.Count;
    }
}
