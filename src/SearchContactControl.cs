/*
 * Search field for contact lists. Depending on how it is constructed, it raises OnSearch on every
 * text change or only when the search button is clicked; the subscriber then calls Apply to filter
 * its contacts by name. Matching uses one of four SearchType modes with invariant-culture
 * comparison. Apply also enables or disables the search button, depending on whether anything
 * matched.
 */
using System.Collections.Generic;
using System.Globalization;
using Data;
using EZData;

public class SearchContactControl : DynamicControl
{
    public enum SearchType
    {
        StartWith,
        StartWithIgnoreCase,
        Contains,
        ContainsIgnoreCase
    }

    public event EmptyHandler OnSearch;

    private bool _useOnChange;
    /// <summary>
    /// When true, the SearchButtonEnable setter ignores attempts to disable the button.
    /// </summary>
    private bool _searchButttonEnableAlways;
    private SearchType _searchType;


    private readonly EZData.Property<string> _privateSearchButtonTextProperty = new EZData.Property<string>();
    public EZData.Property<string> SearchButtonTextProperty { get { return _privateSearchButtonTextProperty; } }
    public string SearchButtonText
    {
        get { return SearchButtonTextProperty.GetValue(); }
        set { SearchButtonTextProperty.SetValue(value); }
    }

    /// <summary>
    /// The button starts enabled.
    /// </summary>
    private readonly EZData.Property<bool> _privateSearchButtonEnableProperty = new EZData.Property<bool>(true);
    public EZData.Property<bool> SearchButtonEnableProperty { get { return _privateSearchButtonEnableProperty; } }
    public bool SearchButtonEnable
    {
        get { return SearchButtonEnableProperty.GetValue(); }
        set
        {
            // A disable is silently dropped while the always-enabled flag is set; enabling always
            // goes through.
            if (_searchButttonEnableAlways && !value)
            {
                return;
            }
            SearchButtonEnableProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateSearchTextProperty = new EZData.Property<string>();
    public EZData.Property<string> SearchTextProperty { get { return _privateSearchTextProperty; } }
    public string SearchText
    {
        get { return SearchTextProperty.GetValue(); }
        set { SearchTextProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateIsVisibleProperty = new EZData.Property<bool>();
    public EZData.Property<bool> IsVisibleProperty { get { return _privateIsVisibleProperty; } }
    public bool IsVisible
    {
        get { return IsVisibleProperty.GetValue(); }
        set { IsVisibleProperty.SetValue(value); }
    }

    public SearchContactControl(bool useOnChange = true, bool searchButttonEnableAlways = true, SearchType searchType = SearchType.StartWithIgnoreCase)
        : base("BlackListPannel/SearchField")
    {
        _useOnChange = useOnChange;
        _searchButttonEnableAlways = searchButttonEnableAlways;
        _searchType = searchType;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        SearchButtonText = Language.Common.Search;
        // Every change of the bound text reaches the handler, which searches immediately only in
        // on-change mode.
        SearchTextProperty.OnChange += SearchTextPropertyChangeHandler;
    }

    public override void Clean()
    {
        base.Clean();

        // Removes the handler added in CreateControls.
        SearchTextProperty.OnChange -= SearchTextPropertyChangeHandler;
    }

    private void SearchTextPropertyChangeHandler()
    {
        if (_useOnChange)
        {
            FireOnSearch();
        }
    }

    public void SearchClick()
    {
        // In on-change mode the click does nothing, since every edit has already raised OnSearch.
        if (!_useOnChange)
        {
            FireOnSearch();
        }
    }

    private void FireOnSearch()
    {
        if (OnSearch != null)
        {
            OnSearch();
        }
    }

    public virtual bool IsMatch(string str)
    {
        // An empty search text matches everything, including null names; otherwise null or empty
        // names never match. With StartWithIgnoreCase, "an" matches "Anna" but not "Joan".
        return string.IsNullOrEmpty(SearchText) || ((!string.IsNullOrEmpty(str)) && IsMatchInternal(str));
    }

    protected virtual bool IsMatchInternal(string str)
    {
        switch (_searchType)
        {
            case SearchType.StartWith :
                return str.StartsWith(SearchText, System.StringComparison.InvariantCulture);

            case SearchType.StartWithIgnoreCase:
                return str.StartsWith(SearchText, System.StringComparison.InvariantCultureIgnoreCase);

            case SearchType.Contains:
                // Contains is case-sensitive: "ann" is found in "Joanna" but not in "ANNA".
                return CultureInfo.InvariantCulture.CompareInfo.IndexOf(str, SearchText) != -1;

            case SearchType.ContainsIgnoreCase :
                return CultureInfo.InvariantCulture.CompareInfo.IndexOf(str, SearchText, CompareOptions.IgnoreCase) != -1;

            default:
                // Reached only when _searchType holds a value outside the four declared members.
                throw new System.ArgumentException(string.Format("Unknown SearchType {0}", _searchType));
        }
    }

    public System.Collections.Generic.ICollection<T> Apply<T>(System.Collections.Generic.ICollection<T> all, bool search)  where T : IContactData
    {
        System.Collections.Generic.ICollection<T> result;
        if (!search)
        {
            // A non-search pass clears the field text and returns the input collection itself
            // rather than a filtered list.
            SearchText = string.Empty;
            result = all;
        } else {
            // The capacity is the input size, the most items that can match.
            result = new List<T>(all.Count);
            foreach (var item in all)
            {
                if (!IsMatch(item.Name))
                {
                    continue;
                }
                result.Add(item);
            }
        }
        // The button is enabled only when something is returned, and a disable is ignored while
        // the always-enabled flag is set; an empty input counts as no match.
        SearchButtonEnable = result.Count > 0;
        return result;
    }
}
