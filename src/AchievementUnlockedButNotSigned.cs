/*
 * Told when an achievement is reached (PanelData "achievement", "steps") while the player is not
 * signed in to Google Play games: Connect signs in and then records the achievement; Close only
 * closes the dialog.
 */
using System;

public class AchievementUnlockedButNotSigned : Veltelix.AlertDialog
{
    public AchievementUnlockedButNotSigned()
    {
    }

    protected override void CreateControls()
    {
        var achievement = Data.Get<string>("achievement");
        var steps = Data.Get<int>("steps");

        Data.Set("caption", Language.GooglePlay_Dialog.Achievements_Name);
        Data.Set("text", Language.GooglePlay_Dialog.PlayerGotAchievment + "\n" + Language.GooglePlay_Dialog.PlayerNoConnectedToGP_Text);
        Data.Set("yesText", Language.GooglePlay_Dialog.ConnectBtn);
        Data.Set("noText", Language.Common.Close);
        Data.Set("noAction", (Action)PanelManager.Back);
        Data.Set("yesAction", (Action)(() =>
        {
            PanelManager.Back();
            GoogleAchievementManager.TryToSignIn(success =>
            {
                if (success)
                    GoogleAchievementManager.SetAchivement(achievement, steps);
            });
        }));

        base.CreateControls();
    }
}
