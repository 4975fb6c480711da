/*
 * Shows an in-progress jewel combination as a progress block with a cancel option. The constructor
 * fills the icon, name and class name for the crafted jewel and class, and CreateControls sizes
 * the layer to the parent and tints the class marker. Each progress tick recomputes the remaining
 * time, the fill and whether the free boost is offered, and removes the layer near completion.
 * Cancel, paid boost and free boost each send the craft's key and the current city to the server
 * or panel manager.
 */
using Dialogs;
using System.Collections.Generic;

using EZData;

using UnityEngine;

public class JewelryCombinationLayer : ProgressBlock
{
    /// <summary>
    /// The craft being shown. Its Id indexes the jewel dictionary and its Key identifies the craft
    /// in server and speedup calls.
    /// </summary>
    private readonly Data.JewelCraftData _craftData;
    /// <summary>
    /// Parent size used only for the first placement in CreateControls. Later layouts read the live
    /// parent widget instead.
    /// </summary>
    private readonly Point _parentSize;

    private readonly MaterialClassType _classType;

    private UISprite _classSprite;

    private readonly EZData.Property<Texture2D> _privateJewelImageProperty = new EZData.Property<Texture2D>();
    private readonly EZData.Property<string> _privateResultNameProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateResultClassNameProperty = new EZData.Property<string>();
    private readonly EZData.Property<Texture2D> _privateJewelClassProperty = new EZData.Property<Texture2D>();

    public JewelryCombinationLayer(Data.JewelCraftData craftData, Point parentSize, MaterialClassType classType)
        : base("BuildingsPanel/Jewelry/Combination/CombineProgress")
    {
        _craftData = craftData;
        _parentSize = parentSize;
        _classType = classType;
        // Excluded from automatic layout, because the layer positions itself over its parent.
        ExcludeFromLayout = true;

        var jewel = CoreBase.Game.Dictionary.Jewels[_craftData.Id];

        // The class value selects the icon level, as in the other jewelry panels.
        SetImage(JewelImageProperty, jewel.GetIconByLevel((int)classType), false);

        ResultName = jewel.Name;
        // The class's integer value indexes the localized list of class names.
        ResultClassName = (string)Language.Forge_Dialog.Material_Types[(int)classType];
    }

    #region Properties

    public Property<Texture2D> JewelImageProperty
    {
        get { return _privateJewelImageProperty; }
    }

    public Texture2D JewelImage
    {
        get { return JewelImageProperty.GetValue(); }
        set { JewelImageProperty.SetValue(value); }
    }

    public Property<string> ResultNameProperty
    {
        get { return _privateResultNameProperty; }
    }

    public string ResultName
    {
        get { return ResultNameProperty.GetValue(); }
        set { ResultNameProperty.SetValue(value); }
    }

    public Property<string> ResultClassNameProperty
    {
        get { return _privateResultClassNameProperty; }
    }

    public string ResultClassName
    {
        get { return ResultClassNameProperty.GetValue(); }
        set { ResultClassNameProperty.SetValue(value); }
    }

    public Property<Texture2D> JewelClassProperty
    {
        get { return _privateJewelClassProperty; }
    }

    public Texture2D JewelClass
    {
        get { return JewelClassProperty.GetValue(); }
        set { JewelClassProperty.SetValue(value); }
    }

    #endregion
    
    /// <summary>
    /// Opens the jewelry information dialog in its Information state for this jewel and class. The
    /// class and dictionary entry are passed under the keys "class" and "jewel".
    /// </summary>
    public void InfoClick()
    {
        var panelData = new PanelData();

        panelData.Set("state", JewelryInformationDialog.JewelryInformationState.Information);
        panelData.Set("class", _classType);
        panelData.Set("jewel", CoreBase.Game.Dictionary.Jewels[_craftData.Id]);

        PanelManager.Instance.OpenPanel(typeof(JewelryInformationDialog), panelData);
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        
        // The left edge is placed at minus half the parent width, so the layer spans the parent
        // centered on the origin. For example, a parent of 600 by 400 gives x = -300, width 600
        // and height 400.
        this.SetPositionAndRect(-_parentSize.X / 2, 0, _parentSize.X, _parentSize.Y);

        Title = Language.Jewellery_Dialog.ProcessCombineGems;

        // The class marker sprite must exist at this path in the prefab. Its color comes from the
        // hex string for the class.
        _classSprite = Instance.transform.Find("Panel/Icon/MaterialClass").GetComponent<UISprite>();
        
        Color color;
        NguiColorBinding.HexToColor(DataHelper.GetMaterialClassTypeColor(_classType), out color);

        _classSprite.color = color;
    }

    protected override void UpdateProgressTime()
    {
        base.UpdateProgressTime();

        // The free boost is offered only while the remaining time is below the free-speedup
        // threshold in seconds.
        FreeBoostEnabled = _craftData.RemainingTime < DataHelper.GetFreeSpeedupSeconds();
        TimeLeft = Helper.SecondsToString(_craftData.RemainingTime);

        // The fill is elapsed time divided by total time, computed from the craft data on every
        // tick.
        ScrollValue = (_craftData.TotalTime - _craftData.RemainingTime)/_craftData.TotalTime;

        // When one second or less remains, the layer cleans itself so the finished craft no longer
        // shows a progress view.
        if (_craftData.RemainingTime <= 1)
        {
            Clean();
        }
    }
    
    /// <summary>
    /// Repeats the centered placement from the parent's current widget size. Without a parent it
    /// does nothing, so the last placement stays.
    /// </summary>
    protected override void CustomUpdateLayout()
    {
        if (Parent == null)
        {
            return;
        }

        this.SetPositionAndRect((int)(-Parent.UIWidget.width * 0.5f), 0, Parent.UIWidget.width, Parent.UIWidget.height);
    }

    /// <summary>
    /// Asks for confirmation before cancelling. Both answers play the close sound and go back; only
    /// Yes sends the cancel request for this craft.
    /// </summary>
    public override void CancelClick()
    {
        var okButtonText = Language.Common.Yes;

        PanelManager.OpenAlertDialog(Language.Message.Attention,
                                     Language.Message.CombineGemsAbortProcess,
                                     () =>
                                         {
                                             // Yes goes back first to close the alert, then sends
                                             // the cancel for this craft's key in the current
                                             // city.
                                             PanelManager.Back();
                                             CoreBase.Server.Craft.CancelJewelCraft(CoreBase.Game.User.CurrentCityId,
                                                                                    _craftData.Key);
                                             SoundManager.Instance.PlaySoundByName(
                                                 "window_close",
                                                 false,
                                                 "gem_combine_finish");
                                         },
                                     okButtonText,
                                     () =>
                                         {
                                             SoundManager.Instance.PlaySoundByName(
                                                 "window_close",
                                                 false);
                                             PanelManager.Back();
                                         },
                                     Language.Common.Noo);
    }

    /// <summary>
    /// Opens the paid speedup flow for this craft in the current city.
    /// </summary>
    public override void BoostClick()
    {
        PanelManager.JewelryCraftSpeedup(CoreBase.Game.User.CurrentCityId, _craftData.Key);
    }

    /// <summary>
    /// The base handler always runs. The completion request is sent only when craft data exists and
    /// its free acceleration is not disabled.
    /// </summary>
    public override void FreeBoostClick()
    {
        base.FreeBoostClick();
        if(_craftData == null || _craftData.FreeAccelerateDisabled())
        {
            return;
        }
        CoreBase.Server.Craft.CompleteJewelCraft(CoreBase.Game.User.CurrentCityId, _craftData.Key);
    }
}
