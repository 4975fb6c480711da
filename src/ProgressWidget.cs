/*
 * The widget listing the current city's running queues: one ProgressItem for each building being
 * built or demolished, each research, each unit training and each march. The list is rebuilt when a
 * queue changes, when the game starts and when an item's timer runs out. Each item has its view, as the
 * widget's list makes it from its item template: the view's parts (the free speed-up button...) bound to it.
 */
using System.Collections.Generic;
using EZData;
using UnityEngine;

public class ProgressWidget : WidgetControl
{
    private readonly Collection<ProgressItem> _privateItems = new Collection<ProgressItem>();
    private readonly List<GameObject> _views = new List<GameObject>();

    public Collection<ProgressItem> Items
    {
        get { return _privateItems; }
    }

    public override void Init()
    {
        base.Init();
        CoreBase.Game.GameStarted += Refresh;
        CoreBase.Game.BuildingManager.QueueChanged += CityQueueChangedHandler;
        CoreBase.Game.BuildingManager.DestroyChanged += CityQueueChangedHandler;
        CoreBase.Game.UnitsManager.QueueChanged += CityQueueChangedHandler;
        CoreBase.Game.MarchManager.QueueChanged += CityQueueChangedHandler;
        CoreBase.Game.ResearchManager.QueueChanged += ResearchQueueChangedHandler;
        Visible = true;
        Refresh();
    }

    private void CityQueueChangedHandler(UpdateTypes type, int cityId, List<string> keys)
    {
        Refresh();
    }

    private void ResearchQueueChangedHandler(UpdateTypes type, List<string> keys)
    {
        Refresh();
    }

    private void ItemFinishedHandler(ProgressItem item)
    {
        Refresh();
    }

    public void Refresh()
    {
        while (Items.Count > 0)
        {
            var old = Items.GetItem(0);
            old.Finished -= ItemFinishedHandler;
            old.Clean();
            Items.Remove(0);
        }
        foreach (var view in _views)
            Object.Destroy(view);
        _views.Clear();

        var user = CoreBase.Game.User;
        var city = user != null ? user.CurrentCity : null;
        if (city == null)
            return;

        foreach (var building in city.BuildingsQueue.Values)
            Add(new BuildingProgressItem(building, false));
        foreach (var building in city.DestroyQueue.Values)
            Add(new BuildingProgressItem(building, true));
        foreach (var research in user.ResearchQueue.Values)
            Add(new ResearchProgressItem(research));
        foreach (var unit in city.UnitsQueue.Values)
            Add(new TrainingProgressItem(unit));
        foreach (var march in city.March.Values)
            Add(new MarchProgressItem(march));
    }

    private void Add(ProgressItem item)
    {
        if (item.TimerData.RemainingTime <= 0)
        {
            item.Clean();
            return;
        }
        item.Finished += ItemFinishedHandler;
        Items.Add(item);
        var itemView = Object.Instantiate(Resources.Load<GameObject>("Widgets/ProgressItem"));
        itemView.AddComponent<NguiDataContext>().SetContext(item);
        _views.Add(itemView);
    }
}
