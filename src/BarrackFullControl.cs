/*
 * Training-limit block for a barrack. It shows one unit type's icon, tier, name and count, asks
 * whether to speed up training, and keeps the remaining time and progress live. The unit comes
 * from the game dictionary at construction, and CreateControls fills the static texts. FrameUpdate
 * refreshes time and progress every frame from the queue found by Data.CityId and Data.QueueKey.
 * UnitsUpdated goes back a panel once that queue no longer exists, while the buttons either go
 * back or open the training speedup for the same queue.
 */
using Braredex.Vikings.Server.API.Dictionary;
using System;
using Braredex.Vikings.Server.API;
using UnityEngine;

public class BarrackFullControl : BaseBlock
{
    /// <summary>
    /// Dictionary entry looked up in the constructor; CreateControls and SetUnitImage read it.
    /// </summary>
    private readonly DictionaryInfo.Unit _unit;

    public BarrackFullControl(UnitId unitId, int count) :
        base("BuildingsPanel/Barrack/BarrackUnitTrainingLimit")
    {
        _unit = CoreBase.Game.Dictionary.Units[unitId];
        if (_unit == null) Clean();
        // The count gets an x prefix and Helper's digit separator, so 25 shows as x25.
        UnitsNumberText = "x" + Helper.FormatNumberWithSeparator(count);
    }

    /// <summary>
    /// Each property below backs a typed wrapper bound by the prefab; ScrollValue carries training
    /// progress and TimeText the remaining time.
    /// </summary>
    private readonly EZData.Property<string> _privateDescriptionTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateUnitsNumberTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateUnitNameTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateQuestionTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateRedButtonTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateGreyButtonTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<Texture2D> _privateImageProperty = new EZData.Property<Texture2D>();
    private readonly EZData.Property<float> _privateScrollValueProperty = new EZData.Property<float>();
    private readonly EZData.Property<string> _privateTimeTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateTierProperty = new EZData.Property<string>();

    public EZData.Property<string> DescriptionTextProperty
    {
        get { return _privateDescriptionTextProperty; }
    }


    public String DescriptionText
    {
        get { return DescriptionTextProperty.GetValue(); }
        set { DescriptionTextProperty.SetValue(value); }
    }

    public EZData.Property<string> UnitsNumberTextProperty
    {
        get { return _privateUnitsNumberTextProperty; }
    }


    public String UnitsNumberText
    {
        get { return UnitsNumberTextProperty.GetValue(); }
        set { UnitsNumberTextProperty.SetValue(value); }
    }

    public EZData.Property<string> UnitNameTextProperty
    {
        get { return _privateUnitNameTextProperty; }
    }


    public String UnitNameText
    {
        get { return UnitNameTextProperty.GetValue(); }
        set { UnitNameTextProperty.SetValue(value); }
    }

    public EZData.Property<string> QuestionTextProperty
    {
        get { return _privateQuestionTextProperty; }
    }


    public String QuestionText
    {
        get { return QuestionTextProperty.GetValue(); }
        set { QuestionTextProperty.SetValue(value); }
    }

    public EZData.Property<string> RedButtonTextProperty
    {
        get { return _privateRedButtonTextProperty; }
    }


    public String RedButtonText
    {
        get { return RedButtonTextProperty.GetValue(); }
        set { RedButtonTextProperty.SetValue(value); }
    }

    public EZData.Property<string> GreyButtonTextProperty
    {
        get { return _privateGreyButtonTextProperty; }
    }


    public String GreyButtonText
    {
        get { return GreyButtonTextProperty.GetValue(); }
        set { GreyButtonTextProperty.SetValue(value); }
    }

    public EZData.Property<Texture2D> ImageProperty
    {
        get { return _privateImageProperty; }
    }


    public Texture2D Image
    {
        get { return ImageProperty.GetValue(); }
        set { ImageProperty.SetValue(value); }
    }

    public EZData.Property<float> ScrollValueProperty
    {
        get { return _privateScrollValueProperty; }
    }


    public float ScrollValue
    {
        get { return ScrollValueProperty.GetValue(); }
        set { ScrollValueProperty.SetValue(value); }
    }

    public EZData.Property<string> TimeTextProperty
    {
        get { return _privateTimeTextProperty; }
    }


    public String TimeText
    {
        get { return TimeTextProperty.GetValue(); }
        set { TimeTextProperty.SetValue(value); }
    }

    public EZData.Property<string> TierProperty
    {
        get { return _privateTierProperty; }
    }


    public String Tier
    {
        get { return TierProperty.GetValue(); }
        set { TierProperty.SetValue(value); }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        SetUnitImage(_unit);
        IsFlexibleWidth = IsFlexibleHeight = true;
        QuestionText = Language.Message.GoToSpeedUp;
        RedButtonText = Language.Common.Yes;
        GreyButtonText = Language.Common.Noo;
        // UnitTier.None leaves the tier text empty; any other tier shows the enum's numeric value
        // as a string.
        if (_unit.Tier != UnitTier.None)
        {
            Tier = Convert.ToInt32(_unit.Tier).ToString();
        }
        UnitNameText = _unit.Name;
    }

    /// <summary>
    /// Overridable hook for the unit image; the default uses the unit icon from DataHelper.
    /// </summary>
    protected virtual void SetUnitImage(DictionaryInfo.Unit unit)
    {
        SetImage(ImageProperty, DataHelper.GetUnitIcon(unit));
    }

    /// <summary>
    /// On unit updates, a queue that can no longer be found for this city and key closes the block
    /// by going back a panel.
    /// </summary>
    protected override void UnitsUpdated()
    {
        base.UnitsUpdated();
        if (Data == null || IsPanelCleaning)
        {
            return;
        }
        var queueData = DataHelper.GetUnitQueueData(Data.CityId, Data.QueueKey);
        if (queueData == null)
        {
            PanelManager.Back();
            return;
        }
    }

    public void CloseClick()
    {
        SoundManager.Instance.PlaySoundByName("window_close");
        PanelManager.Back();
    }

    public void SpeedUpClick()
    {
        // Opens the speedup for the same city and queue this block tracks.
        PanelManager.ShowUnitTrainingSpeedup(Data.CityId, Data.QueueKey);
    }

    /// <summary>
    /// Progress is refreshed every frame through the overridable UpdateProgressTime.
    /// </summary>
    protected override void FrameUpdate()
    {
        base.FrameUpdate();
        UpdateProgressTime();
    }

    /// <summary>
    /// Does nothing while the queue is missing, leaving the last time and progress on screen.
    /// </summary>
    protected virtual void UpdateProgressTime()
    {
        var queueData = DataHelper.GetUnitQueueData(Data.CityId, Data.QueueKey);
        if (queueData == null)
        {
            return;
        }
        TimeText = Helper.SecondsToString(queueData.RemainingTime, " ");
        // Progress is elapsed time over total time, so the bar fills as the remaining time
        // shrinks.
        ScrollValue = (queueData.TotalTime - queueData.RemainingTime)/queueData.TotalTime;
    }
}
