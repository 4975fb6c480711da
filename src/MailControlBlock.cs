/*
 * Provides a toolbar for checked mails. Its four click methods only raise the MarkRead, Remove,
 * Uncheck and CheckAll events for the owner to handle. The owner sets CheckedCount and calls
 * UpdateState to refresh visibility and button enabling. The block starts hidden.
 */
using EZData;

public class MailControlBlock : DynamicControl
{
    private readonly Property<int> _privateCheckedCountProperty = new Property<int>();
    public Property<int> CheckedCountProperty
    {
        get
        {
            return _privateCheckedCountProperty;
        }
    }
    public int CheckedCount
    {
        get
        {
            return CheckedCountProperty.GetValue();
        }
        set
        {
            CheckedCountProperty.SetValue(value);
        }
    }
    private readonly Property<bool> _privateIsAllCheckedProperty = new Property<bool>();
    public Property<bool> IsAllCheckedProperty
    {
        get
        {
            return _privateIsAllCheckedProperty;
        }
    }
    public bool IsAllChecked
    {
        get
        {
            return IsAllCheckedProperty.GetValue();
        }
        set
        {
            IsAllCheckedProperty.SetValue(value);
        }
    }
    /// <summary>
    /// Read only through its binding; nothing in this class uses the value.
    /// </summary>
    private readonly Property<int> _privateTypeProperty = new Property<int>();
    public Property<int> TypeProperty
    {
        get
        {
            return _privateTypeProperty;
        }
    }
    public int Type
    {
        get
        {
            return TypeProperty.GetValue();
        }
        set
        {
            TypeProperty.SetValue(value);
        }
    }
    private readonly Property<bool> _privateMarkReadEnabledProperty = new Property<bool>();
    public Property<bool> MarkReadEnabledProperty
    {
        get
        {
            return _privateMarkReadEnabledProperty;
        }
    }
    public bool MarkReadEnabled
    {
        get
        {
            return MarkReadEnabledProperty.GetValue();
        }
        set
        {
            MarkReadEnabledProperty.SetValue(value);
        }
    }
    private readonly Property<bool> _privateRemoveEnabledProperty = new Property<bool>();
    public Property<bool> RemoveEnabledProperty
    {
        get
        {
            return _privateRemoveEnabledProperty;
        }
    }
    public bool RemoveEnabled
    {
        get
        {
            return RemoveEnabledProperty.GetValue();
        }
        set
        {
            RemoveEnabledProperty.SetValue(value);
        }
    }

    /// <summary>
    /// These events carry no arguments, so handlers must read the selection from their own state.
    /// </summary>
    public event EmptyHandler MarkRead;
    public event EmptyHandler Remove;
    public event EmptyHandler Uncheck;
    public event EmptyHandler CheckAll;

    public MailControlBlock():base("Mail/Common/MailControlBlock")
    {
    }

    public void MarkReadClick()
    {
        // An event with no subscribers makes the click do nothing.
        if (MarkRead != null)
            MarkRead();
    }

    public void RemoveClick()
    {
        if (Remove != null)
            Remove();
    }

    public void UncheckClick()
    {
        if (Uncheck != null)
            Uncheck();
    }

    public void CheckAllClick()
    {
        if (CheckAll != null)
            CheckAll();
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // Hidden until UpdateState sees at least one checked mail.
        Visible = false;
    }

    public void UpdateState()
    {
        // Visible is only ever set to true here. Dropping back to zero does not hide the block;
        // hiding is left to the owner.
        if (CheckedCount > 0)
            Visible = true;
        // With 3 checked, Remove is enabled and MarkReadEnabled is left as it was. With 0, both
        // are disabled and visibility is unchanged.
        RemoveEnabled = CheckedCount > 0;
        // Mark-read is only forced off at zero; turning it on is left to whoever owns the block.
        if (CheckedCount == 0)
            MarkReadEnabled = false;
    }
}
