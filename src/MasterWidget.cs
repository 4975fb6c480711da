/*
 * Widget with account actions: switching Facebook login state, or starting over under a newly
 * generated login id. Its button caption is chosen on show from whether a Facebook token is
 * stored.
 */
using System;
using EZData;

public class MasterWidget : WidgetControl
{
    private readonly Property<string> _privateFacebookButtonTextProperty = new Property<string>();

    public Property<string> FacebookButtonTextProperty
    {
        get { return _privateFacebookButtonTextProperty; }
    }

    public string FacebookButtonText
    {
        get { return FacebookButtonTextProperty.GetValue(); }
        set { FacebookButtonTextProperty.SetValue(value); }
    }

    protected override void Showed()
    {
        base.Showed();
        // A null or empty token means no session, so the caption offers login.
        FacebookButtonText = string.IsNullOrEmpty(CoreBase.Params.FacebookToken)
            ? "Login Facebook"
            : "Logout Facebook";
    }

    public void GenerateNewAccount()
    {
        Visible = false;
        // A fresh GUID id and an empty token are saved before the game begins again.
        CoreBase.Params.LoginId = Guid.NewGuid().ToString();
        CoreBase.Params.FacebookToken = string.Empty;

        CoreBase.Game.SaveProfile();
        CoreBase.Instance.BeginGame();
    }

    public void Facebook()
    {
        Visible = false;
        // Logs in when there is no token, and logs out otherwise.
        if (string.IsNullOrEmpty(CoreBase.Params.FacebookToken))
            CoreBase.Game.FacebookManager.Login();
        else
            CoreBase.Game.FacebookManager.Logout(false);
    }
}
