/*
 * Builds and owns the game's top-level HUD panels and buttons, exposing each through a property.
 * The constructor creates them, makes the load screen visible and registers most of them in
 * ControlList. Init is a coroutine that initializes them in batches across frames. CloseAllWindow
 * and CloseAllOpenedPanels hide controls by clearing Visible.
 */
using System.Collections;
using System.Collections.Generic;
using Veltelix;

public class Ui : EZData.Context
{
    /// <summary>
    /// Controls hidden by CloseAllWindow and initialized by Init's loop. BookmarksPanel, LeftPanel,
    /// BoostButton, MapButton and both ResourcesPanel instances are not in it.
    /// </summary>
    public readonly List<Control> ControlList      = new List<Control>();
    /// <summary>
    /// Hidden as a whole by CloseAllOpenedPanels.
    /// </summary>
    public readonly List<Control> OpenPanelsList = new List<Control>();

    public Ui()
    {
        Common = new CommonPanel();
		BottomPanel = new BottomPanel();
        // UpPanel comes from the IoC container, so the registered type decides which UpPanel
        // subclass is used.
        UpPanel = IoCSetup.Resolve<UpPanel>();
        ResourcesPanel = new ResourcesPanel();
        NotificationsWidget = new NotificationsWidget();
        BankPanelHelper = new BankPanelHelper();
        BookmarksPanel = new BookmarksPanel();
        ItemsPanel = new ItemsPanel();
        TrainPanel = new TrainPanel();
        LoadScreenPanel = new LoadScreenPanel();
        // Made visible here, before Init runs.
        LoadScreenPanel.Visible = true;
        // A second ResourcesPanel instance, separate from the ResourcesPanel property above.
        Resources = new ResourcesPanel();
        ProgressWidget = new ProgressWidget();
        Waiting = new WaitingPanel();
        NewHeroLevel = new NewHeroLevelPanel();

        Master = new MasterWidget();

        LeftPanel = new LeftPanel();
        BoostButton = new BoostButton();
        ForeignMarchButton = new ForeignMarchButton();
        AllianceHelpButton = new AllianceHelpButton();
        UserMarchButton = new UserMarchButton();
        UserCampButton = new UserCampButton();
        MapButton = new MapButton();

        InputBlockerPanel = new InputBlockerPanel();

        KingdomMapLoadingBar = new KingdomMapLoadingBar();

        // This order sets both the Init order and the batch boundaries; InputBlockerPanel is
        // initialized first.
        ControlList.Add(InputBlockerPanel);
        ControlList.Add(UpPanel);
        ControlList.Add(BottomPanel);
        ControlList.Add(Common);
        ControlList.Add(NotificationsWidget);
        ControlList.Add(BankPanelHelper);
        ControlList.Add(ItemsPanel);
        ControlList.Add(TrainPanel);
        ControlList.Add(LoadScreenPanel);
        ControlList.Add(ProgressWidget);
        ControlList.Add(Waiting);
        ControlList.Add(Master);
        ControlList.Add(NewHeroLevel);
        ControlList.Add(ForeignMarchButton);
        ControlList.Add(AllianceHelpButton);
        ControlList.Add(UserMarchButton);
        ControlList.Add(UserCampButton);
        ControlList.Add(KingdomMapLoadingBar);
    }

    public CommonPanel Common { get; private set; }
    public ResourcesPanel ResourcesPanel { get; private set; }
    public UpPanel UpPanel { get; private set; }
    public BottomPanel BottomPanel { get; private set; }
    public NotificationsWidget NotificationsWidget { get; private set; }
    public BookmarksPanel BookmarksPanel { get; private set; }
    public ItemsPanel ItemsPanel { get; private set; }
    public TrainPanel TrainPanel { get; private set; }
    public LoadScreenPanel LoadScreenPanel { get; private set; }
    public ResourcesPanel Resources { get; private set; }
    public ProgressWidget ProgressWidget { get; private set; }
    public WaitingPanel Waiting { get; private set; }
    public MasterWidget Master { get; private set; }
    public LeftPanel LeftPanel { get; private set; }
    public BoostButton BoostButton { get; private set; }
    public ForeignMarchButton ForeignMarchButton { get; private set; }
    public AllianceHelpButton AllianceHelpButton { get; private set; }
    public UserMarchButton UserMarchButton { get; private set; }
    public UserCampButton UserCampButton { get; private set; }
    public MapButton MapButton { get; private set; }
    public NewHeroLevelPanel NewHeroLevel { get; private set; }
    public InputBlockerPanel InputBlockerPanel { get; private set; }
    public BankPanelHelper BankPanelHelper { get; private set; }
    public KingdomMapLoadingBar KingdomMapLoadingBar { get; private set; }

    public void CloseAllWindow()
    {
        for(var i = 0; i < ControlList.Count; ++i)
            ControlList[i].Visible = false;
    }

    public void CloseAllOpenedPanels()
    {
        for(var i = 0; i < OpenPanelsList.Count; ++i)
            OpenPanelsList[i].Visible = false;
    }

    /// <summary>
    /// Must be driven as a coroutine. ResourcesPanel, LeftPanel and BoostButton each get one frame.
    /// The 18 listed controls then yield after indices 0, 3, 6, 9, 12 and 15, six more frames.
    /// NewHeroLevel is hidden only after its own Init.
    /// </summary>
    public IEnumerator Init()
    {
        ResourcesPanel.Init();
        yield return null;
        LeftPanel.Init();
        yield return null;
        BoostButton.Init();
        yield return null;
        for(var i = 0; i < ControlList.Count; ++i)
        {
            var control = ControlList[i];
            control.Init();
            if (i % 3 == 0)
                yield return null;
        }
        NewHeroLevel.Visible = false;
    }
}
