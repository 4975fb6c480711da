using System.Collections.Generic;
using Data;

/// <summary>
/// A control that shows one march (or, built without one, all the marches of its panel's city). While
/// created it follows MarchManager: each changed key of the march queue reaches MarchChanged and each
/// changed foreign march (those of the current city) reaches ForeignMarchChanged; a control with a march
/// hears only about that march.
/// </summary>
public abstract class MarchControl : DynamicControl
{
    private bool _subscribed;

    protected MarchControl(MarchBaseData march, string prefabName)
        : base(prefabName)
    {
        MarchBase = march;
    }

    public MarchBaseData MarchBase { get; private set; }

    /// <summary>The player's own march; null for a foreign one.</summary>
    public MarchData March
    {
        get { return MarchBase as MarchData; }
    }

    public bool IsMyMarch
    {
        get { return March != null; }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        if (_subscribed) return;
        _subscribed = true;
        CoreBase.Game.MarchManager.QueueChanged += QueueChangedHandler;
        CoreBase.Game.MarchManager.ForeignMarchChanged += ForeignMarchChangedHandler;
    }

    public override void Clean()
    {
        if (_subscribed)
        {
            _subscribed = false;
            CoreBase.Game.MarchManager.QueueChanged -= QueueChangedHandler;
            CoreBase.Game.MarchManager.ForeignMarchChanged -= ForeignMarchChangedHandler;
        }
        base.Clean();
    }

    protected virtual void MarchChanged(UpdateTypes type, int cityId, string key)
    {
    }

    protected virtual void ForeignMarchChanged(UpdateTypes type, int cityId, string key)
    {
    }

    private void QueueChangedHandler(UpdateTypes type, int cityId, List<string> keys)
    {
        foreach (string key in keys)
        {
            if (MarchBase == null || IsMyMarch && March.Key == key)
                MarchChanged(type, cityId, key);
        }
    }

    private void ForeignMarchChangedHandler(UpdateTypes type, List<string> keys)
    {
        var foreign = MarchBase as ForeignMarchData;
        foreach (string key in keys)
        {
            if (MarchBase == null || foreign != null && foreign.Key == key)
                ForeignMarchChanged(type, CoreBase.Game.User.CurrentCityId, key);
        }
    }
}
