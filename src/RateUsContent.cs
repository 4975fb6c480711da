/*
 * Rating the game with one to five stars: a star sends the rating with the reason the dialog was
 * opened for (act.rtu) and opens the page that main.json names for that
 * number of stars.
 */
using EZData;

public class RateUsContent : DynamicControl
{
    public static string OneStarUrl;
    public static string TwoStarUrl;
    public static string ThreeStarUrl;
    public static string FourStarUrl;
    public static string FiveStarUrl;

    private readonly Property<string> _privateTextProperty = new Property<string>();
    private readonly Property<string> _privateRateButtonTextProperty = new Property<string>();

    private readonly int _reason;
    private int _stars;

    public RateUsContent(int reason) : base("RateUs/RateUsContent")
    {
        _reason = reason;
        Text = Language.Message.JarlChooseNumberOfStarsToRateGame;
        RateButtonText = Language.Common.Rate;
    }

    public Property<string> TextProperty
    {
        get { return _privateTextProperty; }
    }

    public string Text
    {
        get { return TextProperty.GetValue(); }
        set { TextProperty.SetValue(value); }
    }

    public Property<string> RateButtonTextProperty
    {
        get { return _privateRateButtonTextProperty; }
    }

    public string RateButtonText
    {
        get { return RateButtonTextProperty.GetValue(); }
        set { RateButtonTextProperty.SetValue(value); }
    }

    public void StarClick(int stars)
    {
        _stars = stars;
    }

    public void RateClick()
    {
        if (_stars < 1 || _stars > 5)
            return;

        PanelManager.Back();
        CoreBase.Server.User.RateUs(_stars, _reason);

        var url = new[] { OneStarUrl, TwoStarUrl, ThreeStarUrl, FourStarUrl, FiveStarUrl }[_stars - 1];
        if (!string.IsNullOrEmpty(url))
            UnityEngine.Application.OpenURL(url);
    }
}
