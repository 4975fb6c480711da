/*
 * Shows every material the user owns as tiles, one per material and class pair, sorted by count
 * from high to low. The tiles sit in rows of GetLineCapacity inside a scroll, and a warning is
 * shown when there are none. The list is rebuilt whenever the craft manager reports a material
 * change. Tiles are created and removed as their rows become visible or hidden. A tile click is
 * passed on through OnMaterialClickEvent, and HighlightChosenMaterial marks the tile that matches
 * an id and class.
 */
using System.Collections.Generic;
using Ninject;
using Braredex.Vikings.Server.API.Dictionary;

public class MaterialsBlock : VerticalDynamicContent
{
	private Scroll _scroll;
	private DynamicControl _warning;
	protected SpacingControl _topControl;
	protected SpacingControl _bottomControl;
	/// <summary>
	/// Holds either the warning or the scroll, between the top and bottom spacers.
	/// </summary>
	private SpacingControl _container;

	public MaterialsBlock()
		: base("EmptyControlWithBackground", 768)
	{
		_layoutType = LayoutType.Vertical;
	}

	public event OnClick OnMaterialClickEvent;
	public event EmptyHandler OnMaterialsScrollEvent;

	public void ResetMaterials()
	{
		RemoveMaterials();
		CreateMaterials();
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		// Subscribes to material changes; Clean unsubscribes.
		CoreBase.Game.CraftManager.MaterialChanged += UpdateMaterials;
		// The spacers must exist before they are added just below.
		AddUpSpacing();
		AddBottomSpacing();
		_container = new SpacingControl(0, 0);
		AddChild(_topControl);
		AddChild(_container);
		AddChild(_bottomControl);
		ResetMaterials();
	}

    protected virtual void AddUpSpacing()
    {
        _topControl = new VBorderSpacingControl(25);
    }

    protected virtual void AddBottomSpacing()
    {
        _bottomControl = new VBorderSpacingControl(15);
    }

	protected virtual int GetLineCapacity()
	{
		return 4;
	}

	public override void Clean()
	{
		base.Clean();
		CoreBase.Game.CraftManager.MaterialChanged -= UpdateMaterials;
		if (_scroll != null)
		{
			_scroll.ItemVisibleChanged -= ScrollOnItemVisibleChanged;
		}
	}

	/// <summary>
	/// Walks every row in the scroll. It highlights tiles whose id and class both match and clears
	/// the highlight on all others, including rows whose tiles are not created yet.
	/// </summary>
	public void HighlightChosenMaterial(int type, MaterialClassType classType, int count)
	{
		if (_scroll == null)
		{
			return;
		}

		foreach (var line in _scroll.GetChilds<HorizontalLayout>())
		{
			foreach (var tileContent in line.GetChilds<MaterialTileContent>())
			{
				if (tileContent.MaterialId == type && tileContent.ClassType == classType)
				{
					tileContent.Highlight(true);
				}
				else
				{
					tileContent.Highlight(false);
				}
			}
		}
	}

	private void UpdateMaterials()
	{
		ResetMaterials();
	}

	private void CreateMaterials()
	{
		int lineCapacity = GetLineCapacity();
		var sortedMaterials = new List<MaterialModel>();
		int itemCount = 0;
		foreach (var material in CoreBase.Game.User.Materials)
		{
			foreach (var materialClass in material.Value.Classes)
			{
				sortedMaterials.Add(new MaterialModel(material.Key, materialClass.Key, materialClass.Value));
			}
		}
		// Sorts by count from high to low, e.g. counts 3, 10, 7 become 10, 7, 3.
		sortedMaterials.Sort((it1, it2) => it2.Count - it1.Count);

		if (sortedMaterials.Count == 0)
		{
			if (_warning == null)
			{
				_warning = new DynamicControl("BuildingsPanel/Blacksmith/NoMaterialsWarning");
			}
			_container.AddChild(_warning);
			// The warning takes the height of the whole block.
			_warning.PreferableSize.Y = PreferableSize.Y;
		}
		else
		{
			_scroll = new Scroll();
            _scroll.DisableInvisibleItems = true;
			_scroll.ItemVisibleChanged += ScrollOnItemVisibleChanged;
			_container.AddChild(_scroll);
			AddScrollUpSpacing(_scroll);

			// A new row starts after every lineCapacity tiles. With 4 per row, 9 tiles give rows
			// of 4, 4 and 1, and 8 tiles give 4, 4 and an empty last row.
			var layout = CreateLine();
			_scroll.AddChild(layout);
			foreach (var materialModel in sortedMaterials)
			{
				var tileContent = IoCSetup.Resolve<MaterialTileContent>(materialModel.Material, materialModel.MaterialId, Language.Materials.Name[materialModel.MaterialId].Value, materialModel.Count);
				tileContent.OnClickEvent += TileClickHandler;
				// A spacer comes before each tile, after the row's leading spacer.
				AddBetweenItemsSpacing(layout);
				layout.AddChild(tileContent);
				itemCount++;
				if (itemCount >= lineCapacity)
				{
					layout = CreateLine();
					_scroll.AddChild(layout);
					itemCount = 0;
				}
			}

			_scroll.Update();
			_container.PreferableSize.Y = PreferableSize.Y;
		}
		_container.Update();
	}

    protected virtual void AddBetweenItemsSpacing(DynamicControl currentLine)
    {
        currentLine.AddChild(new SpacingControl(15, 225));
    }

    protected virtual void AddScrollUpSpacing(Scroll scroll)
    {
        _scroll.AddChild(new VBorderSpacingControl(10));
    }

	private void ScrollOnItemVisibleChanged(DynamicControl target, bool isVisible)
	{
		// Only rows react. Their tile placeholders create or remove their tiles, so only visible
		// rows hold real tiles.
		if (target is HorizontalLayout)
		{
			var tileContents = target.GetChilds<MaterialTileContent>();
			for (int i = 0; i < tileContents.Count; i++)
			{
				if (isVisible)
				{
					tileContents[i].Create();
				}
				else
				{
					tileContents[i].Remove();
				}
			}
		}
	}

    private void TileClickHandler(int id, MaterialClassType classtype, int count)
	{
		if (OnMaterialClickEvent != null)
		{
            OnMaterialClickEvent(id, classtype, count);
		}
	}

	/// <summary>
	/// Removes and cleans the warning or the scroll, then clears anything left in the container.
	/// </summary>
	private void RemoveMaterials()
	{
		if (_warning != null)
		{
			_container.RemoveChild(_warning);
			_warning.Clean();
			_warning = null;
		}
		if (_scroll != null)
		{
			_container.RemoveChild(_scroll);
			_scroll.CleanChilds();
			_scroll.Clean();
			_scroll = null;
		}
		_container.CleanChilds();
	}

	private HorizontalLayout CreateLine()
	{
        var layout = AddHorizontalLayout();
        AddHorizontalLayoutSpacing(layout);
		return layout;
	}

	protected virtual HorizontalLayout AddHorizontalLayout()
	{
		return new HorizontalLayout(HorizontalAnchor.Left, "LayoutControl");
	}

	protected virtual void AddHorizontalLayoutSpacing(DynamicControl layout)
	{
		layout.AddChild(new SpacingControl(40, 10));
	}

	protected override void FrameUpdate()
	{
		base.FrameUpdate();
		// Fires on every frame while the scroll's offset is not zero and the event has a
		// subscriber.
		if (_scroll != null && _scroll.AbsoluteYOffset != 0 && OnMaterialsScrollEvent != null)
		{
			OnMaterialsScrollEvent();
		}
	}

    public delegate void OnClick(int materialId, MaterialClassType classType, int count);
}
