/*
 * Builds the jewel picker for inserting a stone into a piece of armor. Every jewel class the user
 * owns becomes a model, and the models are split into insertable and blocked groups and sorted.
 * They are then laid out as four-tile rows inside a scroll, or a no-jewels warning replaces the
 * scroll when the user has no jewels. ResetJewels tears down and rebuilds the whole list, so
 * _scroll, _currentLine and _tilesInLine are made fresh on every call. Tiles build their element
 * only while their row is visible, and a tile click opens the jewelry information dialog in insert
 * or error state.
 */
using Dialogs;
using System.Collections.Generic;
using System.Linq;
using Data;
using Braredex.Vikings.Server.API.Dictionary;

public class InsertJewelPanelContent : VerticalDynamicContent
{
    public InsertJewelPanelContent()
        : base("EmptyControlWithBackground", 768)
    {
        _layoutType = LayoutType.Vertical;
    }

    /// <summary>
    /// Exists only while the user has at least one jewel; otherwise _warning sits in _container
    /// instead.
    /// </summary>
    private Scroll _scroll;

    private DynamicControl _warning;
    private SpacingControl _topControl;
    private SpacingControl _bottomControl;
    private SpacingControl _container;

    /// <summary>
    /// Target jewel slot on the armor, read from panel data and passed to the information dialog
    /// when a tile is clicked.
    /// </summary>
    private int _slot;
    /// <summary>
    /// Tiles placed in _currentLine so far; AddJewels opens a new row when this reaches 4.
    /// </summary>
    private int _tilesInLine;
    private HorizontalLayout _currentLine;

    /// <summary>
    /// Also runs on first creation, where RemoveJewels finds only the container's own children to
    /// clear.
    /// </summary>
    public void ResetJewels()
    {
        RemoveJewels();
        CreateJewels();
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        _topControl = new VBorderSpacingControl(25);
        _bottomControl = new VBorderSpacingControl(15);
        _container = new SpacingControl(0, 0);

        AddChild(_topControl);
        AddChild(_container);
        AddChild(_bottomControl);

        // The grid is built before _slot is read; _slot is only used later, in TileClickHandler.
        ResetJewels();

        _slot = Data.Get<int>("slot");
    }

    public override void Clean()
    {
        base.Clean();

        // _scroll is null when the warning was shown instead, so there is no handler to detach.
        if (_scroll != null)
        {
            _scroll.ItemVisibleChanged -= ScrollOnItemVisibleChanged;
        }
    }

    private void UpdateJewels()
    {
        ResetJewels();
    }

    private void CreateJewels()
    {
        // One model per jewel type and class pair, grouped by class so AddJewelsByClassList can
        // emit classes from best to worst.
        Dictionary<MaterialClassType, List<InsertJewelryModel>> enabledJewels = new Dictionary<MaterialClassType, List<InsertJewelryModel>>();
        Dictionary<MaterialClassType, List<InsertJewelryModel>> disabledJewels = new Dictionary<MaterialClassType, List<InsertJewelryModel>>();

        _tilesInLine = 0;

        foreach (var jewel in CoreBase.Game.User.Jewels)
        {
            foreach (var key in jewel.Value.Classes)
            {
                InsertJewelryModel model = new InsertJewelryModel(Data.ArmorData, jewel.Value.Type, key.Key, key.Value, Data.ArmorData.ClassType);

                if (model.IsEnabled)
                {
                    if (!enabledJewels.ContainsKey(key.Key))
                    {
                        enabledJewels.Add(key.Key, new List<InsertJewelryModel>());
                    }

                    enabledJewels[key.Key].Add(model);
                }
                else
                {
                    if (!disabledJewels.ContainsKey(key.Key))
                    {
                        disabledJewels.Add(key.Key, new List<InsertJewelryModel>());
                    }

                    disabledJewels[key.Key].Add(model);
                }
            }
        }

        foreach (var jewel in enabledJewels)
        {
            // The comparer it2.Count - it1.Count sorts by count in descending order. Example: for
            // counts 3 and 7 it gives 7 - 3 = 4 > 0, so the tile with 7 comes first.
            jewel.Value.Sort((it1, it2) => it2.Count - it1.Count);
        }

        foreach (var jewel in disabledJewels)
        {
            jewel.Value.Sort((it1, it2) => it2.Count - it1.Count);
        }

        // Tests the user's jewel collection itself, not the models built above.
        if (CoreBase.Game.User.Jewels.Count == 0)
        {
            if (_warning == null)
                _warning = new JewelrySafeWarning();

            _container.AddChild(_warning);
        }
        else
        {
            _scroll = new Scroll();
            // Row visibility changes reach ScrollOnItemVisibleChanged, which creates or removes
            // the tiles' content.
            _scroll.DisableInvisibleItems = true;
            _scroll.ItemVisibleChanged += ScrollOnItemVisibleChanged;

            _container.AddChild(_scroll);

            _currentLine = CreateLine();
            _scroll.AddChild(_currentLine);
            // Enabled jewels go first and disabled ones follow. _tilesInLine is not reset between
            // the two calls, so disabled tiles continue a partly filled row. Example: 6 enabled
            // and 3 disabled give rows of 4, 4 and 1.
            AddJewelsByClassList(enabledJewels);
            AddJewelsByClassList(disabledJewels);
            _scroll.Update();

            // Gives the container this panel's preferred height so the scroll area fills the
            // panel.
            _container.PreferableSize.Y = PreferableSize.Y;
        }

        _container.Update();
    }

    /// <summary>
    /// Adds one sorted list per class, from Legendary down to Simple; classes missing from the
    /// dictionary are skipped, and a class not named here is never shown.
    /// </summary>
    private void AddJewelsByClassList(Dictionary<MaterialClassType, List<InsertJewelryModel>> jewels)
    {
        // Add Jewels by Class
        if (jewels.ContainsKey(MaterialClassType.Legendary))
        {
            AddJewels(jewels[MaterialClassType.Legendary]);
        }
        if (jewels.ContainsKey(MaterialClassType.Epic))
        {
            AddJewels(jewels[MaterialClassType.Epic]);
        }
        if (jewels.ContainsKey(MaterialClassType.Magic))
        {
            AddJewels(jewels[MaterialClassType.Magic]);
        }
        if (jewels.ContainsKey(MaterialClassType.Unusual))
        {
            AddJewels(jewels[MaterialClassType.Unusual]);
        }
        if (jewels.ContainsKey(MaterialClassType.Usual))
        {
            AddJewels(jewels[MaterialClassType.Usual]);
        }
        if (jewels.ContainsKey(MaterialClassType.Simple))
        {
            AddJewels(jewels[MaterialClassType.Simple]);
        }
    }

    private void AddJewels(IEnumerable<InsertJewelryModel> list)
    {
        foreach (var model in list)
        {
            // The tile label comes from the localized stone name table, indexed by jewel type.
            InsertJewerlyContent jewel = new InsertJewerlyContent(model.Class, model.Type, Language.Jewellery_Dialog.StoneName[model.Type], model.Count, model.IsEnabled);
            jewel.OnClickEvent += TileClickHandler;

            // Each tile is preceded by a 15-wide spacer inside its row.
            _currentLine.AddChild(new SpacingControl(15, 225));
            _currentLine.AddChild(jewel);

            _tilesInLine++;

            // After the fourth tile a fresh row opens even if no tiles remain, so a total that is
            // a multiple of 4 ends with a row holding only its left spacer.
            if (_tilesInLine >= 4)
            {
                _currentLine = CreateLine();
                _scroll.AddChild(_currentLine);
                _tilesInLine = 0;
            }
        }
    }

    private void ScrollOnItemVisibleChanged(DynamicControl target, bool isVisible)
    {
        // Only rows carry tiles; other scroll children are ignored. Create and Remove return early
        // when already in the requested state, so repeated events change nothing.
        if (target is HorizontalLayout)
        {
            var list = target.GetChilds<InsertJewerlyContent>();

            for (int i = 0; i < list.Count; i++)
            {
                if (isVisible)
                {
                    list[i].Create();
                }
                else
                {
                    list[i].Remove();
                }
            }
        }
    }

    private void TileClickHandler(int type, MaterialClassType classtype, int count)
    {
        PanelData data = new PanelData();

        data.Set("class", classtype);
        data.Set("count", count);
        data.Set("jewel", CoreBase.Game.Dictionary.Jewels[type]);

        // Set to true when the hero's equipped armor list holds an item with the same UniqueId as
        // the target armor.
        bool hasArmor = false;

        foreach (ArmorData armor in CoreBase.Game.User.CurrentCity.Hero.Armors.List.Where(item => item.UniqueId == Data.ArmorData.UniqueId))
        {
            hasArmor = true;
        }

        data.Set("armorData", Data.ArmorData);
        data.Set("heroArmor", hasArmor);

        data.Set("jewelSlot", _slot);
        data.Set("classType", classtype);
        data.Set("jewelType", type);

        // Applies the same two rules that disabled the tile in InsertJewelryModel, in the same
        // order. The class check comes first, then the check for an existing jewel of the same
        // type. The first failure opens the dialog in error state and returns.
        if (classtype > Data.ArmorData.ClassType)
        {
            data.Set("state", JewelryInformationDialog.JewelryInformationState.InsertError);
            data.Set("errorText", Language.Jewellery_MoreInformation.YouCantUseStoneWhichTypeHigherThenEquipment);
            PanelManager.Instance.OpenPanel(typeof(JewelryInformationDialog), data);
            return;
        }
        foreach (ArmorJewelData ar in Data.ArmorData.Jewels)
        {
            if (ar.JewelryType != type)
            {
                continue;
            }
            data.Set("state", JewelryInformationDialog.JewelryInformationState.InsertError);
            data.Set("errorText", Language.Jewellery_MoreInformation.YouCantInlayFewStoneOneType);
            PanelManager.Instance.OpenPanel(typeof(JewelryInformationDialog), data);
            return;
        }
        // Reached only when both checks pass.
        data.Set("state", JewelryInformationDialog.JewelryInformationState.Insert);

        PanelManager.Instance.OpenPanel(typeof(JewelryInformationDialog), data);
    }

    private void RemoveJewels()
    {
        // The warning is cleaned and nulled so CreateJewels builds a new one when it is needed.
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

    /// <summary>
    /// Each row starts with a 40-wide spacer before any tiles.
    /// </summary>
    private HorizontalLayout CreateLine()
    {
        HorizontalLayout line = new HorizontalLayout(HorizontalAnchor.Left, "LayoutControl");
        line.AddChild(new SpacingControl(40, 10));

        return line;
    }

    public delegate void OnClick(int type, MaterialClassType classType, int count);
}
