/*
 * Keeps a stack of UI panels and dialogs on one scene object, and offers static shortcuts that
 * fill a PanelData and open each screen or build a mail report layout. OpenPanel pushes and
 * creates a panel, then after a frame or time delay OpenPanelCallback shows it; for a full panel
 * it also cleans and deactivates what lies beneath. Back and Close pop or remove panels, recreate
 * any cleaned panels that become uncovered, and clean the departing panel a few frames later.
 * Update recomputes the GUI scale whenever the screen size changes and relays per-frame events to
 * listeners.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Core.Scripts.Helpers;
using Assets.Core.Scripts.Helpers.ReportBonuses;
using Assets.Scripts.Prefabs.UI.MailSystem.Related.OldReport.MailSystem.ReportMail.ReportDetails;
using Data;
using DictionaryInfo;
using Dialogs;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;
using Screen = UnityEngine.Screen;

/// <summary>
/// Because of ExecuteInEditMode, the constructor, Awake, Update and LateUpdate also run in the
/// editor. _panels is the stack: the bottom is index 0 and the active panel is the last entry.
/// Panels cleaned beneath a full panel stay in the list so they can be recreated later. PanelCount
/// is a separate counter that feeds OrderIndex. It rises in OpenPanel and falls only in
/// DecreasePanelCount.
/// </summary>
[ExecuteInEditMode]
public class PanelManager : MonoBehaviour
{
    /// <summary>
    /// Design width in UI units. UpdateGUIScale divides the screen width by it, so a
    /// 1536-pixel-wide screen gives Scale 2. PanelRect and FullRect are expressed in these units.
    /// </summary>
    public const int BaseWidth = 768;

    /// <summary>
    /// Frame count passed to Helper.WaitFrame before OpenPanelCallback runs when OpenPanel gets a
    /// negative delay. It is static and writable, so a change applies to every later open.
    /// </summary>
    public static int DefaultControlShowFrameDelay = 2;
    /// <summary>
    /// Frame count passed to Helper.WaitFrame before a backed or closed panel is cleaned and before
    /// recreated panels are shown. CloseInternal's recreate branch uses a literal 3 for its clean
    /// instead.
    /// </summary>
    public static int DefaultControlHideFrameDelay = 2;

    /// <summary>
    /// Resolved once when the class's static fields are initialised, so the IMailReportHelper
    /// registration must exist before PanelManager is first touched. The report builders below use
    /// it for images, spacing and alliance blocks.
    /// </summary>
    protected static IMailReportHelper mailReportHelper = IoCSetup.Resolve<IMailReportHelper>();

    /// <summary>
    /// Holds characters with codes 1 through 255 once Awake has built it. It stays null when
    /// RebuildFonts is not assigned.
    /// </summary>
    private string _requestString = null;

    /// <summary>
    /// Panel stack in opening order. Entries leave it only through CleanPanel or the explicit
    /// Remove calls in BackInternal and CloseInternal.
    /// </summary>
    private readonly List<DynamicPanel> _panels = new List<DynamicPanel>();

    /// <summary>
    /// Last screen size UpdateScale saw. Both start at 0, so the first Update on a non-empty screen
    /// always computes the scale and raises ScreenSizeChanged.
    /// </summary>
    private int _width;
    private int _height;

    /// <summary>
    /// Frame numbers at which Update and LateUpdate last ran their bodies. Each body runs at most
    /// once per frame number, even if the method is invoked more than once in a frame.
    /// </summary>
    private int _frameUpdateCount;
    private int _frameLateUpdateCount;

    /// <summary>
    /// OpenPanelCallback reads this through the static Instance, not through the object that opened
    /// the dialog, when it decides whether to start a dialog's show tween.
    /// </summary>
    public bool EnableShowTween = true;

    /// <summary>
    /// Height of the top panel in design units, limited to 0..200 in the inspector. PanelRect
    /// multiplies it by Scale to subtract it from the screen height, and uses its negative as the
    /// rect's y.
    /// </summary>
    [Range(0, 200)]
    public int UpPanelHeight = 54;
    /// <summary>
    /// Alternative top heights, each limited to 0..200 in the inspector. PanelRect reads only
    /// UpPanelHeight and UpPanelOffset, so changing these does not move that rect.
    /// </summary>
    [Range(0, 200)]
    public int LargeUpPanelHeight = 145;
    [Range(0, 200)]
    public int OutdoorUpPanelHeight = 135;
    [Range(0, 200)]
    public int OutdoorFullscreenUpPanelHeight = 84;

    /// <summary>
    /// Shifts PanelRect downward: the rect's y is -UpPanelHeight + UpPanelOffset, so 54 and 10 give
    /// -44.
    /// </summary>
    [Range(0, 50)]
    public int UpPanelOffset;

    [Range(0, 200)]
    public int BottomPanelHeight = 118;

    /// <summary>
    /// Root of the UI hierarchy. UpdateGUIScale writes Scale into its localScale, so it must be
    /// assigned before the first Update sees a screen size.
    /// </summary>
    public GameObject BaseNguiObject;
    public GameObject UpPanel;
    public GameObject BottomPanel;
    /// <summary>
    /// Fonts that Awake asks to put characters 1..255 into their textures. Leaving the field null
    /// skips the step.
    /// </summary>
    public Font[] RebuildFonts;

    /// <summary>
    /// Runs when Unity constructs the component, in edit mode too. It sets Scale to 1 until the
    /// first Update and makes this object the static Instance, so the most recently constructed
    /// PanelManager is the one every static helper uses.
    /// </summary>
    public PanelManager()
    {
        Scale = 1f;
        Instance = this;
    }

    /// <summary>
    /// Raised by UpdateScale after Scale and BaseNguiObject's scale have been set for the new
    /// screen size, so listeners read the updated values.
    /// </summary>
    public event EmptyHandler ScreenSizeChanged;
    /// <summary>
    /// Raised from Update after any scale change, at most once per frame number.
    /// </summary>
    public event EmptyHandler FrameUpdate;
    public event EmptyHandler FrameLateUpdate;
    /// <summary>
    /// Raised by CloseAllInternal once the list is empty. It is not raised when the last panel
    /// leaves through Back or Close.
    /// </summary>
    public event EmptyHandler PanelAllClosed;
    /// <summary>
    /// Raised when a panel becomes visible. This happens on first open through OpenPanelCallback,
    /// and again when Back or Close recreates a cleaned panel.
    /// </summary>
    public event ParameterHandler<DynamicControl> PanelOpened;
    /// <summary>
    /// Raised by CleanPanel, and also by OpenPanelCallback for panels cleaned beneath a new full
    /// panel. A listener therefore receives it for panels that stay on the stack and may be shown
    /// again.
    /// </summary>
    public event ParameterHandler<DynamicControl> PanelClosed;
    /// <summary>
    /// Only OutdoorFullscreen raises this, passing both arguments through unchanged.
    /// </summary>
    public event Parameter2Handler<bool, bool> OutdoorFullscreenChanged;
    /// <summary>
    /// The argument tells listeners whether, after the pending change, no full panel will cover the
    /// scene. It comes from IsSceneVisible or one of the IsSceneWillVisible helpers.
    /// </summary>
    public event ParameterHandler<bool> PanelWillChange;
    /// <summary>
    /// Raised only by BackInternal for a user back, before the panel is asked to handle it.
    /// CloseAll and Close never raise it.
    /// </summary>
    public event EmptyHandler BackPressed;

    /// <summary>
    /// Set by the constructor. Every static helper calls through it, so a NullReferenceException
    /// follows if no PanelManager has been constructed.
    /// </summary>
    public static PanelManager Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// Set in Awake from the object tagged PanelsRoot. It stays null when no such object exists,
    /// yet UpdatePanelsWithLoadScreen dereferences it.
    /// </summary>
    public Transform PanelsRoot
    {
        get;
        private set;
    }

    /// <summary>
    /// Design-to-screen ratio. It is 1 until the first size change is seen, 0.835 for a
    /// 640-pixel-wide screen, and Screen.width / 768 otherwise.
    /// </summary>
    public float Scale
    {
        get;
        private set;
    }
    /// <summary>
    /// Area below the top panel, in design units. The height is (Screen.height -
    /// UpPanelHeight*Scale) / Scale. For example, a 2048-pixel screen at Scale 2 with UpPanelHeight
    /// 54 gives (2048 - 108) / 2 = 970.
    /// </summary>
    public Rect PanelRect
    {
        get
        {
            var extraHeight = Screen.height - (UpPanelHeight * Scale);
            extraHeight /= Scale;
            return new Rect(0, -UpPanelHeight + UpPanelOffset, BaseWidth, extraHeight);
        }
    }

    /// <summary>
    /// Whole screen in design units, with the height truncated to an int: 2048 pixels at Scale 2
    /// gives 1024, and 1000 pixels at 1.40625 gives 711.
    /// </summary>
    public Rect FullRect
    {
        get
        {
            return new Rect(0, 0, BaseWidth, (int)(Screen.height / Scale));
        }
    }

    /// <summary>
    /// Data of the panel just below the active one, or null with fewer than two entries. It copies
    /// the list to an array first, so each read allocates; GetPrevPanel reaches the same entry
    /// without copying.
    /// </summary>
    public PanelData PreviousData
    {
        get
        {
            if (_panels.Count < 2)
            {
                return null;
            }

            DynamicPanel[] panels = _panels.ToArray();
            return panels[panels.Length - 2].Data;
        }
    }

    /// <summary>
    /// Top of the stack, meaning the last list entry, or null when the list is empty. BackWithAlert
    /// and CloseAlerts re-read it after every pop.
    /// </summary>
    public DynamicPanel ActivePanel
    {
        get
        {
            return (_panels.Count < 1 ? null : _panels[_panels.Count - 1]);
        }
    }

    /// <summary>
    /// Incremented in OpenPanel and given to the new panel as OrderIndex. It falls through
    /// DecreasePanelCount, which never lets it go below zero.
    /// </summary>
    public int PanelCount
    {
        get;
        private set;
    }

    /// <summary>
    /// True while the list holds any entry, including cleaned panels kept beneath a full panel and
    /// panels not yet created.
    /// </summary>
    public bool IsAnyPanelVisible
    {
        get
        {
            return _panels.Count != 0;
        }
    }

    /// <summary>
    /// Walks from the top. A not-created entry met before any full panel gives true, dialogs are
    /// skipped, and the first created full panel gives false. An empty list, or one holding only
    /// dialogs, gives true. Example: [full panel A, dialog B] gives false once A is created, and
    /// [dialog B] alone gives true.
    /// </summary>
    public bool IsSceneVisible
    {
        get
        {
            for (int i = _panels.Count - 1; i >= 0; i--)
            {
                var panel = _panels[i];
                if(!panel.IsCreated)
                {
                    return true;
                }

                if(panel is DynamicDialog)
                {
                    continue;
                }

                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// True from OpenPanel until OpenPanelCallback runs. While it is true, further OpenPanel calls
    /// are dropped, not queued. ShowError clears it so its own dialog is not dropped.
    /// </summary>
    public bool IsPanelOpening { get; set; }

    /// <summary>
    /// Searches from the bottom, so when two entries match it returns the older one. It returns
    /// null when none match.
    /// </summary>
    public T GetPanel<T>() where T : DynamicPanel
    {
        for (int i = 0; i < _panels.Count; i++)
        {
            if(_panels[i] is T)
            {
                return _panels[i] as T;
            }
        }

        return null;
    }

    /// <summary>
    /// Same entry as PreviousData's panel, the one just below the top, without copying the list. It
    /// returns null with fewer than two entries.
    /// </summary>
    public DynamicPanel GetPrevPanel()
    {
        return _panels.Count > 1 ? _panels[_panels.Count - 2] : null;
    }
    
    /// <summary>
    /// Live list count, as opposed to the separately kept PanelCount.
    /// </summary>
    public int GetPanelsCount()
    {
        return _panels.Count;
    }
    
    /// <summary>
    /// Pushes a panel of the given type, creates it at once, and defers showing it to
    /// OpenPanelCallback. Only one open can be pending. When openDelay is negative the callback
    /// waits DefaultControlShowFrameDelay frames; otherwise it waits that many seconds. A null data
    /// is replaced with an empty PanelData, so Create always receives one.
    /// </summary>
    public void OpenPanel(System.Type panelType, PanelData data = null, float openDelay = -1)
    {
        KingdomView_v2.ToggleOffMarchTracking();
        CoreBase.LogVerbose("PanelManager.OpenPanel: type={0}, isOpening={1}", panelType, IsPanelOpening);
        // A second request made before the pending one is shown is only logged and discarded.
        if (IsPanelOpening)
        {
            return;
        }

        KeyboardWrapper.Instance.Hide();
        
        // Activator needs a public parameterless constructor. A type that is not a DynamicPanel
        // yields null, and the request ends before IsPanelOpening is set, so later opens still
        // work.
        var panel = System.Activator.CreateInstance(panelType) as DynamicPanel;
        if(panel == null)
        {
            CoreBase.LogError("Failed to create panel instance: {0}", panelType);
            return;
        }
        
        IsPanelOpening = true;

        // The panel goes on top before Create runs, so UpdatePanelsWithLoadScreen and
        // IsSceneVisible below already count it.
        PanelCount++;
        _panels.Add(panel);
        panel.OrderIndex = PanelCount;

        UpdatePanelsWithLoadScreen();
        // Only a dialog can report true here. Opening a full panel always announces that the scene
        // will be covered.
        FirePanelWillChange(panel is DynamicDialog && IsSceneVisible);

        // Set for the duration of the open. Only the full-panel path of OpenPanelCallback sets it
        // back to false.
        UIPanel.CacheFind = true;
        if (data == null)
        {
            data = new PanelData();
        }

        // Create runs immediately. Making the panel visible, raising PanelOpened and cleaning what
        // lies beneath it all happen later in OpenPanelCallback.
        panel.Create(data);

        // The callback captures the panel rather than reading the stack top later, so it acts on
        // this panel even if the top has changed by then.
        if(openDelay < 0)
        {
            Helper.WaitFrame(DefaultControlShowFrameDelay, () =>
            {
                OpenPanelCallback(panel);
            });
        }
        else
        {
            Helper.Wait(openDelay, () =>
            {
                OpenPanelCallback(panel);
            });
        }
    }

    /// <summary>
    /// Only forwards both flags to OutdoorFullscreenChanged listeners; no panel state changes here.
    /// </summary>
    public void OutdoorFullscreen(bool isFullscreen, bool forced)
    {
        if(OutdoorFullscreenChanged != null)
        {
            OutdoorFullscreenChanged(isFullscreen, forced);
        }
    }

    /// <summary>
    /// Keeps PanelsRoot's active state in step with the load screen, and applies it once
    /// immediately. It needs PanelsRoot and Ngui.gui, so call it after Awake. Calling it twice
    /// subscribes the handler twice.
    /// </summary>
    public void Init()
    {
        Ngui.gui.LoadScreenPanel.VisibleChanged += UpdatePanelsWithLoadScreen;
        UpdatePanelsWithLoadScreen();
    }

    /// <summary>
    /// Decides whether PanelsRoot is active. With the load screen hidden, the root is always
    /// active, and panels are refreshed only when the root has just come back from inactive. With
    /// the load screen visible, the root stays active only if some panel is Topmost. It runs on
    /// every open, back and close, and on each load screen visibility change.
    /// </summary>
    private void UpdatePanelsWithLoadScreen()
    {
        if (Ngui.gui.LoadScreenPanel.Visible == false)
        {
            // spActive is true when the root was inactive before this call; only that transition
            // leads to the refresh loop below.
            var spActive = PanelsRoot.gameObject.activeInHierarchy == false;
            PanelsRoot.gameObject.SetActive(true);

            // The root was already active, so there is nothing to refresh.
            if (spActive == false)
            {
                return;
            }

            // Each non-null, created panel gets Update after the root is reactivated; null and
            // not-created entries are skipped.
            for (int i = 0; i < _panels.Count; i++)
            {
                var panel = _panels[i];
                if (panel == null || panel.IsCreated == false)
                {
                    continue;
                }

                panel.Update();
            }
            return;
        }

        // Load screen visible: the scan stops at the first Topmost panel. With no Topmost panel,
        // or an empty list, the whole root is deactivated.
        bool show = false;
        for (int i = 0; i < _panels.Count; i++)
        {
            var panel = _panels[i];
            if (panel == null)
            {
                continue;
            }

            show |= panel.Topmost;
            if (show)
            {
                break;
            }
        }

        PanelsRoot.gameObject.SetActive(show);
    }

    /// <summary>
    /// Entry directly below the given panel. It returns null when the panel is not in the list
    /// (index -1) or is the bottom entry (index 0).
    /// </summary>
    public DynamicPanel GetPrevSiblingPanel(DynamicPanel panel)
    {
        var index = _panels.IndexOf(panel);
        if(index <= 0)
        {
            return null;
        }

        return _panels[index - 1];
    }

    /// <summary>
    /// Runs in edit mode as well. The font step requests every character with codes 1 to 255 (code
    /// 0 is left out) in each listed font, once per Awake.
    /// </summary>
    private void Awake()
    {
        var panelsRootObject = GameObject.FindGameObjectWithTag("PanelsRoot");
        if(panelsRootObject)
        {
            PanelsRoot = panelsRootObject.transform;
        }
        
        if (RebuildFonts != null)
        {
            var stringBuilder = new System.Text.StringBuilder();
            for (int i = 1; i < 0x100; i++)
            {
                stringBuilder.Append((char)i);
            }
            _requestString = stringBuilder.ToString();
            foreach (Font font in RebuildFonts)
            {
                font.RequestCharactersInTexture(_requestString);
            }   
        }
        // Called on every Awake, after the font requests.
        PreferableSizeFunctions.CompileFunctions();
    }

    /// <summary>
    /// The frame guard lets the body run once per Time.frameCount. Scale is refreshed before
    /// FrameUpdate fires, so listeners see the current value.
    /// </summary>
    private void Update()
    {
        if (Time.frameCount == _frameUpdateCount)
        {
            return;
        }

        _frameUpdateCount = Time.frameCount;

        UpdateScale();
        if(FrameUpdate != null)
        {
            FrameUpdate();
        }
    }

    /// <summary>
    /// Same once-per-frame guard as Update, but with its own counter, so Update and LateUpdate in
    /// the same frame both run.
    /// </summary>
    private void LateUpdate()
    {
        if (Time.frameCount == _frameLateUpdateCount)
        {
            return;
        }

        _frameLateUpdateCount = Time.frameCount;
        if (FrameLateUpdate != null)
        {
            FrameLateUpdate();
        }
    }

    /// <summary>
    /// Does nothing while the screen size matches the cached pair. On any change it stores the new
    /// size, recomputes Scale and raises ScreenSizeChanged, in that order.
    /// </summary>
    private void UpdateScale()
    {
        if (_height == Screen.height && _width == Screen.width)
        {
            return;
        }

        _height = Screen.height;
        _width = Screen.width;

        UpdateGUIScale();
        FireScreenSizeChanged();
    }

    private void FireScreenSizeChanged()
    {
        if(ScreenSizeChanged != null)
        {
            ScreenSizeChanged();
        }
    }

    /// <summary>
    /// A screen exactly 640 pixels wide gets the fixed factor 0.835 instead of 640 / 768 ≈ 0.833.
    /// Every other width uses the ratio, for example 1080 / 768 = 1.40625 and 1536 / 768 = 2.
    /// </summary>
    private void UpdateGUIScale()
    {
        if (Screen.width == 640)
        {
            Scale = 0.835f;
        }
        else
        {
            Scale = Screen.width / (float)BaseWidth;
        }

        // The same factor is applied on all three axes, so BaseNguiObject scales uniformly.
        BaseNguiObject.transform.localScale = new Vector3(Scale, Scale, Scale);
    }

    /// <summary>
    /// Pops with BackInternal(false) until the list is empty. That path asks each panel to close,
    /// cleans it at once and removes it from the list, so no frame delays are involved and
    /// PanelAllClosed fires synchronously afterwards.
    /// </summary>
    private void CloseAllInternal()
    {
        CoreBase.LogVerbose("PanelManager.CloseAll");

        while (_panels.Count > 0)
        {
            BackInternal(false);    
        }

        if(PanelAllClosed != null)
        {
            PanelAllClosed();
        }
    }

    /// <summary>
    /// Pops the active panel. The panel may handle the request itself and stay. Otherwise it is
    /// marked as cleaning and the counter drops. A dialog or a close is cleaned immediately. A full
    /// panel is taken off the list now but cleaned a few frames later. Meanwhile the entries
    /// beneath it are reactivated, and any that were cleaned are recreated. An empty list is a
    /// no-op.
    /// </summary>
    private void BackInternal(bool back = true)
    {
        CoreBase.LogVerbose("PanelManager.Back");

        if(_panels.Count == 0)
        {
            return;
        }

        // BackPressed is raised before the panel is asked, even when the panel then handles the
        // back itself.
        if (back)
        {
            FireBackPressed();
        }

        var currentPanel = _panels[_panels.Count - 1];
        // Data.IsClose is true only while Back() runs; it tells the panel whether this is a close
        // from CloseAll or a user back. Back() returning true means the panel dealt with it, so
        // nothing else happens.
        currentPanel.Data.IsClose = !back;
        bool backed = currentPanel.Back();
        currentPanel.Data.IsClose = false;
        if (backed)
        {
            return;
        }
        
        // Marked before any deferred work. A still-pending OpenPanelCallback for this panel then
        // skips it, and CloseInternal treats it as no longer covering anything.
        currentPanel.IsCleaning = true;

        DecreasePanelCount();

        // Dialogs never hid what is under them, and closes come only from CloseAllInternal, which
        // keeps popping. Neither case restores panels. CleanPanel then removes the entry, which
        // moves ActivePanel down.
        bool isDialog = currentPanel is DynamicDialog;
        if (isDialog || !back)
        {
            UpdatePanelsWithLoadScreen();
            // For a close this always reports true. For a dialog it reports whether every entry
            // below the top is a dialog.
            FirePanelWillChange(!back || IsSceneWillVisibleAfterBack());
            CleanPanel(currentPanel);
            return;
        }

        // Collects not-created entries from just below the top down to, and including, the first
        // full panel. Example: with [full A, dialog B, full C on top], it checks B, then A, and
        // stops. Whichever of them was cleaned when C opened is recreated.
        var panelsToCreate = new List<DynamicPanel>();
        for (int i = _panels.Count - 2; i >= 0; i--)
        {
            var panel = _panels[i];
            bool isDialog2 = panel is DynamicDialog;
            if(!panel.IsCreated)
            {
                panelsToCreate.Add(panel);
            }

            if(isDialog2 == false)
            {
                break;
            }
        }
        
        // With isOpening false and isBack true, TogglePanels starts one below the top, because the
        // departing panel is still in the list. This call must therefore come before the Remove
        // below.
        TogglePanels(false);

        if (panelsToCreate.Count == 0)
        {
            UpdatePanelsWithLoadScreen();
            FirePanelWillChange(true);
            // Removed now so ActivePanel moves down immediately. Clean waits
            // DefaultControlHideFrameDelay frames, and CleanPanel's own Remove then finds nothing
            // to remove.
            _panels.Remove(currentPanel);
            Helper.WaitFrame(DefaultControlHideFrameDelay, () =>
            {
                CleanPanel(currentPanel);
            });
        }
        else
        {
            UpdatePanelsWithLoadScreen();
            // Evaluated before the Remove, because IsSceneWillVisibleAfterBack skips the top entry
            // on the assumption that it is the departing panel.
            FirePanelWillChange(IsSceneWillVisibleAfterBack());
            _panels.Remove(currentPanel);
            foreach (var pnl in panelsToCreate)
            {
                // A per-iteration local, so each deferred callback receives its own panel whatever
                // the language version's foreach capture rules are.
                var pnl1 = pnl;
                // Recreated with null data. It becomes visible and PanelOpened fires only in
                // BackInternalPanelCallback, after the frame delay.
                pnl.Create(null);
                Helper.WaitFrame(DefaultControlHideFrameDelay, () =>
                {
                    BackInternalPanelCallback(pnl1);
                });
            }
            Helper.WaitFrame(DefaultControlHideFrameDelay, () => 
            {
                CleanPanel(currentPanel);
            });
        }
    }

    /// <summary>
    /// Sets which panel instances are active. Walking down from the top, every entry up to and
    /// including the first full panel is activated, and everything below is deactivated. A closing
    /// back starts one entry lower, skipping the departing panel still in the list. Example: on
    /// opening full C over [full A, dialog B], C is activated and both B and A are deactivated.
    /// Entries whose Instance is null are skipped.
    /// </summary>
    private void TogglePanels(bool isOpening, bool isBack = true)
    {
        bool isActive = true;

        int count = _panels.Count - 1;
        if(!isOpening && isBack)
        {
            count --;
        }
        
        for (int i = count; i >= 0; i--)
        {
            var pnl = _panels[i];
            if (isActive)
            {
                bool isDialog = pnl is DynamicDialog;
                if (pnl.Instance != null)
                {
                    pnl.Instance.SetActive(true);
                    if (isDialog == false)
                    {
                        // Every full panel that is made active gets Update, except the freshly
                        // opened top one.
                        if (i != count || !isOpening)
                        {
                            pnl.Update();
                        }
                    }
                }
                if (isDialog == false)
                {
                    isActive = false;
                }
            }
            else
            {
                if (pnl.Instance != null)
                {
                    pnl.Instance.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Removes a given panel from anywhere in the stack. If a live full panel sits above it, the
    /// panel is covered, so it is simply asked to back out or is cleaned. Otherwise it is taken off
    /// the list, and the entries beneath it are reactivated and, if cleaned, recreated. It is then
    /// cleaned after a frame delay. Unlike Back, it raises no BackPressed.
    /// </summary>
    private void CloseInternal(DynamicPanel panel)
    {
        CoreBase.LogVerbose("PanelManager.CloseInternal: {0}", panel);
        // Set before the early returns, so even a panel that is not on the stack ends up flagged
        // as cleaning.
        panel.IsCleaning = true;

        if (_panels.Count == 0)
        {
            return;
        }

        int index = _panels.IndexOf(panel);
        if (index == -1)
        {
            return;
        }

        KeyboardWrapper.Instance.Hide();
        DecreasePanelCount();

        bool isVisibleAfterBack = true;
        // Looks above the panel. Dialogs and panels already being cleaned are ignored. Any other
        // full panel there covers it, so nothing underneath needs restoring.
        for(int i = _panels.Count - 1; i > index; i--)
        {
            var scene = _panels[i];
            if (scene is DynamicDialog)
            {
                continue;
            }
            if (scene.IsCleaning)
            {
                continue;
            }

            isVisibleAfterBack = false;
            break;
        }

        CoreBase.LogVerbose("PanelManager.CloseInternal: {0}, isVisible={1}", panel, isVisibleAfterBack);
        // Back if this scene is not visible
        if (isVisibleAfterBack == false)
        {
            // Covered panel: it may keep itself by returning true from Back(). Otherwise it is
            // cleaned at once, without toggling, because nothing on screen changes.
            if (panel.Back())
            {
                return;
            }
            CleanPanel(panel);
            return;
        }
        
        // Same collection as in BackInternal, but starting just below the closed panel instead of
        // below the top.
        var panelsToCreate = new List<DynamicPanel>();
        for (int i = index - 1; i >= 0; i--)
        {
            var pnl = _panels[i];
            bool isDialog = pnl is DynamicDialog;
            if (!pnl.IsCreated)
            {
                panelsToCreate.Add(pnl);
            }

            if (isDialog == false)
            {
                break;
            }
        }

        CoreBase.LogVerbose("PanelManager.CloseInternal: {0}, create count={1}", panel, panelsToCreate.Count);
        if (panelsToCreate.Count == 0)
        {
            // Computed before the Remove, because IsSceneWillVisibleAfterClose needs the panel's
            // index to look below it.
            FirePanelWillChange(IsSceneWillVisibleAfterClose(panel));
            _panels.Remove(panel);
            // After the Remove the list no longer holds the panel, so TogglePanels runs with
            // isBack false and starts from the real top.
            TogglePanels(false, false);

            Helper.WaitFrame(DefaultControlHideFrameDelay, () =>
            {
                CleanPanel(panel);
            });
        }
        else
        {
            FirePanelWillChange(IsSceneWillVisibleAfterClose(panel));
            _panels.Remove(panel);
            TogglePanels(false, false);
            for (int i = 0; i < panelsToCreate.Count; i++)
            {
                var pnl = panelsToCreate[i];
                pnl.Create(null);
                
                Helper.WaitFrame(DefaultControlHideFrameDelay, () =>
                {
                    BackInternalPanelCallback(pnl);
                });
            }

            // This branch waits a fixed 3 frames before cleaning, rather than
            // DefaultControlHideFrameDelay.
            Helper.WaitFrame(3, () => 
            {
                CleanPanel(panel);
            });
        }
    }

    /// <summary>
    /// True when every entry below the top is a dialog, or there is none. It skips index Count-1,
    /// so it must be called while the departing panel is still on top. Example: [full A, dialog D]
    /// gives false because A is a full panel.
    /// </summary>
    private bool IsSceneWillVisibleAfterBack()
    {
        for(int i = _panels.Count - 2; i >= 0; i--)
        {
            var panel = _panels[i];

            bool isDialog = panel is DynamicDialog;
            if(isDialog)
            {
                continue;
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// True when every entry below the given panel is a dialog. Entries above it are not examined.
    /// For a panel no longer in the list, it falls back to the current IsSceneVisible.
    /// </summary>
    private bool IsSceneWillVisibleAfterClose(DynamicPanel panel)
    {
        int index = _panels.IndexOf(panel);
        if(index == -1)
        {
            return IsSceneVisible;
        }

        while((index = index - 1) >= 0)
        {
            var pnl = _panels[index];
            if(pnl is DynamicDialog)
            {
                continue;
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Final step for a recreated panel. It does nothing if the panel was not created or has been
    /// marked as cleaning during the delay. Unlike OpenPanelCallback, it does not call FireOpened
    /// on the panel.
    /// </summary>
    private void BackInternalPanelCallback(DynamicPanel panel)
    {
        if (!panel.IsCreated)
        {
            return;
        }

        if (panel.IsCleaning)
        {
            return;
        }
        panel.Visible = true;
        FirePanelOpened(panel);
    }

    /// <summary>
    /// Keeps the counter at zero or above: at zero it logs a warning, sets 1 and then decrements
    /// back to 0.
    /// </summary>
    private void DecreasePanelCount()
    {
        if (PanelCount == 0)
        {
            CoreBase.LogWarning("Extra panel cleaned");
            PanelCount = 1;
        }
        PanelCount--;
    }

    /// <summary>
    /// Removes the panel if it is still listed, raises PanelClosed, then cleans the panel and its
    /// data. If the list became empty, the frame rate is lowered, and garbage collection plus
    /// bundle unloading run one frame later.
    /// </summary>
    private void CleanPanel(DynamicPanel panel)
    {
        _panels.Remove(panel);

        bool allClosed = _panels.Count == 0;
        if(allClosed)
        {
            // The frame rate drops to the city-map value only here. OpenPanelCallback raises it to
            // the UI value when a full panel opens.
            Application.targetFrameRate = CoreBase.Params.CityMapStaticFramerate;
        }

        FirePanelClosed(panel);
        panel.Clean();
        if(panel.Data != null)
        {
            panel.Data.Clean();
        }
        UIDrawCall.ReleaseInactive();

        if (allClosed)
        {
            // allClosed was decided before the wait, so collection and bundle unloading still run
            // even if a panel opens during that frame.
            Helper.WaitFrame(1, () =>
            {
                CoreBase.GCCollect();

                Bundles.FlushUnloading();
            }, "PanelManager.CleanPanel");
        }
    }

    /// <summary>
    /// Runs after the open delay. It makes the panel visible and raises both PanelOpened and the
    /// panel's own FireOpened. For a full panel it then cleans the entries below, sets instance
    /// activity, raises the frame rate and resets CacheFind.
    /// </summary>
    private void OpenPanelCallback(DynamicPanel panel)
    {
        // Cleared before the early returns, so a panel closed during the delay does not block
        // later opens.
        IsPanelOpening = false;
        if (!panel.IsCreated)
        {
            return;
        }

        if (panel.IsCleaning)
        {
            return;
        }
        
        panel.Visible = true;
        FirePanelOpened(panel);
        panel.FireOpened();

        // Open dialogs without removing under
        var dialog = panel as DynamicDialog;
        // Dialogs stop here. Panels under them stay created and active, and the toggling, frame
        // rate change and CacheFind reset are all skipped.
        if(dialog != null)
        {
            if(Instance.EnableShowTween)
            {
                dialog.StartTween();
            }
            return;
        }

        // Cleans entries from second-from-top down to the first full panel, which is cleaned too.
        // An entry with DontCleanPanel stops the walk and is left untouched. Cleaned entries stay
        // in the list for Back or Close to recreate. Example: [full A, dialog B, new C] cleans B
        // and then A; if A has DontCleanPanel, only B is cleaned.
        for (int i = _panels.Count - 2; i >= 0; i--)
        {
            var pnl = _panels[i];
            if (pnl.DontCleanPanel)
            {
                break;
            }
            FirePanelClosed(pnl);
            pnl.Clean();

            if (!(pnl is DynamicDialog))
            {
                break;
            }
        }
        
        // isOpening true starts at the real top, so the new panel is activated without Update and
        // everything below it is deactivated.
        TogglePanels(true);
        Application.targetFrameRate = CoreBase.Params.UIFramerate;
        UIPanel.CacheFind = false;
    }

    /// <summary>
    /// Each Fire method checks for subscribers before invoking. An exception thrown by a listener
    /// propagates into the open, back or clean step that raised it.
    /// </summary>
    private void FirePanelOpened(DynamicControl panel)
    {
        if(PanelOpened != null)
        {
            PanelOpened(panel);
        }
    }

    private void FirePanelClosed(DynamicControl panel)
    {
        if (PanelClosed != null)
        {
            PanelClosed(panel);
        }
    }

    private void FirePanelWillChange(bool isSceneWillVisible)
    {
        if(PanelWillChange != null)
        {
            PanelWillChange(isSceneWillVisible);
        }
    }

    private void FireBackPressed()
    {
        if (BackPressed != null)
        {
            BackPressed();
        }
    }

    /// <summary>
    /// Static entry for a user back. It raises BackPressed and pops the active panel, recreating
    /// whatever that uncovers.
    /// </summary>
    public static void Back()
    {
        Instance.BackInternal();
    }

    /// <summary>
    /// Removes a specific panel wherever it sits in the stack. It ignores a panel that is not
    /// listed, though that panel is still flagged as cleaning.
    /// </summary>
    public static void Close(DynamicPanel panel)
    {
        Instance.CloseInternal(panel);
    }

    /// <summary>
    /// Pops at least once, and keeps popping while the entry just popped was an AlertDialog. Every
    /// alert on top goes, plus the first non-alert below them. An empty stack gives one no-op pop,
    /// because a null panel is not an AlertDialog. It works because BackInternal updates
    /// ActivePanel synchronously.
    /// </summary>
    public static void BackWithAlert()
    {
        while (true)
        {
            var panel = Instance.ActivePanel;
            Instance.BackInternal();
            if (!(panel is AlertDialog))
            {
                break;
            }
        }
    }

    /// <summary>
    /// Checks before popping, so it removes only the AlertDialogs on top and leaves the first
    /// non-alert in place. An empty stack ends at once.
    /// </summary>
    public static void CloseAlerts()
    {
        while (true)
        {
            var panel = Instance.ActivePanel;
            if (!(panel is AlertDialog))
            {
                break;
            }
            Instance.BackInternal();
        }
    }

    /// <summary>
    /// Waits 0.2 seconds through Helper.Wait, then pops whichever panel is active at that moment.
    /// </summary>
    public static void DelayedBack()
    {
        Helper.Wait(0.2f, Back);
    }

    /// <summary>
    /// Closes every panel without BackPressed, then raises PanelAllClosed.
    /// </summary>
    public static void CloseAll()
    {
        Instance.CloseAllInternal();
    }
    #region Normal panels

    /// <summary>
    /// Sets the item type always. When groupTabId is 0 or more, it also stores groupTab, and
    /// shopTab is 1 if the user already owns an item of that type, otherwise 0. The sound plays
    /// even when OpenPanel drops the request.
    /// </summary>
    public static void OpenItemShop(ItemType type = ItemType.None, int groupTabId = -1)
    {
        var data = new PanelData();
        data.CityId = CoreBase.Game.User.CurrentCityId;
        data.Set("itemType", type);
        if(groupTabId >= 0)
        {
            data.Set("shopTab", DataHelper.GetUserItem(type) != null ? 1 : 0);
            data.Set("groupTab", groupTabId);
        }
        Instance.OpenPanel(IoCSetup.ResolveType<ItemShopPanel>(), data);
        SoundManager.Instance.PlaySoundByName("items");
    }

    /// <summary>
    /// Item type and group come from the game dictionary entry for ip.ItemId, looked up twice. The
    /// required quantity is ip.Value, and the caption is the item store window name.
    /// </summary>
    public static void OpenRequirementItemShop(ItemPrice ip)
    {
        var data = new PanelData();
        data.CityId = CoreBase.Game.User.CurrentCityId;
        data.Set("captionName", Language.Items_Store_Dialog.WindowName);
        data.Set("itemType", CoreBase.Game.Dictionary.Items[ip.ItemId].Type);
        data.Set("itemGroup", CoreBase.Game.Dictionary.Items[ip.ItemId].ItemGroup);
        data.Set("requiredItemId", ip.ItemId);
        data.Set("requiredQuantity", ip.Value);
        Instance.OpenPanel(typeof(RequirementItemPanel), data);
        SoundManager.Instance.PlaySoundByName("items");
    }

    /// <summary>
    /// Builds the same data from an Item already in hand plus an explicit count, but opens the type
    /// resolved for LocationBookmarkRequirementItemPanel.
    /// </summary>
    public static void OpenRequirementItemShop(Item item, int count)
    {
        var data = new PanelData();
        data.CityId = CoreBase.Game.User.CurrentCityId;
        data.Set("captionName", Language.Items_Store_Dialog.WindowName);
        data.Set("itemType", item.Type);
        data.Set("itemGroup", item.ItemGroup);
        data.Set("requiredItemId", item.Id);
        data.Set("requiredQuantity", count);
        Instance.OpenPanel(IoCSetup.ResolveType<LocationBookmarkRequirementItemPanel>(), data);
        SoundManager.Instance.PlaySoundByName("items");
    }

    /// <summary>
    /// Clears the whole stack first, so the main menu becomes the only entry. If another open is
    /// still pending, OpenPanel drops this one even though the stack is already empty.
    /// </summary>
    public static void ShowMainMenu()
    {
        CloseAll();
        Instance.OpenPanel(IoCSetup.ResolveType<MainMenuPanel>(), new PanelData());
    }

    public static void OpenNews()
    {
        Instance.OpenPanel(IoCSetup.ResolveType<NewsPanel>());
        SoundManager.Instance.PlaySoundByName("click_base");
    }

    public static void OpenUrgentNews(NewsData data)
    {
        var panelData = new PanelData();
        panelData.Set("NewsData", data);
        Instance.OpenPanel(typeof(UrgentNewsDialog), panelData);
    }

    public static void ShowSettings()
    {
        Instance.OpenPanel(typeof(SettingsPanel));
    }

    /// <summary>
    /// A false showProgress is replaced by whether the craft queue is empty, so an empty queue
    /// always yields true.
    /// </summary>
    public static void OpenCraftArmorPanel(Armor armor, bool showProgress = false)
    {
        var data = new PanelData();
        if(showProgress == false)
        {
            showProgress = CoreBase.Game.User.CraftQueue.Count == 0;
        }
        data.Set("armor", armor);
        data.Set("showProgress", showProgress);
        Instance.OpenPanel(IoCSetup.ResolveType<CraftArmorPanel>(), data);
    }

    /// <summary>
    /// armorData is stored both under a key and in PanelData.ArmorData. slotId 0 and
    /// retunToHeroScreen false are the defaults.
    /// </summary>
    public static void OpenStorehouseArmorPanel(ArmorData armorData, Armor armor, int slotId = 0, bool retunToHeroScreen = false)
    {
        var data = new PanelData();
        data.Set("armorData", armorData);
        data.Set("armor", armor);
        data.Set("slotId", slotId);
        data.Set("retunToHeroScreen", retunToHeroScreen);
        data.ArmorData = armorData;
        Instance.OpenPanel(typeof(ArmorDetailsPanel), data);
    }

    public static void OpenEnemyArmorPanel(ArmorData armorData, Armor armor)
    {
        var data = new PanelData();
        data.Set("armorData", armorData);
        data.Set("armor", armor);
        data.ArmorData = armorData;
        Instance.OpenPanel(typeof(EnemyArmorDetailsPanel), data);
    }

    /// <summary>
    /// The set and slot ids and both flags go into the data unchanged, alongside ArmorData.
    /// </summary>
    public static void OpenHeroSetArmorPanel(ArmorData armorData, Armor armor, int setId, int slotId, bool isYellow = false, bool isRed = false)
    {
        var data = new PanelData();
        data.Set("armorData", armorData);
        data.Set("armor", armor);
        data.Set("setId", setId);
        data.Set("slotId", slotId);
        data.Set("isYellow", isYellow);
        data.Set("isRed", isRed);
        data.ArmorData = armorData;
        Instance.OpenPanel(typeof(HeroSetArmorDetailsPanel), data);
    }

    /// <summary>
    /// Requires a military block in the current city even when assaultData is given. With
    /// assaultData it opens the assault details; without it, the building panel on tab 1.
    /// </summary>
    public static void OpenAssaultInfo(AssaultData assaultData = null)
    {
        var bd = DataHelper.GetBuildingByType(BuildingType.MilitaryBlock, CoreBase.Game.User.CurrentCityId);
        if (bd == null)
        {
            CoreBase.LogError("Failed to find military block");
            return;
        }
        var data = new PanelData();
        data.CityId = CoreBase.Game.User.CurrentCityId;

        if (assaultData != null)
        {
            data.Set("AssaultData", assaultData);
            Instance.OpenPanel(IoCSetup.ResolveType<AssaultDetailsPanel>(), data);   
        }
        else
        {
            data.Set("buildingData", bd);
            data.Set("tabIndex", 1);
            Instance.OpenPanel(typeof(BuildingPanel), data);
        }
    }

    public static void OpenPromoReward()
    {
        Instance.OpenPanel(typeof(PromocodeRewardPanel));
    }

    /// <summary>
    /// Builds an alert with no yes action and the yes button hidden. The no button plays the close
    /// sound and calls Back, which pops the alert itself.
    /// </summary>
    public static void OpenAllianceLeaveWarning()
    {
        OpenAlertDialog(new AlertDialogData(Language.Message.Attention, Language.KingdomsWar.YouCannotQuitClanWhileAnotherKingdom, null, null,
                                            () => {
                                                SoundManager.Instance.PlaySoundByName("window_close", false);
                                                Back();
                                            }, 
                                            Language.Common.Close, true)
                       {
                           HideYesButton = true
                       });
    }

    /// <summary>
    /// Needs an academy in the given city, otherwise it logs and opens nothing. All options are
    /// stored as keys, except the research type, which goes in PanelData.ResearchType.
    /// </summary>
    public static void OpenResearches(int cityId, ResearchType type = ResearchType.None, int requiredLevel = -1, bool force = false, bool closePanelAfterComplete = false, int tabIndex = 1)
    {
        var bd = DataHelper.GetBuildingByType(BuildingType.Academy, cityId);
        if(bd == null)
        {
            CoreBase.LogError("Failed to find academy");
            return;
        }
        var data = new PanelData();
        data.CityId = cityId;
        data.Set("buildingData", bd);
        data.Set("requiredLevel", requiredLevel);
        data.Set("tabIndex", tabIndex);
        data.Set("force", force);
        data.Set("closePanelAfterComplete", closePanelAfterComplete);
        data.ResearchType = type;
        Instance.OpenPanel(typeof(BuildingPanel), data);
    }

    /// <summary>
    /// Raises the billing deposit trigger before opening. OpenBankWithoutTrigger skips that and
    /// generates a new transaction id instead.
    /// </summary>
    public static void OpenBank(int requiredMoney = 0, bool withoutRegular = false)
    {
        BillingStatistics.DepositTriggerEvent();
        var data = new PanelData();
        data.Set("requiredMoney", requiredMoney);
        data.Set("withoutRegular", withoutRegular);
        Instance.OpenPanel(typeof(BankPanel), data);
    }

    public static void OpenBankWithoutTrigger(int requiredMoney = 0, bool withoutRegular = false)
    {
        InAppBilling.GenerateNewTransactionId();
        
        var data = new PanelData();
        data.Set("requiredMoney", requiredMoney);
        data.Set("withoutRegular", withoutRegular);
        Instance.OpenPanel(typeof(BankPanel), data);
    }

    public static void ShowMaintenance(int time)
    {
        var data = new PanelData();
        data.Set("time", time);
        Instance.OpenPanel(typeof(MaintenanceDialog), data);
    }

    public static void ShowUpdate(string url, bool isRequired)
    {
        var data = new PanelData();
        data.Set("url", url);
        data.Set("isRequired", isRequired);
        Instance.OpenPanel(typeof(UpdateDialog), data);
    }

    /// <summary>
    /// Open Building shop
    /// </summary>
    /// <param name="cityId"></param>
    /// <param name="placementId"></param>
    /// <param name="building"></param>
    /// <param name="openDelay">Delay in seconds. -1 - frame delay</param>
    public static void OpenPlacementPanel(int cityId, int placementId, Building building = null, float openDelay = -1)
    {
        // building is stored only when it is given. The shop sound plays before OpenPanel, so it
        // plays even if the open is dropped.
        var data = new PanelData();
        data.CityId = cityId;
        data.PlacementId = placementId;
        if (building != null)
        {
            data.Set("building", building);    
        }
        SoundManager.Instance.PlaySoundByName("buildings_shop");
        Instance.OpenPanel(typeof(BuildingsStorePanel), data, openDelay);
    }

    /// <summary>
    /// Open building panel
    /// </summary>
    /// <param name="buildingData"></param>
    /// <param name="tab"></param>
    /// <param name="requiredLevel"></param>
    /// <param name="openDelay">Delay in seconds. -1 - frame delay</param>
    public static void OpenBuildingPanel(BuildingData buildingData, int tab = -1, int requiredLevel = -1, float openDelay = -1)
    {
        // tabIndex is stored only when tab is not -1, whereas requiredLevel is always stored, -1
        // included. The sound is chosen by the building's type.
        var data = new PanelData();
        data.CityId = buildingData.CityId;
        data.PlacementId = buildingData.PlacementId;
        data.Set("buildingData", buildingData);
        data.Set("requiredLevel", requiredLevel);
        if(tab != -1)
        {
            data.Set("tabIndex", tab);
        }
        SoundManager.Instance.PlaySoundByBuildingId(buildingData.Building.Type);
        Instance.OpenPanel(typeof(BuildingPanel), data, openDelay);
    }

    /// <summary>
    /// Open building panel
    /// </summary>
    /// <param name="cityId"></param>
    /// <param name="placementId"></param>
    /// <param name="building"></param>
    /// <param name="openDelay">Delay in seconds. -1 - frame delay</param>
    public static void OpenBuildingPanel(int cityId, int placementId, Building building, float openDelay = -1)
    {
        // Stores the Building itself, not a BuildingData, and flags the data with isBuilding true.
        var data = new PanelData();
        data.CityId = cityId;
        data.PlacementId = placementId;
        data.Set("building", building);
        data.Set("isBuilding", true);
        SoundManager.Instance.PlaySoundByBuildingId(building.Type);
        Instance.OpenPanel(typeof(BuildingPanel), data, openDelay);
    }

    public static void OpenFullScreenImagePanel(int cityId, UnitId id)
    {
        var data = new PanelData();
        data.CityId = cityId;
        data.Set("unitId",id);
        Instance.OpenPanel(typeof(FullScreenImagePanel), data);
    }

    
    public static void OpenDeleteBuildingDialog(BuildingData building)
    {
        var data = new PanelData();
        data.CityId = building.CityId;
        data.Set("buildingData", building);
        Instance.OpenPanel(typeof(DeleteBuildingDialog), data);
    }

    public static void OpenBuildingIsInProcessDialog()
    {
        Instance.OpenPanel(typeof(BuildingIsInProcessDialog));
    }

    public static void OpenResearchIsInProcessDialog()
    {
        Instance.OpenPanel(typeof(ResearchIsInProcessDialog));
    }
    #endregion

    #region Resource shop
    /// <summary>
    /// The queue key goes in PanelData.QueueKey and the destroy flag under isDestroy.
    /// </summary>
    public static void ShowBuildingSpeedup(int cityId, string queueKey, bool isDestroy = false)
    {
        var data = new PanelData();
        data.CityId = cityId;
        data.QueueKey = queueKey;
        data.Set("isDestroy", isDestroy);
        SoundManager.Instance.PlaySoundByName("items");
        Instance.OpenPanel(typeof(BuildingSpeedupPanel), data);
    }

    public static void ShowResearchSpeedup(string queueKey)
    {
        var data = new PanelData();
        data.QueueKey = queueKey;
        SoundManager.Instance.PlaySoundByName("items");
        Instance.OpenPanel(typeof(ResearchSpeedupPanel), data);
    }

    /// <summary>
    /// Yes cancels the research on the server and then pops twice, closing the alert and the panel
    /// beneath it. No pops only the alert.
    /// </summary>
    public static void ShowCancelResearch(string queueKey)
    {
        var data = new PanelData();
        data.Set("text", Language.Message.YouSureYouWantToCancelUpgradingResearches);
        data.Set("yesText", Language.Common.Yes);
        data.Set("noText", Language.Common.Noo);
        data.Set("yesAction", new System.Action(() =>
        {
            CoreBase.Server.Research.Cancel(queueKey);
            Back();
            Back();
        }));
        data.Set("noAction", new System.Action(Back));
        Instance.OpenPanel(IoCSetup.ResolveType<AlertDialog>(), data);
    }

    /// <summary>
    /// Yes pops the alert before asking the server to remove the bookmark; no only pops.
    /// </summary>
    public static void ShowRemoveBookmark(int bookmarkKey)
    {
        var data = new PanelData();
        data.Set("caption", Language.Bookmarks_Dialog.DeleteBookmark);
        data.Set("text", Language.Bookmarks_Dialog.YouSureDeleteBookmark);
        data.Set("yesText", Language.Common.Yes);
        data.Set("noText", Language.Common.Noo);
        data.Set("yesAction", new System.Action(() =>
        {
            Back();
            CoreBase.Server.User.RemoveBookmark(bookmarkKey);
        }));
        data.Set("noAction", new System.Action(Back));
        Instance.OpenPanel(IoCSetup.ResolveType<AlertDialog>(), data);
    }

    /// <summary>
    /// Yes asks the server to dismantle the armor in the current city, then pops twice, removing
    /// the alert and the panel beneath it.
    /// </summary>
    public static void ShowDestroyArmor(int armorKey)
    {
        var data = new PanelData();
        data.Set("text", Language.Message.YouSureYouWantToDismantleItemYouWillBeRefundedPartiallyOfMaterialsTakenForItemCreation);
        data.Set("yesText", Language.Common.Yes);
        data.Set("noText", Language.Common.Noo);
        data.Set("yesAction", new System.Action(() =>
                                                {
                                                    CoreBase.Server.Craft.DestroyArmor(CoreBase.Game.User.CurrentCityId, armorKey);
                                                    Back();
                                                    Back();
                                                }));
        data.Set("noAction", new System.Action(Back));
        Instance.OpenPanel(IoCSetup.ResolveType<AlertDialog>(), data);
    }

    /// <summary>
    /// The yes callback is stored under the yesClicked key, together with the item and boost type.
    /// </summary>
    public static void ShowActivateBoostDialog(object item, BoostType boostType, System.Action yesCliecked)
    {
        var data = new PanelData();
        data.Set("item", item);
        data.Set("boostType", boostType);
        data.Set("yesClicked", yesCliecked);
        Instance.OpenPanel(IoCSetup.ResolveType<ActivateBoostDialog>(), data);
    }

    public static void ShowHasAlreadyActivatedBoostDialog(Item item, System.Action forceBuyAndUse)
    {
        var data = new PanelData();
        data.Set("item", item);
        data.Set("yesClicked", forceBuyAndUse);
        Instance.OpenPanel(typeof(HasAlreadyActivatedCitySkinDialog), data);
    }

    public static void ShowUnitTrainingSpeedup(int cityId, string queueKey)
    {
        var data = new PanelData();
        data.CityId = cityId;
        data.QueueKey = queueKey;
        SoundManager.Instance.PlaySoundByName("items");
        Instance.OpenPanel(
            typeof(UnitTrainingSpeedupPanel), data);
    }

    public static void CraftSpeedup(int cityId, string queueKey)
    {
        var data = new PanelData();
        data.CityId = cityId;
        data.QueueKey = queueKey;
        SoundManager.Instance.PlaySoundByName("items");
        Instance.OpenPanel(typeof(CraftSpeedupPanel), data);
    }

    public static void JewelryCraftSpeedup(int cityId, string queueKey)
    {
        var data = new PanelData();
        data.CityId = cityId;
        data.QueueKey = queueKey;
        SoundManager.Instance.PlaySoundByName("items");
        Instance.OpenPanel(typeof(JewleryCraftSpeedupPanel), data);
    }

    /// <summary>
    /// function may be null; it is stored under changeVisibility either way.
    /// </summary>
    public static void ShowHospitalSpeedup(int cityId, string queueKey, EmptyHandler function = null)
    {
        var data = new PanelData();
        data.CityId = cityId;
        data.QueueKey = queueKey;
        data.Set("changeVisibility", function);
        SoundManager.Instance.PlaySoundByName("items");
        Instance.OpenPanel(typeof(HospitalSpeedupPanel), data);
    }

    /// <summary>
    /// Returns with a warning when the unit id is not in the dictionary. isDismissal and isBarrack
    /// are stored as true only when isMyUnit is also true.
    /// </summary>
    public static void OpenUnitDetails(int cityId, UnitId unitId = 0, bool isMyUnit = false, bool isOnlyInfo = true, bool isDismissal = false, bool isBarrack = false, int unitCount = -1)
    {
        if(CoreBase.Game.Dictionary.Units.ContainsKey(unitId) == false)
        {
            CoreBase.LogWarning("No unit found in dictionary: {0}", unitId);
            return;
        }
        var data = new PanelData();
        data.CityId = cityId;
        data.Set("unitId", unitId);
        data.Set("isOnlyInfo", isOnlyInfo);
        data.Set("isMyUnit", isMyUnit);
        data.Set("unitCount", unitCount);
        data.Set("isDismissal", isDismissal && isMyUnit);
        data.Set("isBarrack", isBarrack && isMyUnit);
        SoundManager.Instance.PlaySoundByName("click_base", false);
        Instance.OpenPanel(typeof(UnitPanel), data);
    }

    /// <summary>
    /// uniId is stored under unitId and unitCount under count, together with the barrack-removed
    /// flag.
    /// </summary>
    public static void OpenBarrackIsTrainingDialog(int cityId, string queueKey, UnitId uniId, int unitCount, bool isBarrackRemoved)
    {
        SoundManager.Instance.PlaySoundByName("click_base", false);
        var data = new PanelData();
        data.CityId = cityId;
        data.QueueKey = queueKey;
        data.Set("unitId", uniId);
        data.Set("count", unitCount);
        data.Set("isBarrackRemoved", isBarrackRemoved);
        Instance.OpenPanel(IoCSetup.ResolveType<BarrackFullDialog>(), data);
    }

    /// <summary>
    /// Open Resource Shop
    /// </summary>
    /// <param name="cityId"></param>
    /// <param name="obtains"></param>
    /// <param name="count"></param>
    /// <param name="costBonus"></param>
    public static void OpenResourceBuyPanel(int cityId, Obtains obtains, int count = 1, float costBonus = 1)
    {
        // count and costBonus both default to 1 and are stored as given.
        var data = new PanelData();
        data.CityId = cityId;
        data.Set("obtains", obtains);
        data.Set("count", count);
        data.Set("costBonus", costBonus);
        Instance.OpenPanel(IoCSetup.ResolveType<ResourcesShopPanel>(), data);
    }

    public static void OpenResourceBuyPanel(int cityId, Dictionary<UnitId, RecoveryUnitObtainsData> obtainsList)
    {
        // This overload stores a per-unit map under obtainsList instead of a single Obtains.
        var data = new PanelData();
        data.CityId = cityId;
        data.Set("obtainsList", obtainsList);
        Instance.OpenPanel(IoCSetup.ResolveType<ResourcesShopPanel>(), data);
    }

    #endregion

    public static void OpenBoostPanel()
    {
        SoundManager.Instance.PlaySoundByName("boost_window_click");
        Instance.OpenPanel(typeof(BoostPanel));
    }

    public static void OpenTasksPanel()
    {
        SoundManager.Instance.PlaySoundByName("tasks");
        Instance.OpenPanel(typeof(TasksPanel));
    }

    public static void OpenEventsListPanel()
    {
        SoundManager.Instance.PlaySoundByName("daily_events");
        Instance.OpenPanel(IoCSetup.ResolveType<CompetitionsListPanel>());
    }

    /// <summary>
    /// Reads the competition by timerId first. A rewarded competition of the Events type plays the
    /// completion sound; anything else plays the tasks sound.
    /// </summary>
    public static void OpenEventInfoPanel(int timerId, int tabIndex = 0)
    {
        var competition = CoreBase.Game.User.Competitions[timerId];
        if (competition.CompetitionsType == Braredex.Vikings.Server.API.Dictionary.CompetitionsType.Events &&
            competition.CompetitionStatus == Braredex.Vikings.Server.API.Dictionary.CompetitionStatus.Rewarded)
        {
            SoundManager.Instance.PlaySoundByName("kb_competition_complete");
        }
        else
        {
            SoundManager.Instance.PlaySoundByName("tasks");
        }

        var data = new PanelData();
        data.Set("timerId", timerId);
        data.Set("tabIndex", tabIndex);
        Instance.OpenPanel(IoCSetup.ResolveType<CompetitionInfoPanel>(), data);
    }

    public static void OpenBookmarksPanel(bool forMail = false, bool backOnClose = false)
    {
        var data = new PanelData();
        data.Set("forMail", forMail);
        data.Set("BackOnClose", backOnClose);
        Instance.OpenPanel(typeof(BookmarksPanel), data);
    }

    public static void OpenBoostShop(BoostType type)
    {
        var data = new PanelData();
        data.Set("BoostType", type);
        Instance.OpenPanel(typeof(BoostShopPanel), data);
    }

    public static void OpenDailyBonusPanel()
    {
        Instance.OpenPanel(IoCSetup.ResolveType<ChestPanel>(), new PanelData());
    }

    public static void OpenDailyLoginBonusPanel()
    {
        Instance.OpenPanel(IoCSetup.ResolveType<DailyLoginBonusPanel>(), new PanelData());
        SoundManager.Instance.PlaySoundByName("reward_for_loyality");
    }

    public static void OpenMails()
    {
        var data = new PanelData();
        Instance.OpenPanel(typeof(MailPanel), data);
    }

    #region Settings dialogs

    public static void ChangePlayerName()
    {
        Instance.OpenPanel(typeof(ChangePlayerNamePanelOld), new PanelData());
    }

    public static void DeleteUserProfile(int step = 0)
    {

        var data = new PanelData();
        data.Set("step",step);
        Instance.OpenPanel(typeof(DeleteProfilePanel), data);
    }
    #endregion

    public static void OpenBlackList()
    {
        Instance.OpenPanel(typeof (BlackListPanel));
    }
    
	public static void OpenUserInfoDialog(BlacklistUserData user)
    {
        var data = new PanelData();
        data.Set("type", UserInfoDialogType.Blacklist);
        data.Set("user", user);
		Instance.OpenPanel(IoCSetup.ResolveType<UserInfoDialog>(), data);
    }

    public static void OpenUserInfoDialog(ContactData user)
    {
        var data = new PanelData();
        data.Set("type", UserInfoDialogType.Contact);
        data.Set("user", user);
        Instance.OpenPanel(IoCSetup.ResolveType<UserInfoDialog>(), data);
    }

    public static void OpenAddUserContactDialog(UserData user)
    {
        var data = new PanelData();
        data.Set("user", user);
        Instance.OpenPanel(typeof(AddContactDialog), data);
    }

    public static void OpenAddBlacklistUserDialog(UserData user)
    {
        var data = new PanelData();
        data.Set("user", user);
        Instance.OpenPanel(IoCSetup.ResolveType<AddBlacklistUserDialog>(), data);
    }

    
    public static void OpenAboutGame()
    {
        Instance.OpenPanel(IoCSetup.ResolveType<AboutGamePanel>());
    }

    public static void OpenHowToPlayDialog()
    {
        Instance.OpenPanel(typeof(HowToPlayPanel));
    }

    public static void OpenHelpDialog()
    {
        Instance.OpenPanel(IoCSetup.ResolveType<HelpPanel>());
    }

    public static void OpenGoogleSignIn()
    {
        Instance.OpenPanel(IoCSetup.ResolveType<GoogleSignInPanel>());
    }

    /// <summary>
    /// Opens the castle's BuildingPanel on tab 1. Without a castle in the current city it logs and
    /// opens nothing.
    /// </summary>
    public static void OpenPlayerProfile()
    {
        var bd = DataHelper.GetBuildingByType(BuildingType.Castle, CoreBase.Game.User.CurrentCityId);
        if (bd == null)
        {
            CoreBase.LogError("Failed to find palace");
            return;
        }
        var data = new PanelData();
        data.CityId = CoreBase.Game.User.CurrentCityId;
        data.Set("buildingData", bd);
        data.Set("tabIndex", 1);
        Instance.OpenPanel(typeof(BuildingPanel), data);
    }

    /// <summary>
    /// Same pattern as the player profile, for the PalaceWarrior building and the given tab.
    /// </summary>
    public static void OpenHeroPanel(int tabIndex = 1)
    {
        var bd = DataHelper.GetBuildingByType(BuildingType.PalaceWarrior, CoreBase.Game.User.CurrentCityId);
        if (bd == null)
        {
            CoreBase.LogError("Failed to find hero");
            return;
        }
        var data = new PanelData();
        data.CityId = CoreBase.Game.User.CurrentCityId;
        data.Set("buildingData", bd);
        data.Set("tabIndex", tabIndex);
        Instance.OpenPanel(typeof(BuildingPanel), data);
    }

    /// <summary>
    /// Without a forge, opens an alert whose text names the building from its main-city entry. Its
    /// button calls Back to close the alert.
    /// </summary>
    public static void OpenCraft()
    {
        var bd = DataHelper.GetBuildingByType(BuildingType.Forge, CoreBase.Game.User.CurrentCityId);
        if(bd == null)
        {
            string s = string.Format(Language.Message.ToPerformThisActionYouHaveToConstructBuildingN, Language.Buildings.Name[DataHelper.GetBuildingInfo(BuildingType.Forge, CityType.Main).Id]);
            OpenAlertDialog(string.Empty, s, Back, Language.Common.Close, null);
            return;
        }
        SoundManager.Instance.PlaySoundByName("smithy_click");
        var data = new PanelData();
        data.CityId = CoreBase.Game.User.CurrentCityId;
        data.Set("buildingData", bd);
        Instance.OpenPanel(typeof(BuildingPanel), data);
    }

    /// <summary>
    /// Same missing-building alert as OpenCraft, for Jewelry. It opens the building panel without a
    /// tab key.
    /// </summary>
    public static void OpenJewelry()
    {
        var bd = DataHelper.GetBuildingByType(BuildingType.Jewelry, CoreBase.Game.User.CurrentCityId);
        if (bd == null)
        {
            string s = string.Format(Language.Message.ToPerformThisActionYouHaveToConstructBuildingN, Language.Buildings.Name[DataHelper.GetBuildingInfo(BuildingType.Jewelry, CityType.Main).Id]);
            OpenAlertDialog(string.Empty, s, Back, Language.Common.Close, null);
            return;
        }
        var data = new PanelData();
        data.CityId = CoreBase.Game.User.CurrentCityId;
        data.Set("buildingData", bd);
        Instance.OpenPanel(typeof(BuildingPanel), data);
    }

    /// <summary>
    /// Same as OpenJewelry, but opens tab 1.
    /// </summary>
    public static void OpenJewelryCraft()
    {
        var bd = DataHelper.GetBuildingByType(BuildingType.Jewelry, CoreBase.Game.User.CurrentCityId);
        if (bd == null)
        {
            string s = string.Format(Language.Message.ToPerformThisActionYouHaveToConstructBuildingN, Language.Buildings.Name[DataHelper.GetBuildingInfo(BuildingType.Jewelry, CityType.Main).Id]);
            OpenAlertDialog(string.Empty, s, Back, Language.Common.Close, null);
            return;
        }
        var data = new PanelData();
        data.CityId = CoreBase.Game.User.CurrentCityId;
        data.Set("buildingData", bd);
        data.Set("tabIndex", 1);
        Instance.OpenPanel(typeof(BuildingPanel), data);
    }

    /// <summary>
    /// Opens the command centre on tab 2. OpenGarrisonPanel opens the same building on tab 3.
    /// </summary>
    public static void OpenMarchPanel()
    {
        var bd = DataHelper.GetBuildingByType(BuildingType.CommandCenter, CoreBase.Game.User.CurrentCityId);
        if (bd == null)
        {
            CoreBase.LogError("Failed to find march");
            return;
        }
        var data = new PanelData();
        data.CityId = CoreBase.Game.User.CurrentCityId;
        data.Set("buildingData", bd);
        data.Set("tabIndex", 2);
        Instance.OpenPanel(typeof(BuildingPanel), data);
    }

    public static void OpenGarrisonPanel()
    {
        var bd = DataHelper.GetBuildingByType(BuildingType.CommandCenter, CoreBase.Game.User.CurrentCityId);
        if (bd == null)
        {
            CoreBase.LogError("Failed to find march");
            return;
        }
        var data = new PanelData();
        data.CityId = CoreBase.Game.User.CurrentCityId;
        data.Set("buildingData", bd);
        data.Set("tabIndex", 3);
        Instance.OpenPanel(typeof(BuildingPanel), data);
    }

    /// <summary>
    /// Opens the embassy on the given tab, logging and doing nothing when the current city has
    /// none.
    /// </summary>
    public static void OpenEmbassyPanel(int tabIndex = 1)
    {
        var bd = DataHelper.GetBuildingByType(BuildingType.Embassy, CoreBase.Game.User.CurrentCityId);
        if (bd == null)
        {
            CoreBase.LogError("Failed to find march");
            return;
        }
        var data = new PanelData();
        data.CityId = CoreBase.Game.User.CurrentCityId;
        data.Set("buildingData", bd);
        data.Set("tabIndex", tabIndex);
        Instance.OpenPanel(typeof(BuildingPanel), data);
    }

    /// <summary>
    /// Opens the watchtower on tab 1, logging and doing nothing when the current city has none.
    /// </summary>
    public static void OpenNavigation()
    {
        var bd = DataHelper.GetBuildingByType(BuildingType.Watchtower, CoreBase.Game.User.CurrentCityId);
        if (bd == null)
        {
            CoreBase.LogError("Failed to find navigator");
            return;
        }
        var data = new PanelData();
        data.CityId = CoreBase.Game.User.CurrentCityId;
        data.Set("buildingData", bd);
        data.Set("tabIndex", 1);
        Instance.OpenPanel(typeof(BuildingPanel), data);
    }
    
    /// <summary>
    /// Returns without opening anything while CoreBase.Params.RateUsEnabled is false.
    /// </summary>
    public static void ShowRateUsDialog(int reason)
    {
        if(CoreBase.Params.RateUsEnabled == false)
        {
            return;
        }

        var data = new PanelData();
        data.Set("reason", reason);
        Instance.OpenPanel(typeof(RateUsDialog), data);
        SoundManager.Instance.PlaySoundByName("game_rate");
    }

    /// <summary>
    /// data may be null; OpenPanel then supplies an empty PanelData.
    /// </summary>
    public static void OpenMiningInfoDialog(PanelData data = null)
    {
        Instance.OpenPanel(typeof(InfoDialog), data);
    }

    public static void OpenMonsterDenInfoDialog(LocationData locationData)
    {
        var data = new PanelData();
        data.Set("locationData", locationData);
        Instance.OpenPanel(typeof(InfoMonsterDenPanel), data);
    }

    public static void OpenCityRelocationConditionsDialog(Point worldPoint, System.Action<Point> relocateCallback)
    {
        var data = new PanelData();
        data.Set("caption", Language.Message.Attention);
        data.Set("relocateCallback", relocateCallback);
        data.Set("relocatePoint", worldPoint);
        Instance.OpenPanel(IoCSetup.ResolveType<CityRelocationConditionsDialog>(), data);
    }

    /// <summary>
    /// Open sentinel dialog without watchtower check
    /// </summary>
    /// <param name="locationType"></param>
    /// <param name="tabIndex"></param>
    public static void OpenSentinelPanel(LocationType locationType, int tabIndex = -1)
    {
        // Returns silently, without logging, when the current city has no watchtower. tabIndex is
        // stored only when it is not -1.
        var bd = DataHelper.GetBuildingByType(BuildingType.Watchtower, CoreBase.Game.User.CurrentCityId);
        if (bd == null)
        {
            return;
        }
        var data = new PanelData();
        data.CityId = bd.CityId;
        data.PlacementId = bd.PlacementId;
        data.Set("buildingData", bd);
        data.Set("locationType", locationType);
        if(tabIndex != -1)
        {
            data.Set("tabIndex", tabIndex);
        }
        SoundManager.Instance.PlaySoundByBuildingId(bd.Building.Type);
        Instance.OpenPanel(typeof(BuildingPanel), data);
    }

    #region Alert dialogs

    /// <summary>
    /// Wraps the arguments in an AlertDialogData and takes the shared path below.
    /// </summary>
    public static void OpenAlertDialog(string caption, string text, System.Action yesAction, string yesText = null, System.Action noAction = null, string noText = null, bool showCloseXButton = false)
    {
        OpenAlertDialog(new AlertDialogData(caption, text, yesAction, yesText, noAction, noText, showCloseXButton));
    }

    public static void OpenJewelSlotErrorDialog(string text)
    {
        var data = new PanelData();
        data.Set("text", text);
        Instance.OpenPanel(typeof(JewelSlotAlertDialog), data);
    }

    /// <summary>
    /// Turns an AlertDialogData into keyed PanelData for the resolved AlertDialog type. Optional
    /// parts such as the no button, close action, warning and point are stored only when present.
    /// parentControl is always stored, even when null.
    /// </summary>
    public static void OpenAlertDialog(AlertDialogData dialogData)
    {
        // Missing button texts are filled only when Language.Common is loaded. They are written
        // back into the caller's AlertDialogData.
        if(string.IsNullOrEmpty(dialogData.NoText) && Language.Common != null)
        {
            dialogData.NoText = Language.Common.Noo;
        }

        if(string.IsNullOrEmpty(dialogData.YesText) && Language.Common != null)
        {
            dialogData.YesText = Language.Common.Yes;
        }

        var data = new PanelData();
        data.Set("caption", dialogData.Caption);
        data.Set("text", dialogData.Text);
        data.Set("showCloseXButton", dialogData.ShowCloseXButton);
        data.Set("yesAction", dialogData.YesAction);
        data.Set("yesText", dialogData.YesText);
        data.Set("hideYesButton", dialogData.HideYesButton);
        // Without a NoAction, neither noAction nor noText is stored, even if NoText was filled
        // above.
        if(dialogData.NoAction != null)
        {
            data.Set("noAction", dialogData.NoAction);
            data.Set("noText", dialogData.NoText);
        }
        if(dialogData.CloseAction != null)
        {
            data.Set("closeAction", dialogData.CloseAction);
        }
        data.Set("parentControl", dialogData.ParentControl);

        if(string.IsNullOrEmpty(dialogData.WarningMessage) == false)
        {
            data.Set("warning", dialogData.WarningMessage);
        }

        if(dialogData.Point != null)
        {
            data.Set("point", dialogData.Point);
        }
        Instance.OpenPanel(IoCSetup.ResolveType<AlertDialog>(), data);
    }

    /// <summary>
    /// The title name comes from Titles_Name at the integer value of dignityId. The template and
    /// both inserted strings are wrapped in bracketed tags before formatting.
    /// </summary>
    public static void OpenDignityAlert(UserData user, DignityId dignityId, System.Action yesAction, System.Action noAction)
    {
        var data = new PanelData();
        data.Set("text", string.Format("[dca563]" + Language.PlaceOfPower_Title_Dialog.AssignToJarlNTitleN + "[-]", 
                                       "[ffe49c]" + DataHelper.GetUserName(user) + "[-]",
                                       "[ffe49c]" + Language.PlaceOfPower_Title_Dialog.Titles_Name[(int)dignityId].Value + "[-]"));
        data.Set("showCloseXButton", false);
        data.Set("yesAction", yesAction);
        data.Set("yesText", Language.Common.Yes);
        data.Set("noAction", noAction);
        data.Set("noText", Language.Common.Noo);
        data.Set("dignityId", dignityId);
        data.Set("userData", user);
        Instance.OpenPanel(IoCSetup.ResolveType<AlertDialog>(), data);
    }

    public static void OpenFBConectAwardDialog()
    {
        Instance.OpenPanel(typeof(FBConnectAwardPanel), new PanelData());
    }

    /// <summary>
    /// Yes pops the alert, then opens the bank with requiredMoney through GoToBank, which also
    /// raises the deposit trigger. No only pops.
    /// </summary>
    public static void OpenNotEnoughtMoneyDialog(DynamicControl parentControl = null, string warningMsg = null, int requiredMoney = 0)
    {
        var data = new PanelData();
        data.Set("text", Language.Message.ImpossibleToPerformActionNotEnoughGoldGoToBankToBuyGold);
        System.Action yesAction = () =>
        {
            Back();
            GoToBank(requiredMoney);
        };
        System.Action noAction = Back;
        data.Set("yesAction", yesAction);
        data.Set("yesText", Language.Common.Yes);
        data.Set("noAction", noAction);
        data.Set("noText", Language.Common.Noo);
        data.Set("parentControl", parentControl);
        if (string.IsNullOrEmpty(warningMsg) == false)
        {
            data.Set("warning", warningMsg);
        }
        Instance.OpenPanel(IoCSetup.ResolveType<AlertDialog>(), data);
    }

    /// <summary>
    /// Same flow with a zero money requirement and different texts, opening the type resolved for
    /// NotEnoughMoneyDialog.
    /// </summary>
    public static void OpenNotEnoughtMoneyForClanDialog(DynamicControl parentControl = null, string warningMsg = null)
    {
        var data = new PanelData();
        data.Set("text", Language.Message.ForClanCreationPlayerMustHaveGold);
        System.Action yesAction = () =>
        {
            Back();
            GoToBank(0);
        };
        System.Action noAction = Back;
        data.Set("yesAction", yesAction);
        data.Set("yesText", Language.Common.ToBankBtn);
        data.Set("noAction", noAction);
        data.Set("noText", Language.Common.Close);
        data.Set("parentControl", parentControl);
        if (string.IsNullOrEmpty(warningMsg) == false)
        {
            data.Set("warning", warningMsg);
        }
        Instance.OpenPanel(IoCSetup.ResolveType<NotEnoughMoneyDialog>(), data);
    }

    /// <summary>
    /// A single Close button that pops the dialog itself.
    /// </summary>
    public static void OpenWarningDialog(string text)
    {
        var data = new PanelData();
        data.Set("text", text);
        data.Set("yesAction", new System.Action(Back));
        data.Set("yesText", Language.Common.Close);
        Instance.OpenPanel(IoCSetup.ResolveType<AlertDialog>(), data);
    }

    public static void OpenAssaultRequirementsDialog(
        bool hasMilBlock, bool isAllianceMember, bool enemyIsHighLevel, bool enemyIsAllianceMember)
    {
        var data = new PanelData();
        data.Set("hasMilBlock", hasMilBlock);
        data.Set("isAllianceMember", isAllianceMember);
        data.Set("enemyIsHighLevel", enemyIsHighLevel);
        data.Set("enemyIsAllianceMember", enemyIsAllianceMember);
        Instance.OpenPanel(IoCSetup.ResolveType<AssaultRequirementsDialog>(), data);
    }

    public static void OpenAssaultStartDialog(AssaultData assaultData)
    {
        var data = new PanelData();
        data.Set("assaultData", assaultData);
        Instance.OpenPanel(IoCSetup.ResolveType<AssaultStartDialog>(), data);
    }

    /// <summary>
    /// Opens the bank through OpenBank, so the billing deposit trigger is raised each time.
    /// </summary>
    public static void GoToBank(int requiredMoney = 0)
    {
        OpenBank(requiredMoney);
    }

    #endregion

    /// <summary>
    /// A single Close button that pops the dialog; there is no no action.
    /// </summary>
    public static void OpenQueueBusyDialog(string caption, string text)
    {
        OpenAlertDialog(caption, text, Back, Language.Common.Close, null);
    }

    /// <summary>
    /// Clears IsPanelOpening before opening, so a pending open cannot drop the error dialog. The
    /// earlier open's callback still runs when its delay ends.
    /// </summary>
    public static void ShowError(string caption, string text, string errorCode = null, string buttonText = null, System.Action buttonAction = null, string additionalMessage = "")
    {
        var data = new PanelData();
        data.Set("caption", caption);
        data.Set("text", text);
        data.Set("errorCode", errorCode);
        data.Set("buttonText", buttonText);
        data.Set("buttonAction", buttonAction);
        data.Set("additionalMessage", additionalMessage);
        Instance.IsPanelOpening = false;
        Instance.OpenPanel(IoCSetup.ResolveType<ConnectionErrorDialog>(), data);
    }

    #region Map

    #region March speedup
    public static void ShowMarchSpeedup(int cityId, string queueKey)
    {
        var data = new PanelData();
        data.CityId = cityId;
        data.QueueKey = queueKey;
        SoundManager.Instance.PlaySoundByName("items");
        Instance.OpenPanel(
            typeof(MarchSpeedupPanel), data);
    }
    #endregion

    #region world location

    public static void ShowWorldSendUnitsPanel(WorldLocationData location, MarchType type)
    {
        var data = new PanelData();
        data.CityId = CoreBase.Game.User.CurrentCityId;
        data.WorldLocation = location;
        data.Set("marchType", type);
        Instance.OpenPanel(typeof(WorldSendUnitsPanel), data);
    }

    public static void OpenMarchDetails(MarchBaseData march)
    {
        var data = new PanelData();
        data.CityId = march.CityId;
        data.Set("march", march);
        Instance.OpenPanel(IoCSetup.ResolveType<CommandCenterMarchDetailPanel>(), data);
    }

    public static void OpenReinforceDetails(ReinforceData reinforce)
    {
        var data = new PanelData();
        data.CityId = reinforce.CityId;
        data.Set("reinforce", reinforce);
        Instance.OpenPanel(IoCSetup.ResolveType<CommandCenterReinforceDetailPanel>(), data);
    }

    public static void OpenEmbassyReinforceDetails(ReinforceData reinforce, bool showHero = true, bool isWonderPanel = false, bool withTop = true)
    {
        var data = new PanelData();
        data.CityId = reinforce.CityId;
        data.Set("reinforce", reinforce);
        data.Set("showHero", showHero);
        data.Set("isWonderPanel", isWonderPanel);
        data.Set("withTop", withTop);
        Instance.OpenPanel(IoCSetup.ResolveType<EmbassyReinforceDetailPanel>(), data);
    }

    public static void OpenCancelMarchDialog(MarchBaseData march)
    {
        var data = new PanelData();
        data.CityId = march.CityId;
        data.Set("march", march);
        Instance.OpenPanel(typeof(MarchCancelDialog), data);
    }

    public static void OpenSendResourcePanel(AllianceMemberData member, int cityId)
    {
        SoundManager.Instance.PlaySoundByName("click_base");
        var data = new PanelData();
        data.Set("cityId", cityId);
        data.Set("user", member);
        Instance.OpenPanel(IoCSetup.ResolveType<SendResourcesPanel>(), data);
    }

    /// <summary>
    /// A missing location or location data is replaced by a new WorldLocationData at pt. Points
    /// with X outside 0..511 or Y outside 0..1023 open nothing.
    /// </summary>
    public static void ShowWorldLocationDialog(WorldLocationData location, Point pt)
    {
        if(location == null || location.Data == null)
        {
            location = new WorldLocationData(pt, null, 0);
        }

        if(pt.X < 0 || pt.X > 511 || pt.Y < 0 || pt.Y > 1023)
        {
            return;
        }

        var kingdom = KingdomHelper.GetKingdom(pt.Z);
        if(kingdom != null)
        {
            // When the kingdom grid holds 0 at this cell, the dialog opens only for a location
            // with data whose type is neither Kingdom nor None.
            if (kingdom.cellType[pt.X, pt.Y] == 0)
            {
                if(location == null || location.Data == null || location.Data.Type == LocationType.Kingdom || location.Data.Type == LocationType.None)
                {
                    return;
                }
            }
        }

        var data = new PanelData();
        data.CityId = CoreBase.Game.User.CurrentCityId;
        data.WorldLocation = location;
        Instance.OpenPanel(IoCSetup.ResolveType<WorldLocationDialog>(), data);
    }

    /// <summary>
    /// A given location goes in WorldLocation; otherwise only the point is stored in
    /// WorldLocationPoint.
    /// </summary>
    public static void ShowWorldLocationEditBookmarkDialog(WorldLocationData location, bool bookmarkEdit = false, Point point = null)
    {
        var data = new PanelData();
        data.CityId = CoreBase.Game.User.CurrentCityId;
        if (location != null)
        {
            data.WorldLocation = location;
        }
        else
        {
            data.WorldLocationPoint = point;
        }
        
        data.Set("BookmarkEdit", bookmarkEdit);
        Instance.OpenPanel(typeof(WorldLocationEditBookmarkDialog), data);
    }

    public static void ShowSimpleResourceShopPanel(ItemType itemType)
    {
        var data = new PanelData();
        data.CityId = CoreBase.Game.User.CurrentCityId;
        data.Set("itemType", itemType);
        Instance.OpenPanel(IoCSetup.ResolveType<SimpleResourcesShopPanel>(), data);
    }

    public static void ShowGoToPositionDialog()
    {
        Instance.OpenPanel(typeof(GoToPositionDialog), null);
    }

    public static void ShowWorldWonderDialog(WorldLocationData location)
    {
        var data = new PanelData()
            {
                CityId = CoreBase.Game.User.CurrentCityId,
                WorldLocation = location
            };
        Instance.OpenPanel(IoCSetup.ResolveType<WorldWonderLocationDialog>(), data);
        SoundManager.Instance.PlaySoundByName("window_place_of_power");
    }

    /// <summary>
    /// WorldLocation is left unset when worldLocation is null. kingdomId -1 and showDignityTab
    /// false are the defaults.
    /// </summary>
    public static void ShowWorldWonderPanel(WorldLocationData worldLocation, int kingdomId = -1, bool showDignityTab = false)
    {
        var data = new PanelData()
            {
                
            };
        if(worldLocation != null)
        {
            data.WorldLocation = worldLocation;
        }
        data.Set("showDignityTab", showDignityTab);
        data.Set("kingdomId", kingdomId);
        Instance.OpenPanel(typeof(WorldWonderPanel), data);
        SoundManager.Instance.PlaySoundByName("enter_place_of_power");
    }

    public static void ShowDignitySelectPanel(UserData user)
    {
        var data = new PanelData()
            {
                
            };
        data.Set("selectedUser", user);
        Instance.OpenPanel(IoCSetup.ResolveType<DignitySelectPanel>(), data);
        SoundManager.Instance.PlaySoundByName("window_chose_reputes");

    }

    public static void OpenMoveCityWithAllianceDialog(System.Action yesAction)
    {
        var data = new PanelData();
        data.Set("yesAction", yesAction);
        Instance.OpenPanel(typeof(MoveCityWithAllianceDialog), data);
    }
    #endregion

    #region quest

    public static void OpenQuestList()
    {
        SoundManager.Instance.PlaySoundByName("quests_window_click");
        Instance.OpenPanel(IoCSetup.ResolveType<QuestListPanel>(), new PanelData());
    }

    /// <summary>
    /// Only the quest's Id is passed, as QuestKey.
    /// </summary>
    public static void OpenQuest(QuestBase quest)
    {
        var data = new PanelData()
            {
                QuestKey = quest.Id
            };
        Instance.OpenPanel(IoCSetup.ResolveType<QuestPanel>(), data);
    }
    
    public static void OpenDailyQuestInfo()
    {
        Instance.OpenPanel(IoCSetup.ResolveType<DailyQuestBonusDialog>());
    }

    #endregion

    public static void ShowTaskSpeedup(string queueKey)
    {
        var data = new PanelData();
        data.QueueKey = queueKey;
        SoundManager.Instance.PlaySoundByName("items");
        Instance.OpenPanel(typeof(TaskSpeedupPanel), data);
    }

    /// <summary>
    /// Same panel type as CraftSpeedup, but always for the current city.
    /// </summary>
    public static void ShowCraftSpeedup(string key)
    {
        var data = new PanelData()
            {
                CityId = CoreBase.Game.User.CurrentCityId,
                QueueKey = key
            };
        SoundManager.Instance.PlaySoundByName("items");
        Instance.OpenPanel(typeof(CraftSpeedupPanel), data);
    }

    /// <summary>
    /// Stores the armor, the message under mainText and whether the item is equipped.
    /// </summary>
    public static void ShowDisassembleDialog(ArmorData armorData, string text, bool isEquiped)
    {
        var data = new PanelData()
            {
                  
            };
        data.Set("armorData", armorData);
        data.Set("mainText", text);
        data.Set("isEquiped", isEquiped);
        Instance.OpenPanel(typeof(DisassembleItemDialog), data);
    }
    #endregion

    #region Hero Preview Panel



    public static void ShowHeroChangeName(int cityId)
    {
        SoundManager.Instance.PlaySoundByName("click_base", false);
        Instance.OpenPanel(typeof(RenameHeroDialog), new PanelData(){CityId = cityId} );
    }

    public static void ShowHeroChangeView(int cityId)
    {
        Instance.OpenPanel(IoCSetup.ResolveType<ChangeSkinPanel>(), new PanelData() {CityId = cityId});
    }

    public static void ShowHeroCharacteristics(int cityId)
    {
        Instance.OpenPanel(IoCSetup.ResolveType<HeroCharacteristicsPanel>(), new PanelData() { CityId = cityId });
    }

    public static void ShowHeroSetCharacteristics(int cityId, int setId)
    {
        var data = new PanelData();
        data.Set("cityId", cityId);
        data.Set("setId", setId);
        Instance.OpenPanel(typeof(HeroSetCharacteristicsPanel), data);
    }

    public static void ShowHeroSkillsCategoryPanel(int cityId, int tabIndex = 0)
    {
        var data = new PanelData(){ CityId = cityId };
        data.Set("tabIndex", tabIndex);
        Instance.OpenPanel(IoCSetup.ResolveType<HeroSkillsCategoryPanel>(), data);
    }

    /// <summary>
    /// Same panel type as ShowHeroSkillsCategoryPanel, opened with a setId and notEditable set to
    /// true.
    /// </summary>
    public static void ShowHeroSetSkillsCategoryPanel(int cityId, int setId)
    {
        var data = new PanelData() { CityId = cityId };
        data.Set("setId", setId);
        data.Set("notEditable", true);
        Instance.OpenPanel(IoCSetup.ResolveType<HeroSkillsCategoryPanel>(), data);
    }

    public static void ShowHeroSkills(int cityId)
    {
        Debug.Log(" -- PanelManagerHelper.ShowHeroSkills");
        Instance.OpenPanel(typeof(HeroSkillsPanel), new PanelData(){ CityId = cityId });
    }

    public static void ShowHeroXpItems()
    {
        Instance.OpenPanel(IoCSetup.ResolveType<HeroXpItemsPanel>());
    }

    public static void ShowHeroSpellPowerItems()
    {
        SoundManager.Instance.PlaySoundByName("items");
        Instance.OpenPanel(IoCSetup.ResolveType<HeroSpellPowerItemsPanel>());
    }

    public static void ShowHeroSetsAddPointsPanel(int setId)
    {
        var data = new PanelData();
        data.Set("setId", setId);
        Instance.OpenPanel(typeof(HeroSetsAddPointsPanel), data);
    }

    /// <summary>
    /// Always stores retunToHeroScreen as true, together with the slot and protection type.
    /// </summary>
    public static void ShowHeroInventory(int cityId, ProtectionType protectionType, int slotId)
    {
        var data = new PanelData(){ CityId = cityId };
        data.Set("protectionType", protectionType);
        data.Set("slotId", slotId);
        data.Set("retunToHeroScreen", true);
        Instance.OpenPanel(typeof(HeroInventoryPanel), data);
    }

    #endregion

    /// <summary>
    /// The button caption goes under btnCaption and the callback under action.
    /// </summary>
    public static void ShowTutorialDialog(string text, string buttonCaption, System.Action callback)
    {
        var data = new PanelData();
        data.Set("text", text);
        data.Set("btnCaption", buttonCaption);
        data.Set("action", callback);
        Instance.OpenPanel(typeof(TutorialDialog), data);
    }

    #region kingdom war
    public static void ShowKingdomLocationDialog(KingdomData kdata)
    {
        var data = new PanelData();
        data.Set("KingdomData", kdata);
        Instance.OpenPanel(typeof(KingdomInfoDialog), data);
        SoundManager.Instance.PlaySoundByName("window_kingdom");
    }
    #endregion

    public static void LetGetAcquainted()
    {
        Instance.OpenPanel(IoCSetup.ResolveType<LetGetAcquaintedDialog>());
        SoundManager.Instance.PlaySoundByName("familiarity_player");
    }
    public static void OpenChangeLeaderPanel(bool leaveAlliance = false)
    {
        var data = new PanelData();
        data.Set("leaveAlliance", leaveAlliance);
		Instance.OpenPanel(IoCSetup.ResolveType<AllianceGiveLeadershipPanel>(), data);
    }

    public static void ShowRatings()
    {
        SoundManager.Instance.PlaySoundByName("click_base");
        Instance.OpenPanel(typeof(RatingsPanel));
    }

    public static void ShowRatingTypeDialog(Braredex.Vikings.Server.API.RatingType active, System.Action<Braredex.Vikings.Server.API.RatingType> selectAction)
    {
        var data = new PanelData();
        data.Set("active", active);
        data.Set("action", selectAction);
        Instance.OpenPanel(IoCSetup.ResolveType<Gui.Ratings.RatingTypeDialog>(), data);
    }

    public static void ShowRatingPeriodDialog(Braredex.Vikings.Server.API.RatingPeriodType active, System.Action<Braredex.Vikings.Server.API.RatingPeriodType> selectAction)
    {
        var data = new PanelData();
        data.Set("active", active);
        data.Set("action", selectAction);
        Instance.OpenPanel(IoCSetup.ResolveType<Gui.Ratings.RatingPeriodDialog>(), data);
    }

    public static void OpenCantConnectToGooglePlayServeices()
    {
        Instance.OpenPanel(typeof(GoogleSignInProblem));
    }

    public static void OpenAchievementUnlockedButNotSigned(string achievement, int steps)
    {
        var data = new PanelData();
        data.Set("achievement", achievement);
        data.Set("steps", steps);
        Instance.OpenPanel(typeof(AchievementUnlockedButNotSigned), data);
    }

    public static void OpenSocialPanel()
    {
        Instance.OpenPanel(IoCSetup.ResolveType<Social.SocialPanel>());
    }

    public static void OpenSaveSocialPanel()
    {
        Instance.OpenPanel(IoCSetup.ResolveType<Social.LinkPanel>());
    }

    public static void OpenRestoreSocialPanel()
    {
        Instance.OpenPanel(IoCSetup.ResolveType<Social.RestorePanel>());
    }

    public static void OpenSocialErrorDialog()
    {
        Instance.OpenPanel(typeof(Social.ErrorDialog));
    }

    public static void OpenPromocodePanel()
    {
        Instance.OpenPanel(typeof(PromocodePanel));
    }

    #region Reports
    /// <summary>
    /// Returned by ShowMailReport when a report has a details section. It pairs the switcher
    /// control with the details block it toggles.
    /// </summary>
    public class MailReportResult
    {
        public ReportMailDetails DetailsSwitcher;
        public ReportMailDetailsInformation Details;
    }
    /// <summary>
    /// Clears the scroll and adds the top control and short info. The detail blocks are then chosen
    /// by mail kind: alliance reports first, then personal ones by MailType and battle type.
    /// Returns null when no details section was added, and for fail or unmatched types.
    /// </summary>
    public static MailReportResult ShowMailReport(Scroll scroll, ReportMailData mail)
    {
        scroll.CleanChilds();

        mailReportHelper.AddTopControl(scroll);
        scroll.AddChild(IoCSetup.Resolve<ReportMailShortInfo>());
        MailReportResult result = null;
        // Alliance reports always get the image. A spy battle type wins over the alliance message
        // type.
        if (mail.IsAlliance)
        {
            mailReportHelper.AddReportMailImage(scroll);
            if (mail.Battle.Type == BattleMailType.SpyAttack)
            {
                result = AddSpyAttackBlocks(scroll, mail);
            }
            else if (mail.Battle.Type == BattleMailType.SpyDefence)
            {
                result = AddSpyDefenceBlocks(scroll, mail);
            }
            else
            {
                // For other alliance reports, the message type picks the layout: both attack kinds
                // use the battle attack blocks and both defence kinds the defence blocks.
                switch (mail.AllianceType)
                {
                    case MessageType.Attack:
                        result = AddBattleAttackBlocks(scroll, mail);
                        break;
                    case MessageType.Defence:
                        result = AddDefenceBlocks(scroll, mail);
                        break;
                    case MessageType.SpyAttack:
                        result = AddBattleAttackBlocks(scroll, mail);
                        break;
                    case MessageType.SpyDefence:
                        result = AddDefenceBlocks(scroll, mail);
                        break;
                }
            }
        }
        else
        {
            // Fail reports skip the image, except HeroMonsterAttackFail, which is not in this
            // list.
            if (mail.Type != MailType.AttackFail && mail.Type != MailType.SpyFail && mail.Type != MailType.ReinforceFail && mail.Type != MailType.AssaultFail)
            {
                mailReportHelper.AddReportMailImage(scroll);
            }
            switch (mail.Type)
            {
                case MailType.Battle:
                    var battle = mail.Battle;
                    switch (battle.Type)
                    {
                        case BattleMailType.Attack:
                            result = AddBattleAttackBlocks(scroll, mail);
                            break;
                        case BattleMailType.Defence:
                            result = AddDefenceBlocks(scroll, mail);
                            break;
                        case BattleMailType.SpyAttack:
                            result = AddSpyAttackBlocks(scroll, mail);
                            break;
                        case BattleMailType.SpyDefence:
                            result = AddSpyDefenceBlocks(scroll, mail);
                            break;
                        case BattleMailType.Loot:
                            result = AddLootBlocks(scroll, mail);
                            break;
                        case BattleMailType.Assault:
                            result = AddAssaultBlocks(scroll, mail);
                            break;
                        case BattleMailType.AssaultRevert:
                            result = AddAssaultDefenceBlocks(scroll, mail);
                            break;
                    }
                    break;
                case MailType.Reinforce:
                    result = AddReinforceBlocks(scroll, mail);
                    break;
                case MailType.LootResources:
                    result = AddLootBlocks(scroll, mail);
                    break;
                case MailType.Resources:
                    result = AddResourcesBlocks(scroll, mail);
                    break;
                case MailType.HeroMonsterAttack:
                    result = AddHeroMonsterAttackBlocks(scroll, mail);
                    break;
                // Fail types add a text block through AddFailBlock and leave result null.
                case MailType.AttackFail:
                case MailType.SpyFail:
                case MailType.ReinforceFail:
                case MailType.AssaultFail:
                case MailType.HeroMonsterAttackFail:
                    AddFailBlock(scroll, mail);
                    break;
            }
        }

        return result;
    }

    #region Report blocks creation
    /// <summary>
    /// Adds resource gain on a win with resources, then three two-column rows: users, alliance info
    /// and units. The column order follows IsAttackerMine. The details section is added only on a
    /// win, and for a Castle target only when the current user took part.
    /// </summary>
    private static MailReportResult AddBattleAttackBlocks(Scroll scroll, ReportMailData mail)
    {
        var battle = mail.Battle;
        var isAttackerMine = mail.IsAttackerMine;
        if (battle.ResultType == BattleResultType.Won && battle.Resources != null)
        {
            scroll.AddChild(IoCSetup.Resolve<ReportMailResourceGain>());    
        }

        var packetedPanel = scroll.AddChild(new HorizontalLayout(HorizontalAnchor.Center));
        packetedPanel.AddChild(IoCSetup.Resolve<ReportMailUser>(isAttackerMine));
        // The defender column shows an alliance control for a Castle location, otherwise a user
        // control.
        packetedPanel.AddChild(mail.Battle.Defender.User.Location.Type == LocationType.Castle
                                   ? IoCSetup.Resolve<ReportMailAlliance>(!isAttackerMine) as DynamicControl
                                   : IoCSetup.Resolve<ReportMailUser>(!isAttackerMine));

        scroll.AddChild(new VBorderSpacingControl(6));
        packetedPanel = scroll.AddChild(new HorizontalLayout(HorizontalAnchor.Center));
        packetedPanel.AddChild(new UserAllianceInfoBlock(isAttackerMine));
        mailReportHelper.AddAllianceInfoBlock(!isAttackerMine, packetedPanel, mail.Battle.Defender.User.Location.Type, CreateEmptyBlock);

        mailReportHelper.AddCommonBlockSpacing(scroll);
       
        packetedPanel = scroll.AddChild(new HorizontalLayout(HorizontalAnchor.Center));
        packetedPanel.AddChild(IoCSetup.Resolve<ReportMailUserUnitsBattle>(isAttackerMine));
        // A Castle defender with alliance id 0 gets the empty spacer in place of a units column,
        // keeping two columns.
        if (mail.Battle.Defender.User.Location.Type == LocationType.Castle && mail.Battle.Defender.User.Alliance.Id == 0)
        {
            packetedPanel.AddChild(CreateEmptyBlock());
        }
        else
        {
            packetedPanel.AddChild(IoCSetup.Resolve<ReportMailUserUnitsBattle>(!isAttackerMine));
        }

        if (battle.ResultType != BattleResultType.Won)
        {
            return null;
        }

        // For Castle targets, isHide becomes true when the current user is the main attacker or
        // appears in Attackers. Details are added only in that case.
        if (mail.Battle.Defender.User.Location.Type == LocationType.Castle)
        {
            bool isHide = battle.Attacker.User.Id == CoreBase.Game.User.Id;
            for (int i = 0; i < battle.Attackers.Count; i++)
            {
                if (battle.Attackers[i].User.Id == CoreBase.Game.User.Id)
                {
                    isHide = true;
                    break;
                }
            }

            if (isHide == false)
            {
                return null;
            }
        }

        mailReportHelper.AddCommonBlockSpacing(scroll);
        var switcher = scroll.AddChild(IoCSetup.Resolve<ReportMailDetails>()) as ReportMailDetails;
        var details = scroll.AddChild(IoCSetup.Resolve<ReportMailDetailsInformation>(mail)) as ReportMailDetailsInformation;
        return new MailReportResult() { DetailsSwitcher = switcher, Details = details};
    }

    /// <summary>
    /// Defence layout with the columns swapped: the false-flag control first, then the true one.
    /// Resource gain appears on a lost defence. For Castle targets, details require the current
    /// user to be the defender or one of the reinforcements.
    /// </summary>
    private static MailReportResult AddDefenceBlocks(Scroll scroll, ReportMailData mail)
    {
        var battle = mail.Battle;
        if (battle.Type == BattleMailType.Defence && battle.ResultType == BattleResultType.Lost && battle.Resources != null)
        {
            scroll.AddChild(IoCSetup.Resolve<ReportMailResourceGain>());
        }

        var packetedPanel = scroll.AddChild(new HorizontalLayout(HorizontalAnchor.Center));
        packetedPanel.AddChild(mail.Battle.Defender.User.Location.Type == LocationType.Castle ? IoCSetup.Resolve<ReportMailAlliance>(false) as DynamicControl : IoCSetup.Resolve<ReportMailUser>(false));
        packetedPanel.AddChild(IoCSetup.Resolve<ReportMailUser>(true));

        mailReportHelper.AddCommonBlockSpacing(scroll);

        packetedPanel = scroll.AddChild(new HorizontalLayout(HorizontalAnchor.Center));
        mailReportHelper.AddAllianceInfoBlock(false, packetedPanel, mail.Battle.Defender.User.Location.Type, CreateEmptyBlock);
        packetedPanel.AddChild(new UserAllianceInfoBlock(true));

        mailReportHelper.AddCommonBlockSpacing(scroll);

        packetedPanel = scroll.AddChild(new HorizontalLayout(HorizontalAnchor.Center));
        packetedPanel.AddChild(IoCSetup.Resolve<ReportMailUserUnitsBattle>(false));
        packetedPanel.AddChild(IoCSetup.Resolve<ReportMailUserUnitsBattle>(true));

        if (battle.ResultType != BattleResultType.Won)
        {
            return null;
        }

        if (mail.Battle.Defender.User.Location.Type == LocationType.Castle)
        {
            bool isHide = battle.Defender.User.Id == CoreBase.Game.User.Id;
            for (int i = 0; i < battle.Reinforces.Count; i++)
            {
                if (battle.Reinforces[i].User.Id == CoreBase.Game.User.Id)
                {
                    isHide = true;
                    break;
                }
            }

            if (isHide == false)
            {
                return null;
            }
        }

        mailReportHelper.AddCommonBlockSpacing(scroll);

        var switcher = scroll.AddChild(IoCSetup.Resolve<ReportMailDetails>()) as ReportMailDetails;
        var details = scroll.AddChild(IoCSetup.Resolve<ReportMailDetailsInformation>(mail)) as ReportMailDetailsInformation;

        return new MailReportResult() { DetailsSwitcher = switcher, Details = details};
    }

    /// <summary>
    /// Like the attack layout, but the units row always has two columns, and a win always gets
    /// details. The spacing comes from AddSpacingBeforeDetails.
    /// </summary>
    private static MailReportResult AddAssaultBlocks(Scroll scroll, ReportMailData mail)
    {
        var battle = mail.Battle;
        var isAttackerMine = mail.IsAttackerMine;
        if (battle.ResultType == BattleResultType.Won && battle.Resources != null)
        {
            scroll.AddChild(IoCSetup.Resolve<ReportMailResourceGain>());
        }

        var packetedPanel = scroll.AddChild(new HorizontalLayout(HorizontalAnchor.Center));
        packetedPanel.AddChild(IoCSetup.Resolve<ReportMailUser>(isAttackerMine));
        packetedPanel.AddChild(mail.Battle.Defender.User.Location.Type == LocationType.Castle
                                   ? IoCSetup.Resolve<ReportMailAlliance>(!isAttackerMine) as DynamicControl
                                   : IoCSetup.Resolve<ReportMailUser>(!isAttackerMine));
        mailReportHelper.AddCommonBlockSpacing(scroll);

        packetedPanel = scroll.AddChild(new HorizontalLayout(HorizontalAnchor.Center));
        packetedPanel.AddChild(new UserAllianceInfoBlock(isAttackerMine));
        mailReportHelper.AddAllianceInfoBlock(!isAttackerMine, packetedPanel, mail.Battle.Defender.User.Location.Type, CreateEmptyBlock);

        mailReportHelper.AddCommonBlockSpacing(scroll);

        packetedPanel = scroll.AddChild(new HorizontalLayout(HorizontalAnchor.Center));
        packetedPanel.AddChild(IoCSetup.Resolve<ReportMailUserUnitsBattle>(isAttackerMine));
        packetedPanel.AddChild(IoCSetup.Resolve<ReportMailUserUnitsBattle>(!isAttackerMine));

        if (battle.ResultType != BattleResultType.Won)
        {
            return null;
        }

        mailReportHelper.AddSpacingBeforeDetails(scroll);

        var switcher = scroll.AddChild(IoCSetup.Resolve<ReportMailDetails>()) as ReportMailDetails;
        var details = scroll.AddChild(IoCSetup.Resolve<ReportMailDetailsInformation>(mail)) as ReportMailDetailsInformation;
        return new MailReportResult() { DetailsSwitcher = switcher, Details = details};
    }

    /// <summary>
    /// Mirror of AddDefenceBlocks for AssaultRevert battles, with the same Castle participation
    /// check before details.
    /// </summary>
    private static MailReportResult AddAssaultDefenceBlocks(Scroll scroll, ReportMailData mail)
    {
        var battle = mail.Battle;
        if (battle.Type == BattleMailType.AssaultRevert && battle.ResultType == BattleResultType.Lost && battle.Resources != null)
        {
            scroll.AddChild(IoCSetup.Resolve<ReportMailResourceGain>());
        }

        var packetedPanel = scroll.AddChild(new HorizontalLayout(HorizontalAnchor.Center));
        packetedPanel.AddChild(mail.Battle.Defender.User.Location.Type == LocationType.Castle ? IoCSetup.Resolve<ReportMailAlliance>(false) as DynamicControl : IoCSetup.Resolve<ReportMailUser>(false));
        packetedPanel.AddChild(IoCSetup.Resolve<ReportMailUser>(true));

        mailReportHelper.AddCommonBlockSpacing(scroll);

        packetedPanel = scroll.AddChild(new HorizontalLayout(HorizontalAnchor.Center));
        mailReportHelper.AddAllianceInfoBlock(false, packetedPanel, mail.Battle.Defender.User.Location.Type, CreateEmptyBlock);
        packetedPanel.AddChild(new UserAllianceInfoBlock(true));

        mailReportHelper.AddCommonBlockSpacing(scroll);

        packetedPanel = scroll.AddChild(new HorizontalLayout(HorizontalAnchor.Center));
        packetedPanel.AddChild(IoCSetup.Resolve<ReportMailUserUnitsBattle>(false));
        packetedPanel.AddChild(IoCSetup.Resolve<ReportMailUserUnitsBattle>(true));

        if (battle.ResultType != BattleResultType.Won)
        {
            return null;
        }

        if (mail.Battle.Defender.User.Location.Type == LocationType.Castle)
        {
            bool isHide = battle.Defender.User.Id == CoreBase.Game.User.Id;
            for (int i = 0; i < battle.Reinforces.Count; i++)
            {
                if (battle.Reinforces[i].User.Id == CoreBase.Game.User.Id)
                {
                    isHide = true;
                    break;
                }
            }

            if (isHide == false)
            {
                return null;
            }
        }

        mailReportHelper.AddCommonBlockSpacing(scroll);

        var switcher = scroll.AddChild(IoCSetup.Resolve<ReportMailDetails>()) as ReportMailDetails;
        var details = scroll.AddChild(IoCSetup.Resolve<ReportMailDetailsInformation>(mail)) as ReportMailDetailsInformation;
        return new MailReportResult() { DetailsSwitcher = switcher, Details = details};
    }

    /// <summary>
    /// On a win, resource gain (if any) and the spy units block come before the user rows. Details
    /// follow on every win, with no Castle check.
    /// </summary>
    private static MailReportResult AddSpyAttackBlocks(Scroll scroll, ReportMailData mail)
    {
        var battle = mail.Battle;
        if (battle.ResultType == BattleResultType.Won)
        {
            if (battle.Resources != null)
            {
                scroll.AddChild(IoCSetup.Resolve<ReportMailResourceGain>());
                mailReportHelper.AddCommonBlockSpacing(scroll);
            }

            scroll.AddChild(IoCSetup.Resolve<ReportMailSpyUnitsInfoBlock>(true, 5));
            mailReportHelper.AddCommonBlockSpacing(scroll);
        }

        var packetedPanel = scroll.AddChild(new HorizontalLayout(HorizontalAnchor.Center));
        packetedPanel.AddChild(IoCSetup.Resolve<ReportMailUser>(true));
        packetedPanel.AddChild(mail.Battle.Defender.User.Location.Type == LocationType.Castle ? IoCSetup.Resolve<ReportMailAlliance>(false) as DynamicControl : IoCSetup.Resolve<ReportMailUser>(false));

        mailReportHelper.AddCommonBlockSpacing(scroll);

        packetedPanel = scroll.AddChild(new HorizontalLayout(HorizontalAnchor.Center));
        packetedPanel.AddChild(new UserAllianceInfoBlock(true));
        mailReportHelper.AddAllianceInfoBlock(false, packetedPanel, mail.Battle.Defender.User.Location.Type, CreateEmptyBlock);

        mailReportHelper.AddCommonBlockSpacing(scroll);

        packetedPanel = scroll.AddChild(new HorizontalLayout(HorizontalAnchor.Center));
        packetedPanel.AddChild(IoCSetup.Resolve<ReportMailUserUnitsBattle>(true));
        packetedPanel.AddChild(IoCSetup.Resolve<ReportMailUserUnitsBattle>(false));

        if (battle.ResultType != BattleResultType.Won)
        {
            return null;
        }

        mailReportHelper.AddCommonBlockSpacing(scroll);

        var switcher = scroll.AddChild(IoCSetup.Resolve<ReportMailDetails>()) as ReportMailDetails;
        var details = scroll.AddChild(IoCSetup.Resolve<ReportMailDetailsInformation>(mail)) as ReportMailDetailsInformation;
        return new MailReportResult() { DetailsSwitcher = switcher, Details = details};
    }

    private static MailReportResult AddSpyDefenceBlocks(Scroll scroll, ReportMailData mail)
    {
        var battle = mail.Battle;
        // Resource gain appears only for a lost battle of the Defence type with resources present.
        if (battle.Type == BattleMailType.Defence && battle.ResultType == BattleResultType.Lost && battle.Resources != null)
        {
            scroll.AddChild(IoCSetup.Resolve<ReportMailResourceGain>());
        }

        var packetedPanel = scroll.AddChild(new HorizontalLayout(HorizontalAnchor.Center));
        if (mail.Battle.Defender.User.Location.Type == LocationType.Castle)
        {
            packetedPanel.AddChild(IoCSetup.Resolve<ReportMailAlliance>(false));
        }
        else
        {
            packetedPanel.AddChild(IoCSetup.Resolve<ReportMailUser>(false));
        }
        packetedPanel.AddChild(IoCSetup.Resolve<ReportMailUser>(true));

        mailReportHelper.AddCommonBlockSpacing(scroll);

        packetedPanel = scroll.AddChild(new HorizontalLayout(HorizontalAnchor.Center));
        mailReportHelper.AddAllianceInfoBlock(false, packetedPanel, mail.Battle.Defender.User.Location.Type, CreateEmptyBlock);
        packetedPanel.AddChild(new UserAllianceInfoBlock(true));

        mailReportHelper.AddCommonBlockSpacing(scroll);

        packetedPanel = scroll.AddChild(new HorizontalLayout(HorizontalAnchor.Center));
        packetedPanel.AddChild(IoCSetup.Resolve<ReportMailUserUnitsBattle>(false));
        packetedPanel.AddChild(IoCSetup.Resolve<ReportMailUserUnitsBattle>(true));

        if (battle.ResultType != BattleResultType.Won)
        {
            return null;
        }

        if (mail.Battle.Defender.User.Location.Type == LocationType.Castle)
        {
            bool isHide = battle.Defender.User.Id == CoreBase.Game.User.Id;
            for (int i = 0; i < battle.Reinforces.Count; i++)
            {
                if (battle.Reinforces[i].User.Id == CoreBase.Game.User.Id)
                {
                    isHide = true;
                    break;
                }
            }

            if (isHide == false)
            {
                return null;
            }
        }

        mailReportHelper.AddCommonBlockSpacing(scroll);

        var switcher = scroll.AddChild(IoCSetup.Resolve<ReportMailDetails>()) as ReportMailDetails;
        var details = scroll.AddChild(IoCSetup.Resolve<ReportMailDetailsInformation>(mail)) as ReportMailDetailsInformation;
        return new MailReportResult(){ DetailsSwitcher = switcher, Details = details};
    }

    /// <summary>
    /// Units block, then receiver and sender columns. Always returns null, so reinforce reports
    /// have no details section.
    /// </summary>
    private static MailReportResult AddReinforceBlocks(Scroll scroll, ReportMailData mail)
    {
        scroll.AddChild(IoCSetup.Resolve<ReportMailUserUnits>(true, 5, true));
        mailReportHelper.AddCommonBlockSpacing(scroll);

        var packetedPanel = scroll.AddChild(new HorizontalLayout(HorizontalAnchor.Center));
        packetedPanel.AddChild(IoCSetup.Resolve<ReportMailUserReinforce>(mail.Reinforce.Receiver, true));
        packetedPanel.AddChild(IoCSetup.Resolve<ReportMailUserReinforce>(mail.Reinforce.Sender, false));
        return null;
    }

    /// <summary>
    /// Resource gain and units only; always returns null.
    /// </summary>
    private static MailReportResult AddLootBlocks(Scroll scroll, ReportMailData mail)
    {
        scroll.AddChild(IoCSetup.Resolve<ReportMailResourceGain>());
        scroll.AddChild(IoCSetup.Resolve<ReportMailUserUnits>(true, 5));
        return null;
    }

    /// <summary>
    /// Incoming resources plus two resource columns; always returns null.
    /// </summary>
    private static MailReportResult AddResourcesBlocks(Scroll scroll, ReportMailData mail)
    {
        scroll.AddChild(IoCSetup.Resolve<ReportMailResourcesCome>());
        mailReportHelper.AddCommonBlockSpacing(scroll);
        var packetedPanel = scroll.AddChild(new HorizontalLayout(HorizontalAnchor.Center));
        packetedPanel.AddChild(new ReportUserResourcesDetails(true));
        packetedPanel.AddChild(new ReportUserResourcesDetails(false));
        return null;
    }

    /// <summary>
    /// Presents are shown only when the list is non-empty. Details are added only when
    /// CalculateBonusesForMonsterReport finds a bonus to report.
    /// </summary>
    private static MailReportResult AddHeroMonsterAttackBlocks(Scroll scroll, ReportMailData mail)
    {
        var monster = mail.Monster;
        if (monster.Presents != null && monster.Presents.Count > 0)
        {
            scroll.AddChild(IoCSetup.Resolve<ReportMailMonsterPresents>());
        }

        var packetedPanel = scroll.AddChild(new HorizontalLayout(HorizontalAnchor.Center));
        packetedPanel.AddChild(IoCSetup.Resolve<ReportHeroMonsterAttack>(true));
        packetedPanel.AddChild(IoCSetup.Resolve<ReportMonsterInfoBlock>(false));

        if (CalculateBonusesForMonsterReport(mail) == false)
        {
            return null;
        }

        mailReportHelper.AddSpacingBeforeDetails(scroll);
        
        var switcher = (ReportMailDetails)scroll.AddChild(IoCSetup.Resolve<ReportMailDetails>(false, true));
        var details = scroll.AddChild(IoCSetup.Resolve<ReportMailDetailsInformation>(mail)) as ReportMailDetailsInformation;
        return new MailReportResult(){ DetailsSwitcher = switcher, Details = details};
    }

    /// <summary>
    /// Sets the block's Reason from localized text chosen by mail type and reason.
    /// </summary>
    private static void AddFailBlock(Scroll scroll, ReportMailData mail)
    {
        var block = scroll.AddChild<MailDescriptionBlock>();
        // Null checks along the whole chain. The result is used only for AssaultFail.
        bool isPowerPlaceAttack = mail.Battle != null && mail.Battle.Defender != null && mail.Battle.Defender.User != null
                                  && mail.Battle.Defender.User.Location != null && mail.Battle.Defender.User.Location.Type == LocationType.Castle;
        switch (mail.Type)
        {
            case MailType.AttackFail:
                if (mail.AttackFail.Reason == AttackFailReason.PowerPlaceDefanceOnlyClan)
                {
                    block.Reason = Language.ReportsMoreDetailed_Dialogs.PowerPlaceInStatusDefencePlayrCannotAttack;
                }
                else if(mail.AttackFail.Reason == AttackFailReason.OnlyClanMemberCanAttackPowerPlace)
                {
                    block.Reason = Language.ReportsMoreDetailed_Dialogs.AttackPowerPlaceCanOnlyClanMember;
                }
                else
                {
                    // Other attack reasons index ActionNotCompleted_Attack by the reason's integer
                    // value.
                    block.Reason = Language.ReportsMoreDetailed_Dialogs.ActionNotCompleted_Attack[(int)mail.AttackFail.Reason];
                }
                break;
            case MailType.SpyFail:
                block.Reason = Language.ReportsMoreDetailed_Dialogs.ActionNotCompleted_Espionage[(int)mail.SpyFail.Reason];
                break;
            case MailType.ReinforceFail:
                block.Reason = Language.ReportsMoreDetailed_Dialogs.ActionNotCompleted_Reinforcements[(int)mail.ReinforceFail.Reason];
                break;
            case MailType.AssaultFail:
                if (isPowerPlaceAttack && mail.AssaultFail.Reason == AssaultFailReason.PowerPlaceDefanceOnly)
                {
                    block.Reason = Language.ReportsMoreDetailed_Dialogs.PowerPlaceInStatusDefencePlayrCannotAttack;
                }
                else
                {
                    block.Reason = Language.ReportsMoreDetailed_Dialogs.ActionNotCompleted_Onslaught[(int)mail.AssaultFail.Reason];
                    
                }
                break;
            case MailType.HeroMonsterAttackFail:
                // Monster fail reasons not listed here leave Reason unset.
                switch (mail.MonsterFail.Reason)
                {
                    case HeroMonsterFailReason.OnlyClanMemberCanAttack:
                        block.Reason = Language.ReportsMoreDetailed_Dialogs.ForAttackInvadersJarlMustJoinClan;
                        break;
                    case HeroMonsterFailReason.MonsterAlreadyDestroyed:
                        block.Reason = Language.ReportsMoreDetailed_Dialogs.InvaderDestroyByJarl;
                        break;
                    case HeroMonsterFailReason.LifeOver:
                        block.Reason = Language.ReportsMoreDetailed_Dialogs.TimeLifeInvaderOver;
                        break;
                    case HeroMonsterFailReason.HeroHaveNotEnoughEnergy:
                        block.Reason = Language.InvadersReport_Dialog.YourHerodidntHaveEnoughEnergyToAttackInvader;
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Fixed spacer of 368 by 0 that takes a missing column's place, so a two-column row keeps its
    /// layout.
    /// </summary>
    private static SpacingControl CreateEmptyBlock()
    {
        return new SpacingControl(368, 0);
    }

    /// <summary>
    /// Returns true at the first hero skill that is in the dictionary, has a report bonus mapping
    /// and has the hero's level. Failing that, it returns true at the first attacker bonus with a
    /// mapping, and false otherwise. No values are computed or stored here.
    /// </summary>
    private static bool CalculateBonusesForMonsterReport(ReportMailData mail)
    {
        var hero = mail.Monster.Attacker.Hero;
        foreach (var bonus in hero.Skills)
        {
            HeroSkill skill;
            if(CoreBase.Game.Dictionary.HeroSkills.TryGetValue(bonus.Key, out skill) == false)
            {
                continue;
            }

            Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusItemInfo bonusItemInfo = ReportBonusHelper.GetHeroMonsterMailAttackBonus(skill.Id);
            if (bonusItemInfo == null)
            {
                continue;
            }

            HeroLevel heroLevel;
            if(skill.Levels.TryGetValue(bonus.Value, out heroLevel) == false)
            {
                continue;
            }

            return true;
        }

        var bonuses = mail.Monster.Attacker.Bonuses.List;
        for (int i = 0; i < bonuses.Count; i++)
        {
            var bonus = bonuses[i];
            Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusItemInfo bonusItemInfo = ReportBonusHelper.GetBonusMonsterMailBonus(bonus.Id);
            if (bonusItemInfo == null)
            {
                continue;
            }

            return true;
        }

        return false;
    }
    #endregion
    #endregion

    /// <summary>
    /// Input to OpenAlertDialog. Unset texts are defaulted there, and unset actions leave their
    /// keys out.
    /// </summary>
    public class AlertDialogData
    {
        public string Caption;
        public string Text;
        public System.Action YesAction;
        public string YesText;
        public bool HideYesButton;
        public System.Action NoAction;
        public string NoText;
        public DynamicControl ParentControl;
        public string WarningMessage;
        public System.Action CloseAction;
        public bool ShowCloseXButton;
        public Point Point;

        public AlertDialogData()
        {
        }

        /// <summary>
        /// Leaves HideYesButton, ParentControl, WarningMessage, CloseAction and Point at their
        /// defaults. Callers set those with an object initializer, as OpenAllianceLeaveWarning
        /// does.
        /// </summary>
        public AlertDialogData(string caption, string text, System.Action yesAction, string yesText = null, System.Action noAction = null, string noText = null, bool showCloseXButton = false)
        {
            Caption = caption;
            Text = text;
            YesAction = yesAction;
            YesText = yesText;
            NoAction = noAction;
            NoText = noText;
            ShowCloseXButton = showCloseXButton;
        }
    }
}
