/*
 * Base of the controls that show a march (or, with no march, the marches of the panel's city):
 * it keeps the march and hands the march manager's changes on to MarchChanged (the city's own
 * marches) and ForeignMarchChanged (marches coming to the city), one call per key; a control
 * with a march hears only of that march.
 */
using System.Collections.Generic;
using Data;

public class MarchControl : DynamicControl
{
    public MarchControl(MarchBaseData march, string prefabName) : base(prefabName)
    {
        MarchBase = march;
    }

    public MarchBaseData MarchBase { get; private set; }

    /// <summary>The march when it is one of the city's own.</summary>
    public MarchData March
    {
        get { return MarchBase as MarchData; }
    }

    public bool IsMyMarch
    {
        get { return !(MarchBase is ForeignMarchData); }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        CoreBase.Game.MarchManager.QueueChanged += QueueChangedHandler;
        CoreBase.Game.MarchManager.ForeignMarchChanged += ForeignMarchChangedHandler;
    }

    public override void Clean()
    {
        CoreBase.Game.MarchManager.QueueChanged -= QueueChangedHandler;
        CoreBase.Game.MarchManager.ForeignMarchChanged -= ForeignMarchChangedHandler;
        base.Clean();
    }

    protected virtual void MarchChanged(UpdateTypes type, int cityId, string key)
    {
    }

    protected virtual void ForeignMarchChanged(UpdateTypes type, int cityId, string key)
    {
    }

    private bool IsMine(string key)
    {
        return MarchBase == null || MarchBase.TimerKey == key;
    }

    private void QueueChangedHandler(UpdateTypes type, int cityId, List<string> keys)
    {
        foreach (var key in keys)
        {
            if (IsMine(key))
                MarchChanged(type, cityId, key);
        }
    }

    private void ForeignMarchChangedHandler(UpdateTypes type, List<string> keys)
    {
        int cityId = Data != null ? Data.CityId : CoreBase.Game.User.CurrentCityId;
        foreach (var key in keys)
        {
            if (IsMine(key))
                ForeignMarchChanged(type, cityId, key);
        }
    }
}
