using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolling row of crest parts of one kind (icons, forms or colours) in the crest editor. The
/// ids are the row's indices from 0; the dictionary's keys are one higher. The forms come from a
/// colour's list, so Refresh(colorId) rebuilds the forms' row for that colour. Selecting a part
/// (a tap, a scroll that stops on it, or SelectItem) raises ItemSelected with the kind and the id.
/// </summary>
public class AllianceCrestsContainer : DynamicControl
{
    public event Parameter2Handler<CrestColor.ContainerType, int> ItemSelected;

    private readonly CrestColor.ContainerType _type;
    private readonly List<AllianceCrestItem> _items = new List<AllianceCrestItem>();
    private AllianceUIListBox _list;
    private int _colorId;

    public AllianceCrestsContainer(CrestColor.ContainerType type, int selectedId)
        : base("Alliance/Crest/CrestsContainer")
    {
        _type = type;
        SelectedId = selectedId;
    }

    /// <summary>The selected part's id, -1 when the row is empty.</summary>
    public int SelectedId { get; private set; }

    protected override void CreateControls()
    {
        base.CreateControls();
        Fill();
    }

    public void SelectItem(int id)
    {
        if (id < 0 || id >= _items.Count)
            return;
        SelectedId = id;
        _list.SelectItem(id);
    }

    /// <summary>Rebuilds the forms' row for the colour (the other rows stay as they are).</summary>
    public void Refresh(int colorId)
    {
        if (_type != CrestColor.ContainerType.Forms)
            return;
        _colorId = colorId;
        Fill();
    }

    public override void Clean()
    {
        if (_list != null)
            _list.ItemSelected -= ListItemSelectedHandler;
        base.Clean();
    }

    private void Fill()
    {
        foreach (var item in _items)
            RemoveChild(item);
        _items.Clear();
        if (_list != null)
        {
            _list.ItemSelected -= ListItemSelectedHandler;
            Object.Destroy(_list.gameObject);
        }

        var listObject = new GameObject("List");
        listObject.transform.parent = Instance.transform;
        listObject.transform.localScale = Vector3.one;
        _list = listObject.AddComponent<AllianceUIListBox>();
        _list.ItemSelected += ListItemSelectedHandler;

        foreach (var crest in Crests())
        {
            var item = new AllianceCrestItem(crest.AssetId);
            AddChild(item);
            _list.AddItem(item);
            _items.Add(item);
        }

        if (_items.Count == 0)
            SelectedId = -1;
        else
            SelectItem(SelectedId >= 0 && SelectedId < _items.Count ? SelectedId : 0);
    }

    private IEnumerable<ICrest> Crests()
    {
        var dictionary = CoreBase.Game.Dictionary;
        var crests = new SortedDictionary<int, ICrest>();
        if (_type == CrestColor.ContainerType.Icons)
        {
            foreach (var pair in dictionary.AllianceCrestsIcons)
                crests[pair.Key] = pair.Value;
        }
        else if (_type == CrestColor.ContainerType.Colors)
        {
            foreach (var pair in dictionary.AllianceCrestsColors)
                crests[pair.Key] = pair.Value;
        }
        else
        {
            ICrest color;
            if (dictionary.AllianceCrestsColors.TryGetValue(_colorId + 1, out color) && color is CrestColor)
            {
                foreach (var pair in ((CrestColor)color).Forms)
                    crests[pair.Key] = pair.Value;
            }
        }
        return crests.Values;
    }

    private void ListItemSelectedHandler(int id)
    {
        SelectedId = id;
        if (ItemSelected != null)
            ItemSelected(_type, id);
    }
}
