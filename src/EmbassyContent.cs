/*
 * Embassy defence tab content, with the same flow as the assault tab but carrying an isWonderPanel
 * flag. It adds a resolved reinforcement list and, on a click, plays a sound and opens the
 * reinforcement details panel. It restores tab visibility and caption when backing out of a
 * selected view.
 */
using Data;
using UnityEngine;
using EZData;

public class EmbassyContent : BuildingContentControl
{
    #region constants

    private readonly TabControl _tabControl;

    /// <summary>
    /// Forwarded both to the list resolution and to the details panel, so the list and details
    /// match the wonder or embassy variant.
    /// </summary>
    private readonly bool _isWonderPanel;

    #endregion

    #region controls

    private EmbassyClassListContent _listClass;

    private EmbassyItemSelectedContent _selectedDefence;

    #endregion

    #region properties

    private CaptionPanel CaptionPanel
    {
        get { return ParentPanel as CaptionPanel; }
    }
    #endregion

    #region ctor

    public EmbassyContent(TabControl tabControl,bool isWonderPanel = false, string prefab = "EmptyControlWithBackground") : base(prefab)
    {
        _tabControl = tabControl;
        _isWonderPanel = isWonderPanel;
    }

    #endregion

    #region controls

    public override bool Back()
    {
        // Returns false when there is no selected view to close, after re-showing the tabs.
        if (_selectedDefence == null)
        {
            SetTabsVisibility(true);
            return false;
            }

        if (_selectedDefence != null)
        {
            // Cleans and drops the selected view, then shows the tabs and the list again before
            // returning true.
            _selectedDefence.Clean();
            _selectedDefence = null;
            SetTabsVisibility(true);
            _listClass.Visible = true;
        }

        UpdateCaption();
        return true;
    }

    public void SelectDefence(ReinforceData reinforce)
    {
        // Unlike the assault tab, the second flag comes from _isWonderPanel instead of being fixed
        // at false.
        PanelManager.OpenEmbassyReinforceDetails(reinforce, true, _isWonderPanel, true);
    }

    public void UpdateCaption()
    {
        CaptionPanel panel = CaptionPanel;
        if (panel == null)
            return;

        if (_selectedDefence != null)
            panel.Caption = Language.Embassy_Dialog.Connected_Win_Name;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // The list is resolved with false and the wonder flag. The assault tab resolves it with
        // true alone.
        _listClass = IoCSetup.Resolve<EmbassyClassListContent>(false,_isWonderPanel);
        _listClass.Clicked += DefenceClickedHandler;
        AddChild(_listClass);
        UpdateCaption();
    }

    #endregion

    #region private methods

    private void DefenceClickedHandler(ReinforceData reinforce)
    {
        SoundManager.Instance.PlaySoundByName("click_base", false);
        SelectDefence(reinforce);
    }

    private void SetTabsVisibility(bool value)
    {
        // The tab control is optional, so a null one is skipped.
        if (_tabControl != null)
            _tabControl.SetTabsVisibility(value);
    }

    #endregion
}
