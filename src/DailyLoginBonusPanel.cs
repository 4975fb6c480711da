/*
 * The reward for entering the game every day: the rewards of each day (the dictionary's
 * LoginAwards) and a button that takes today's reward (act.dlo). The panel closes once the
 * reward is taken.
 */
using System.Linq;

public class DailyLoginBonusPanel : CaptionPanel
{
    private CommonButton _takeButton;

    public DailyLoginBonusPanel()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        Caption = Language.RewardForDailyEntranceToGame_Dialog.Win_Name;

        var background = AddChild(new BackgroundControl());
        background.AddChild(new VBorderSpacingControl());
        var scroll = background.AddChild<Scroll>();
        scroll.AddChild(new SimpleTextBlock(Language.RewardForDailyEntranceToGame_Dialog.EnterGameEveryDayAndGetGiftsForLoyaltyToOdin));
        scroll.AddChild(new SimpleTextBlock(Language.RewardForDailyEntranceToGame_Dialog.RewardForDaysInTheGame) { Bold = true });

        // Each award gives one line: its Id, a dot, then its entries joined by commas. Each entry
        // is shown as its localized description and its value with thousands separators. Null
        // entries are skipped, and the lines are ordered by Id.
        foreach (var award in CoreBase.Game.Dictionary.LoginAwards.Values.OrderBy(a => a.Id))
        {
            var lines = award.List.Where(a => a != null)
                             .Select(a => string.Format("{0} {1}", a.GetLocalizedDescription(), Helper.FormatNumberWithSeparator(a.Value)));
            scroll.AddChild(new SimpleTextBlock(award.Id + ". " + string.Join(", ", lines.ToArray())));
        }

        _takeButton = (CommonButton)background.AddChild(new CommonButton("Common/RedBigButton", Language.Common.Take, true));
        _takeButton.Clicked += TakeClickedHandler;
        background.AddChild(new VBottomBorderSpacingControl());

        // This subscription lasts until Clean, so a panel that is never cleaned keeps receiving
        // the event.
        CoreBase.Game.DailyBonusManager.DailyLoginBonusGetted += DailyLoginBonusGettedHandler;
    }

    public override void Clean()
    {
        // Unsubscribes before base.Clean, so a late confirmation cannot reach a panel that is
        // being torn down.
        CoreBase.Game.DailyBonusManager.DailyLoginBonusGetted -= DailyLoginBonusGettedHandler;
        if (_takeButton != null)
            _takeButton.Clicked -= TakeClickedHandler;
        _takeButton = null;
        base.Clean();
    }

    /// <summary>
    /// Only sends the request. The panel closes later, when the manager confirms success, so a
    /// failed request leaves it open.
    /// </summary>
    private void TakeClickedHandler()
    {
        CoreBase.Server.Game.DailyLognBonusGetAward();
    }

    private void DailyLoginBonusGettedHandler(int bonusId)
    {
        PanelManager.Close(this);
    }
}
