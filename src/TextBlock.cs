/*
 * Shows a fixed text in a prefab label and lets callers adjust bold, font size, line spacing and
 * effects. Each setting is kept in a field and applied by its Update method, which does nothing
 * until CreateControls has found the label. CreateControls then applies them all, so settings made
 * before or after creation both take effect. Its layout height is the label's measured height plus
 * padding above and below.
 */
using UnityEngine;

public class TextBlock : DynamicControl
{
    protected TextBlock(string text, int padding, string prefabName) : base(prefabName)
    {
        this._text = text;
        this._padding = padding;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // Requires a child named "text" that carries a UILabelBase component.
        Transform text = this.Instance.transform.Find("text");
        this.Label = text.GetComponent<UILabelBase>();
        this.Label.text = this._text;

        this.UpdateBold();
        this.UpdateFontSize();
        this.UpdateFontVSpacing();
        this.UpdateDisableEffects();
    }

    private readonly string _text;
    private readonly int _padding = 20;
    /// <summary>
    /// -1 keeps the prefab's value; only positive sizes and spacings are applied.
    /// </summary>
    private int _fontSize = -1;
    private int _fontVSpacing = -1;
    private bool _bold = false;
    /// <summary>
    /// The prefab's own effect, captured on the first effects update so that turning DisableEffects
    /// off can restore it.
    /// </summary>
    private UILabelBase.Effect? _baseEffect = null;
    private bool _disableEffects = false;

    public UILabelBase Label { get; private set; }

    public override Point PreferableSize
    {
        get
        {
            var bounds = NGUIMath.CalculateRelativeWidgetBounds(this.Label.transform);
            // Only the height is measured and width is returned as 0: a 40-unit label with the
            // default padding of 20 gives 80.
            return new Point(0, Mathf.RoundToInt(bounds.size.y + 2 * this._padding));
        }
    }

    public bool Bold
    {
        get
        {
            return this._bold;
        }
        set
        {
            if (this._bold == value)
            {
                return;
            }

            this._bold = value;
            this.UpdateBold();
        }
    }

    public int FontSize
    {
        get
        {
            return this._fontSize;
        }
        set
        {
            if (this._fontSize == value)
            {
                return;
            }

            this._fontSize = value;
            this.UpdateFontSize();
        }
    }

    public int FontVSpacing
    {
        get
        {
            return this._fontVSpacing;
        }
        set
        {
            if (this._fontVSpacing == value)
            {
                return;
            }

            this._fontVSpacing = value;
            this.UpdateFontVSpacing();
        }
    }

    public bool DisableEffects
    {
        get
        {
            return this._disableEffects;
        }
        set
        {
            if (this._disableEffects == value)
            {
                return;
            }

            this._disableEffects = value;
            this.UpdateDisableEffects();
        }
    }

    private void UpdateBold()
    {
        if (!this.Label)
        {
            return;
        }

        // Turning bold off sets Normal, not the prefab's original style.
        this.Label.fontStyle = this._bold ? FontStyle.Bold : FontStyle.Normal;
    }

    private void UpdateFontSize()
    {
        if (!this.Label)
        {
            return;
        }

        if (this._fontSize > 0)
        {
            this.Label.fontSize = this._fontSize;
        }
    }

    private void UpdateFontVSpacing()
    {
        if (!this.Label)
        {
            return;
        }

        if (this._fontVSpacing > 0)
        {
            this.Label.spacingY = this._fontVSpacing;
        }
    }

    private void UpdateDisableEffects()
    {
        if (!this.Label)
        {
            return;
        }

        if (!this._baseEffect.HasValue)
        {
            this._baseEffect = this.Label.effectStyle;
        }

        this.Label.effectStyle = this._disableEffects ? UILabelBase.Effect.None : this._baseEffect.Value;
    }
}
