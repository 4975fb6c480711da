/// <summary>
/// Hero tab for an enemy player: it stores the given user statistics and, when its controls are
/// created, adds top spacing through an overridable hook and then an EnemyPlayerHeroControl for
/// those statistics.
/// </summary>
public class EnemyHeroTabControl : DynamicControl
{
    public Data.UserStatistic UserStatistic;
    
    public EnemyHeroTabControl(Data.UserStatistic userStatistic)
        : base("EmptyControlWithBackground")
    {
        IsFlexibleWidth = IsFlexibleHeight = true;
        UserStatistic = userStatistic;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        AddTopContol();
        AddChild(new EnemyPlayerHeroControl(UserStatistic));
    }

    protected virtual void AddTopContol()
    {
        AddChild(new VBorderSpacingControl(16));
    }

    protected virtual void AddBottomSpacing()
    {
        AddChild(new VBorderSpacingControl(9));
    }
}
