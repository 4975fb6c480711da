using EZData;
using Braredex.Vikings.Server.API.Dictionary;

/// <summary>
/// Shown in an invader lair's dialog instead of the attack buttons when the one condition missing is
/// the clan (the player must join one) or the research of the lair's level; its button leads there.
/// </summary>
public class WorldMonsterLocationNotHasResearchOrClanBlock : DialogControl
{
    public enum BlockType
    {
        Clan,
        Research
    }

    private readonly BlockType _type;
    private readonly Property<string> _privateTextProperty = new Property<string>();
    private readonly Property<string> _privateButtonTextProperty = new Property<string>();

    public WorldMonsterLocationNotHasResearchOrClanBlock(BlockType type)
        : base("World/Monsters/WorldMonsterLocationNotHasResearchOrClanBlock")
    {
        _type = type;
    }

    public Property<string> TextProperty
    {
        get { return _privateTextProperty; }
    }

    public string Text
    {
        get { return TextProperty.GetValue(); }
        set { TextProperty.SetValue(value); }
    }

    public Property<string> ButtonTextProperty
    {
        get { return _privateButtonTextProperty; }
    }

    public string ButtonText
    {
        get { return ButtonTextProperty.GetValue(); }
        set { ButtonTextProperty.SetValue(value); }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        Text = _type == BlockType.Clan
            ? Language.InvadersReport_Dialog.ForAttackInvadersPlayerMustJoinClan
            : Language.InvadersReport_Dialog.ForAttackNeedKnowledge;
        ButtonText = _type == BlockType.Clan ? Language.Common.JoinClan : Language.Common.GoTo;
    }

    public void ButtonClick()
    {
        SoundManager.Instance.PlaySoundByName("click_base", "");
        if (_type == BlockType.Clan)
            PanelManager.Instance.OpenPanel(typeof(AlliancePanel));
        else
            PanelManager.OpenResearches(Data.CityId, MonsterResearch(Data.WorldLocation.Data.Level));
    }

    /// <summary>The research that opens attacks on lairs of the level (1..6).</summary>
    private static ResearchType MonsterResearch(int level)
    {
        switch (level)
        {
            case 1: return ResearchType.MonsterAttackLev1;
            case 2: return ResearchType.MonsterAttackLev2;
            case 3: return ResearchType.MonsterAttackLev3;
            case 4: return ResearchType.MonsterAttackLev4;
            case 5: return ResearchType.MonsterAttackLev5;
            default: return ResearchType.MonsterAttackLev6;
        }
    }
}
