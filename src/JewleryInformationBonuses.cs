/*
 * Lists a jewel's boosts as one bonus row per entry. The boost list passed to the constructor
 * decides both the rows created in CreateControls and the boostCount parameter given to the size
 * controller, so the reported size follows the number of rows.
 */
using System;
using System.Collections.Generic;

public class JewleryInformationBonuses : DynamicControl
{
    #region Instance Fields

    /// <summary>
    /// Holds the list by reference; its Count is read again on every PreferableSize access.
    /// </summary>
    private readonly List<JewelBoost> _boosts;
    private readonly EZData.Property<bool> _privateOneButtonModeProperty = new EZData.Property<bool>();
    private readonly EZData.Property<bool> _privateRedButtonDisabledProperty = new EZData.Property<bool>();
    private readonly EZData.Property<string> _privateRedButtonLabelProperty = new EZData.Property<string>();

    #endregion Instance Fields

    #region Constructors

    public JewleryInformationBonuses(List<JewelBoost> boosts)
        : base("BuildingsPanel/Jewelry/JewelInfo/JewelryStoneDetailsBonusBlock")
    {
        _boosts = boosts;
    }

    #endregion Constructors

    #region Public Instance Methods

    /// <summary>
    /// Gets access to OneButtonModeProperty.
    /// </summary>
    public EZData.Property<bool> OneButtonModeProperty
    {
        get { return _privateOneButtonModeProperty; }
    }

    /// <summary>
    /// Gets or sets OneButtonMode.
    /// </summary>
    public bool OneButtonMode
    {
        get { return OneButtonModeProperty.GetValue(); }
        set { OneButtonModeProperty.SetValue(value); }
    }

    /// <summary>
    /// Gets access to RedButtonDisabledProperty.
    /// </summary>
    public EZData.Property<bool> RedButtonDisabledProperty
    {
        get { return _privateRedButtonDisabledProperty; }
    }

    /// <summary>
    /// Gets or sets RedButtonDisabled.
    /// </summary>
    public bool RedButtonDisabled
    {
        get { return RedButtonDisabledProperty.GetValue(); }
        set { RedButtonDisabledProperty.SetValue(value); }
    }

    /// <summary>
    /// Gets access to RedButtonLabelProperty.
    /// </summary>
    public EZData.Property<string> RedButtonLabelProperty
    {
        get { return _privateRedButtonLabelProperty; }
    }

    /// <summary>
    /// Gets or sets RedButtonLabel.
    /// </summary>
    public string RedButtonLabel
    {
        get { return RedButtonLabelProperty.GetValue(); }
        set { RedButtonLabelProperty.SetValue(value); }
    }

    #endregion Public Instance Methods

    #region  Instance Methods

    /// <summary>
    /// Returns the prefab's Table child; Unity's Find returns null if the prefab has no such child.
    /// </summary>
    public override UnityEngine.Transform ContentTransform
    {
        get { return Instance.transform.Find("Table"); }
    }

    public override Point PreferableSize
    {
        get
        {
            // For example, three boosts set boostCount to 3 before the base computes the size.
            _preferableSizeController.SetParameter("boostCount", _boosts.Count);
            return base.PreferableSize;
        }
    }
    protected override void CreateControls()
    {
        base.CreateControls();
        // Rows follow the list's order; an empty list adds no rows and reports a boostCount of 0.
        foreach (var boost in _boosts)
        {
            AddChild(new JewleryInformationBonus(boost.Type, boost.Value));
        }
    }

    #endregion Instance Methods
}
