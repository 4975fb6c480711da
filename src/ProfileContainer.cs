/// <summary>
/// Lays out the castle profile. It stores the user statistic, then adds the info, town, hero and
/// alliance blocks in that fixed order, calling a subclass spacing hook before the first block and
/// after each one. Only the info block gets the statistic, and it is resolved through IoCSetup.
/// </summary>
public abstract class ProfileContainer : DynamicControl
{
    private readonly Data.UserStatistic _userStatistic;

    protected abstract void TopSpacing();
    protected abstract void ProfileInfoBlockSpacing();
    protected abstract void TownInfoBlockSpacing();
    protected abstract void ProfileHeroBlockSpacing();
    protected abstract void ProfileAllianceBlockSpacing();


    protected ProfileContainer(Data.UserStatistic userStatistic)
        : base("BuildingsPanel/Castle/ProfileContainer")
    {
        _userStatistic = userStatistic;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        TopSpacing();

        AddChild(IoCSetup.Resolve<ProfileInfoBlock>(_userStatistic));
        ProfileInfoBlockSpacing();

        AddChild(new TownInfoBlock());
        TownInfoBlockSpacing();

        AddChild(new ProfileHeroBlock());
        ProfileHeroBlockSpacing();

        AddChild(new ProfileAllianceBlock());
        ProfileAllianceBlockSpacing();
    }
}
