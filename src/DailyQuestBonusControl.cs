using UnityEngine;
using EZData;

/// <summary>
/// The body of DailyQuestBonusDialog, the info of a daily competition (other than the dragon one,
/// which has MonsterDailyQuestBonusControl): its description in the current language, its icon and
/// the time left, read from the dialog's "competition" data. Opened without a competition
/// (PanelManager.OpenDailyQuestInfo), it stays empty.
/// </summary>
public class DailyQuestBonusControl : DynamicControl
{
    CompetitionData _competitionData;
    #region Binding props
    readonly Property<string> _privateTimeTextProperty = new Property<string>(); public Property<string> TimeTextProperty { get { return _privateTimeTextProperty; } } public string TimeText { get { return TimeTextProperty.GetValue(); } set { TimeTextProperty.SetValue(value); } }

    readonly Property<Texture2D> _privateItemIconProperty = new Property<Texture2D>(); public Property<Texture2D> ItemIconProperty { get { return _privateItemIconProperty; } }

    readonly Property<string> _privateTitleProperty = new Property<string>(); public Property<string> TitleProperty { get { return _privateTitleProperty; } } public string Title { get { return TitleProperty.GetValue(); } set { TitleProperty.SetValue(value); } }
    #endregion

    public DailyQuestBonusControl() : base("Quest/CompetitionInfo")
    { }

    protected override void CreateControls()
    {
        base.CreateControls();
        _competitionData = Data.Get<CompetitionData>("competition");
        if (_competitionData == null) return;

        Title = _competitionData.Description.ContainsKey(LanguageInitializer.currentLang) ? _competitionData.Description[LanguageInitializer.currentLang] : "LOCALIZATION IS EMPTY FOR LANGUAGE " + LanguageInitializer.currentLang;
        TimeText = Helper.SecondsToString(_competitionData.RemainingTime, " ");
        if (_competitionData.IconUrl.Length > 0)
            Helper.LoadWebTexture(_competitionData.IconUrl, ItemIconProperty, null, this);
    }

    protected override void FrameUpdate()
    {
        base.FrameUpdate();
        if (_competitionData == null) return;
        TimeText = Helper.SecondsToString(_competitionData.RemainingTime, " ");
    }
}
