/*
 * Base for panel blocks that must redraw when city state changes. CreateControls subscribes to the
 * building, research, unit, city, quest, craft, task and recovery events of the game managers. It
 * then calls every update hook once, so the block starts out populated. Each private handler drops
 * its event arguments and calls a protected virtual hook with an empty body. A subclass therefore
 * overrides only the hooks it needs and must read the current state itself. Clean removes every
 * subscription made in CreateControls.
 */
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API.Dictionary;

public abstract class BaseBlock : DynamicControl
{
    /// <summary>
    /// Bindable hit-point value exposed to the prefab; nothing in this class sets it.
    /// </summary>
    private readonly EZData.Property<int> _privateHPProperty = new EZData.Property<int>();

    protected BaseBlock(string prefabPath)
        : base(prefabPath)
    { }

    public int HP
    {
        get { return HPProperty.GetValue(); }
        set { HPProperty.SetValue(value); }
    }
    public EZData.Property<int> HPProperty
    {
        get { return _privateHPProperty; }
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        CoreBase.Game.BuildingManager.Changed += BuildingChanged;
        CoreBase.Game.BuildingManager.QueueChanged += BuildingQueueChanged;
        CoreBase.Game.BuildingManager.DestroyChanged += BuildingDestroyChanged;

        CoreBase.Game.ResearchManager.Changed += ResearchChanged;
        CoreBase.Game.ResearchManager.QueueChanged += ResearchQueueChanged;

        CoreBase.Game.UnitsManager.QueueChanged += UnitQueueChanged;
        CoreBase.Game.UnitsManager.Changed += UnitChanged;

        CoreBase.Game.CityManager.CityChanged += CityChangedHandler;

        CoreBase.Game.QuestManager.Changed += QuestChangedHandler;

        CoreBase.Game.CraftManager.CraftChanged += CraftChangedHandler;
        CoreBase.Game.CraftManager.JewelCraftChanged += JewelCraftChangedHandler;

        CoreBase.Game.TaskManager.Changed += TaskChangedHandler;

        CoreBase.Game.UnitsManager.RecoveryChanged += RecoveryChangeHandler;
        CoreBase.Game.UnitsManager.RecoveryQueueChanged += RecoveryQueueChangeHandler;

        // The initial pass runs after all subscriptions. HeroSkillUpdated has no event behind it,
        // so this is the only call it receives from this class.
        BuildingsUpdated();
        ResearchUpdated();
        HeroSkillUpdated();
        UnitsUpdated();
        QuestUpdated();
        CraftUpdated();
        TaskUpdated();
        RecoveryUpdate();
        RecoveryQueueUpdate();

        // CityUpdated needs a city id, so it is skipped when the block has no panel data.
        if (Data != null)
        {
            CityUpdated(Data.CityId);
        }
    }

    public override void Clean()
    {
        base.Clean();

        // Each -= mirrors a += in CreateControls; a missing pair would leave the manager holding
        // this block and calling its hooks after clean-up.
        CoreBase.Game.BuildingManager.Changed -= BuildingChanged;
        CoreBase.Game.BuildingManager.QueueChanged -= BuildingQueueChanged;
        CoreBase.Game.BuildingManager.DestroyChanged -= BuildingDestroyChanged;

        CoreBase.Game.ResearchManager.Changed -= ResearchChanged;
        CoreBase.Game.ResearchManager.QueueChanged -= ResearchQueueChanged;

        CoreBase.Game.UnitsManager.QueueChanged -= UnitQueueChanged;
        CoreBase.Game.UnitsManager.Changed -= UnitChanged;

        CoreBase.Game.QuestManager.Changed -= QuestChangedHandler;

        CoreBase.Game.TaskManager.Changed -= TaskChangedHandler;

        CoreBase.Game.CityManager.CityChanged -= CityChangedHandler;

        CoreBase.Game.CraftManager.CraftChanged -= CraftChangedHandler;
        CoreBase.Game.CraftManager.JewelCraftChanged -= JewelCraftChangedHandler;

        CoreBase.Game.UnitsManager.RecoveryChanged -= RecoveryChangeHandler;
        CoreBase.Game.UnitsManager.RecoveryQueueChanged -= RecoveryQueueChangeHandler;
    }

    /// <summary>
    /// All three building events collapse into one BuildingsUpdated call. The city id is not
    /// checked, so a change in any city triggers a refresh.
    /// </summary>
    private void BuildingQueueChanged(UpdateTypes type, int cityId, List<string> list)
    {
        BuildingsUpdated();
    }

    private void BuildingChanged(UpdateTypes type, int cityId, List<string> list)
    {
        BuildingsUpdated();
    }

    private void BuildingDestroyChanged(UpdateTypes type, int cityId, List<string> list)
    {
        BuildingsUpdated();
    }

    protected virtual void BuildingsUpdated()
    { }

    /// <summary>
    /// Research changes and research queue changes both refresh through ResearchUpdated.
    /// </summary>
    private void ResearchChanged(UpdateTypes type, List<ResearchType> list)
    {
        ResearchUpdated();
    }

    private void ResearchQueueChanged(UpdateTypes type, List<string> list)
    {
        ResearchUpdated();
    }

    protected virtual void ResearchUpdated()
    {
    }

    protected virtual void HeroSkillUpdated()
    {
    }

    private void UnitQueueChanged(UpdateTypes type, int cityId, List<string> list)
    {
        UnitsUpdated();
    }

    /// <summary>
    /// Unit counts and the unit queue share UnitsUpdated.
    /// </summary>
    private void UnitChanged(UpdateTypes type, int cityId, List<UnitId> list)
    {
        UnitsUpdated();
    }

    protected virtual void UnitsUpdated()
    { }

    /// <summary>
    /// The only handler that passes data on: the changed city id goes to CityUpdated.
    /// </summary>
    private void CityChangedHandler(int cityId)
    {
        CityUpdated(cityId);
    }

    protected virtual void CityUpdated(int cityId)
    { }

    private void QuestChangedHandler(QuestEventData questEventData, QuestChangedType type)
    {
        QuestUpdated();
    }

    protected virtual void QuestUpdated()
    {
    }

    private void CraftChangedHandler(UpdateTypes type, string key)
    {
        CraftUpdated();
    }

    /// <summary>
    /// Regular crafting and jewel crafting both feed CraftUpdated.
    /// </summary>
    private void JewelCraftChangedHandler(UpdateTypes type, string key)
    {
        CraftUpdated();
    }

    protected virtual void CraftUpdated()
    { }

    private void TaskChangedHandler(UpdateTypes type, List<string> keys)
    {
        TaskUpdated();
    }

    protected virtual void TaskUpdated()
    { }

    /// <summary>
    /// Recovery counts and the recovery queue have separate hooks, unlike units and research.
    /// </summary>
    private void RecoveryChangeHandler(UpdateTypes type, int cityId, List<UnitId> list)
    {
        RecoveryUpdate();
    }

    protected virtual void RecoveryUpdate()
    { }

    private void RecoveryQueueChangeHandler(UpdateTypes type, int cityId, List<string> list)
    {
        RecoveryQueueUpdate();
    }

    protected virtual void RecoveryQueueUpdate()
    { }
}
