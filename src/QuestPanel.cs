/// <summary>
/// A captioned quest-details window. It resolves its helper in CreateControls, then adds a
/// background with top border, quest info and bottom border in that order. Subclasses can override
/// AddQuestInfo, whose base version fills Scroll with description, spacing and award block. Scroll
/// stays null until then.
/// </summary>
public class QuestPanel : CaptionPanel
{
	IQuestPanelHelper _helper;

	public QuestPanel()
		: base()
	{ }

    protected Scroll Scroll { get; private set; }

	protected override void CreateControls()
	{
		base.CreateControls();

		_helper = IoCSetup.Resolve<IQuestPanelHelper>();

		Caption = Language.Quests_Dialog.Connected_Win_Name;

		DynamicControl background = AddChild(new BackgroundControl());

		_helper.AddTopBorder(background);
        
        AddQuestInfo(background);
        
		_helper.AddBottomBorder(background);
	}

    protected virtual void AddQuestInfo(DynamicControl layout)
    {
        Scroll = layout.AddChild<Scroll>();
        _helper.AddDescription(Scroll);
        _helper.AddSpacing(Scroll);
        Scroll.AddChild(IoCSetup.Resolve<QuestAwardBlock>());
    }
}
