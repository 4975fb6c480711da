/*
 * Hosts the jewel inlay tab: an optional caption, then a scroll list of five categories (Head,
 * Body, Weapon, Foots, Hands). At most one category is expanded at a time, tracked in
 * _activeCategory. Back removes an active craft items block and rebuilds the category list.
 * Progress follows the general craft queue, checked only once when the object is constructed.
 */
using System.Collections.Generic;
using UnityEngine;
using Data; 
using Braredex.Vikings.Server.API.Dictionary;

public class JewelryInlayContent : BuildingContentControl, ITabProgressContent
{
	/// <summary>
	/// When true, adds the caption and uses the larger top spacer.
	/// </summary>
	protected bool _withInfo;
    public event EmptyHandler ProgressStarted;
    public event EmptyHandler ProgressFinished;
    public bool IsProgressActive { get; private set; }
	/// <summary>
	/// Both are null while the list is torn down. RemoveCategories relies on this to return early.
	/// </summary>
	private List<JewelryInlayCategory> _categories;
	private Scroll _scroll;
    private CraftItemsBlock _activeCraftItemsBlock;
    private JewelryInlayCategory _activeCategory;
    public JewelryInlayContent(bool withInfo=true, string prefab = "EmptyControlWithBackground") :
		base(prefab)
	{
		_withInfo = withInfo;
		// This runs inside the constructor, so no outside handler can be attached yet. Only
		// IsProgressActive keeps the result.
		if (CoreBase.Game.User.CraftQueue.Count > 0)
		{
            StartProgress();
        }
	}

    public override void Clean()
	{
		RemoveCategories();
		RemoveCategory();
		base.Clean();
	}

    protected void StartProgress()
    {
        IsProgressActive = true;
        if (ProgressStarted != null)
        {
            ProgressStarted.Invoke();
        }
    }

    protected void StopProgress()
    {
        IsProgressActive = false;
        if (ProgressFinished != null)
        {
            ProgressFinished.Invoke();
        }
    }

	/// <summary>
	/// Returns false when no craft items block is active, leaving the back action to the caller.
	/// Otherwise it swaps the block for a fresh category list and returns true.
	/// </summary>
	public override bool Back()
	{
		if(_activeCraftItemsBlock == null)
		{
			return false;
		}
		RemoveCategory();
		AddCategories();
		return true;
	}

    protected override void CreateControls()
	{
		base.CreateControls();
		AddTopBorder();
		if (_withInfo)
		{
		  	AddChild(new DynamicControl("BuildingsPanel/Jewelry/Inlay/ItemsCaption"), -1);
		}
		AddCategories();
	}

	protected virtual void AddTopBorder()
	{
		if (_withInfo)
		{
			AddChild(new VBorderSpacingControl(18), -1);
		}
		else
		{
			AddChild(new VBorderSpacingControl(10), -1);
		}
	}

	protected virtual void AddCategoriesBorder()
	{
		AddChild(new VBorderSpacingControl(10), -1);
	}

	protected virtual void AddBottomBorder()
	{
		AddChild(new VBorderSpacingControl(12), -1);
	}

	/// <summary>
	/// Each category is followed by a small spacer inside the scroll. Its click handler is detached
	/// again in RemoveCategories.
	/// </summary>
	private void AddCategory(JewelryInlayCategory category)
	{
		_categories.Add(category);
		_scroll.AddChild(category, -1);
		_scroll.AddChild(new VBorderSpacingControl(2), -1);
		category.ChangeCategoryEvent += CategoryOnChangeCategoryEvent;
	}

	/// <summary>
	/// Detaches and cleans each category, empties the scroll, then calls CleanChilds. That removes
	/// all of this control's children, including borders and caption.
	/// </summary>
	private void RemoveCategories()
	{
		if (_categories == null)
		{
			return;
		}
		for (int i = 0; i < _categories.Count; i++)
		{
			_scroll.RemoveChild(_categories[i]);
			_categories[i].ChangeCategoryEvent -= CategoryOnChangeCategoryEvent;
			_categories[i].Clean();
		}
		_scroll.CleanChilds();
		_categories = null;
		_scroll = null;
		CleanChilds();
		Update();
	}

	/// <summary>
	/// Categories are resolved through IoCSetup with their protection type and localized tab name.
	/// The list order is fixed here.
	/// </summary>
	private void AddCategories()
	{
		AddCategoriesBorder();
		_scroll = new Scroll();
		_categories = new List<JewelryInlayCategory>();
		AddChild(_scroll, -1);
		
		AddCategory(IoCSetup.Resolve<JewelryInlayCategory>(ProtectionType.Head, Language.Forge_Dialog.SubTab_Helmets));
		AddCategory(IoCSetup.Resolve<JewelryInlayCategory>(ProtectionType.Body, Language.Forge_Dialog.SubTab_Armors));
		AddCategory(IoCSetup.Resolve<JewelryInlayCategory>(ProtectionType.Weapon, Language.Forge_Dialog.SubTab_Weapon));
		AddCategory(IoCSetup.Resolve<JewelryInlayCategory>(ProtectionType.Foots, Language.Forge_Dialog.SubTab_Boots));
		AddCategory(IoCSetup.Resolve<JewelryInlayCategory>(ProtectionType.Hands, Language.Forge_Dialog.SubTab_Gloves));

		AddBottomBorder();
		Update();
	}

	private void RemoveCategory()
	{
        if (_activeCraftItemsBlock == null)
        {
            return;
        }
        RemoveChild(_activeCraftItemsBlock);
        _activeCraftItemsBlock.Clean();
        CleanChilds();
        _activeCraftItemsBlock = null;

        Update();
	}

	/// <summary>
	/// Toggle logic. If Head is open and Body is clicked, Head closes and Body opens and becomes
	/// active. Clicking Body again closes it and sets _activeCategory to null.
	/// </summary>
	private void CategoryOnChangeCategoryEvent(JewelryInlayCategory category)
	{
		if (_activeCategory!=null)
        {
            _activeCategory.RemoveSubCategories();
            if (_activeCategory == category)
            {
		        _activeCategory = null;
		        Update();
		        return;
            }
        }

		category.OpenSubCategories();
        _activeCategory = category;
		Update();
	}
}
