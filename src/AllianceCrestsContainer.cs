using System.Collections.Generic;

/// <summary>
/// One row of the clan emblem editor: the emblem icons, the forms of a colour or the colours, from
/// the dictionary (AllianceCrestsIcons, AllianceCrestsColors[c].Forms, AllianceCrestsColors), on an
/// AllianceUIListBox. A tile's id is its dictionary key less one, as in the emblem string. The row
/// starts with the id it is given selected (-1 when the row is empty); a pick on the list selects
/// and raises ItemSelected, while SelectItem only moves the selection.
/// </summary>
public class AllianceCrestsContainer : DynamicControl
{
    public event Parameter2Handler<CrestColor.ContainerType, int> ItemSelected;

    private readonly CrestColor.ContainerType _type;
    private readonly List<AllianceCrestItem> _items = new List<AllianceCrestItem>();
    private AllianceUIListBox _list;
    private bool _selecting;

    public AllianceCrestsContainer(CrestColor.ContainerType type, int selectedId)
        : base("AlliancePanel/AllianceCrestsContainer")
    {
        _type = type;
        SelectedId = selectedId;
    }

    public int SelectedId { get; private set; }

    /// <summary>Shows the forms of the colour with this id in the tiles (the forms row only).</summary>
    public void Refresh(int colorId)
    {
        if (_type != CrestColor.ContainerType.Forms)
            return;

        var assets = GetAssets(colorId);
        for (int i = 0; i < _items.Count; i++)
            _items[i].SetAsset(i < assets.Count ? assets[i] : string.Empty);
    }

    public void SelectItem(int id)
    {
        if (id < 0 || id >= _items.Count)
            return;

        SelectedId = id;
        _selecting = true;
        _list.SelectItem(id);
        _selecting = false;
    }

    public override void Clean()
    {
        if (_list)
            _list.ItemSelected -= ListItemSelectedHandler;
        _items.Clear();
        base.Clean();
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        _list = Instance.GetComponentInChildren<AllianceUIListBox>();
        if (!_list)
            _list = Instance.AddComponent<AllianceUIListBox>();
        _list.ItemSelected += ListItemSelectedHandler;

        foreach (var asset in GetAssets(0))
        {
            var item = new AllianceCrestItem(asset);
            AddChild(item);
            _list.AddItem(item);
            _items.Add(item);
        }

        if (SelectedId >= _items.Count)
            SelectedId = _items.Count - 1;
        SelectItem(SelectedId);
    }

    private List<string> GetAssets(int colorId)
    {
        var dictionary = CoreBase.Game.Dictionary;
        Dictionary<int, ICrest> crests = null;
        var forms = new Dictionary<int, ICrest>();
        if (_type == CrestColor.ContainerType.Icons)
            crests = dictionary.AllianceCrestsIcons;
        else if (_type == CrestColor.ContainerType.Colors)
            crests = dictionary.AllianceCrestsColors;
        else
        {
            ICrest color;
            if (dictionary.AllianceCrestsColors.TryGetValue(colorId + 1, out color))
                foreach (var form in ((CrestColor)color).Forms)
                    forms[form.Key] = form.Value;
            crests = forms;
        }

        var assets = new List<string>();
        ICrest crest;
        for (int key = 1; crests.TryGetValue(key, out crest); key++)
            assets.Add(crest.AssetId);
        return assets;
    }

    private void ListItemSelectedHandler(int id)
    {
        SelectedId = id;
        if (!_selecting && ItemSelected != null)
            ItemSelected(_type, id);
    }
}
