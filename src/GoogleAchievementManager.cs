/*
 * Static glue between the game's achievements and Google Play Games through PlayGamesPlatform.
 * Sign-in results are remembered in the PlayerPrefs key "GoogleSignIn" as "ok" or empty.
 * SetAchivement takes an absolute step count; after a 10-second wait, UpdateAchievement sends only
 * the difference from the platform's current steps and, on success, tells the server. When the
 * player is not signed in, reaching 100 steps offers a one-time prompt to connect. A fixed table
 * maps numeric keys to Play Games achievement ids for reverse lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

using Braredex.Vikings.Server.API;
 
public class GoogleAchievementManager
{   
    /// <summary>
    /// Keys run from 1 to 100 with one id string per key; the table is only read after
    /// initialization.
    /// </summary>
    private static readonly Dictionary<int, string> _achievementsDictionary = new Dictionary<int, string>()
        {
            {1,  "CgkIgOKf9YIEEAIQAQ"},
            {2,  "CgkIgOKf9YIEEAIQAg"},
            {3,  "CgkIgOKf9YIEEAIQAw"},
            {4,  "CgkIgOKf9YIEEAIQBA"},
            {5,  "CgkIgOKf9YIEEAIQBQ"},
            {6,  "CgkIgOKf9YIEEAIQBg"},
            {7,  "CgkIgOKf9YIEEAIQBw"},
            {8,  "CgkIgOKf9YIEEAIQCA"},
            {9,  "CgkIgOKf9YIEEAIQCQ"},
            {10, "CgkIgOKf9YIEEAIQCg"},
            {11, "CgkIgOKf9YIEEAIQCw"},
            {12, "CgkIgOKf9YIEEAIQDA"},
            {13, "CgkIgOKf9YIEEAIQDQ"},
            {14, "CgkIgOKf9YIEEAIQDg"},
            {15, "CgkIgOKf9YIEEAIQDw"},
            {16, "CgkIgOKf9YIEEAIQEA"},
            {17, "CgkIgOKf9YIEEAIQEQ"},
            {18, "CgkIgOKf9YIEEAIQEg"},
            {19, "CgkIgOKf9YIEEAIQEw"},
            {20, "CgkIgOKf9YIEEAIQFA"},
            {21, "CgkIgOKf9YIEEAIQFQ"},
            {22, "CgkIgOKf9YIEEAIQFg"},
            {23, "CgkIgOKf9YIEEAIQFw"},
            {24, "CgkIgOKf9YIEEAIQGA"},
            {25, "CgkIgOKf9YIEEAIQGQ"},
            {26, "CgkIgOKf9YIEEAIQGg"},
            {27, "CgkIgOKf9YIEEAIQGw"},
            {28, "CgkIgOKf9YIEEAIQHA"},
            {29, "CgkIgOKf9YIEEAIQHQ"},
            {30, "CgkIgOKf9YIEEAIQHg"},
            {31, "CgkIgOKf9YIEEAIQHw"},
            {32, "CgkIgOKf9YIEEAIQIA"},
            {33, "CgkIgOKf9YIEEAIQIQ"},
            {34, "CgkIgOKf9YIEEAIQIg"},
            {35, "CgkIgOKf9YIEEAIQIw"},
            {36, "CgkIgOKf9YIEEAIQJA"},
            {37, "CgkIgOKf9YIEEAIQJQ"},
            {38, "CgkIgOKf9YIEEAIQJg"},
            {39, "CgkIgOKf9YIEEAIQJw"},
            {40, "CgkIgOKf9YIEEAIQKA"},
            {41, "CgkIgOKf9YIEEAIQKQ"},
            {42, "CgkIgOKf9YIEEAIQKg"},
            {43, "CgkIgOKf9YIEEAIQKw"},
            {44, "CgkIgOKf9YIEEAIQLA"},
            {45, "CgkIgOKf9YIEEAIQLQ"},
            {46, "CgkIgOKf9YIEEAIQLg"},
            {47, "CgkIgOKf9YIEEAIQLw"},
            {48, "CgkIgOKf9YIEEAIQMA"},
            {49, "CgkIgOKf9YIEEAIQMQ"},
            {50, "CgkIgOKf9YIEEAIQMg"},
            {51, "CgkIgOKf9YIEEAIQMw"},
            {52, "CgkIgOKf9YIEEAIQNA"},
            {53, "CgkIgOKf9YIEEAIQNQ"},
            {54, "CgkIgOKf9YIEEAIQNg"},
            {55, "CgkIgOKf9YIEEAIQNw"},
            {56, "CgkIgOKf9YIEEAIQOA"},
            {57, "CgkIgOKf9YIEEAIQOQ"},
            {58, "CgkIgOKf9YIEEAIQOg"},
            {59, "CgkIgOKf9YIEEAIQOw"},
            {60, "CgkIgOKf9YIEEAIQPA"},
            {61, "CgkIgOKf9YIEEAIQPQ"},
            {62, "CgkIgOKf9YIEEAIQPg"},
            {63, "CgkIgOKf9YIEEAIQPw"},
            {64, "CgkIgOKf9YIEEAIQQA"},
            {65, "CgkIgOKf9YIEEAIQQQ"},
            {66, "CgkIgOKf9YIEEAIQQg"},
            {67, "CgkIgOKf9YIEEAIQQw"},
            {68, "CgkIgOKf9YIEEAIQRA"},
            {69, "CgkIgOKf9YIEEAIQRQ"},
            {70, "CgkIgOKf9YIEEAIQRg"},
            {71, "CgkIgOKf9YIEEAIQRw"},
            {72, "CgkIgOKf9YIEEAIQSA"},
            {73, "CgkIgOKf9YIEEAIQSQ"},
            {74, "CgkIgOKf9YIEEAIQSg"},
            {75, "CgkIgOKf9YIEEAIQSw"},
            {76, "CgkIgOKf9YIEEAIQTA"},
            {77, "CgkIgOKf9YIEEAIQTQ"},
            {78, "CgkIgOKf9YIEEAIQTg"},
            {79, "CgkIgOKf9YIEEAIQTw"},
            {80, "CgkIgOKf9YIEEAIQUA"},
            {81, "CgkIgOKf9YIEEAIQUQ"},
            {82, "CgkIgOKf9YIEEAIQUg"},
            {83, "CgkIgOKf9YIEEAIQUw"},
            {84, "CgkIgOKf9YIEEAIQVA"},
            {85, "CgkIgOKf9YIEEAIQVQ"},
            {86, "CgkIgOKf9YIEEAIQVg"},
            {87, "CgkIgOKf9YIEEAIQVw"},
            {88, "CgkIgOKf9YIEEAIQWA"},
            {89, "CgkIgOKf9YIEEAIQWQ"},
            {90, "CgkIgOKf9YIEEAIQWg"},
            {91, "CgkIgOKf9YIEEAIQWw"},
            {92, "CgkIgOKf9YIEEAIQXA"},
            {93, "CgkIgOKf9YIEEAIQXQ"},
            {94, "CgkIgOKf9YIEEAIQXg"},
            {95, "CgkIgOKf9YIEEAIQXw"},
            {96, "CgkIgOKf9YIEEAIQYA"},
            {97, "CgkIgOKf9YIEEAIQYQ"},
            {98, "CgkIgOKf9YIEEAIQYg"},
            {99, "CgkIgOKf9YIEEAIQYw"},
            {100, "CgkIgOKf9YIEEAIQZA"}
        };


    /// <summary>
    /// Linear scan with exact, case-sensitive string comparison. An unknown id returns 0, which no
    /// key in the table uses.
    /// </summary>
    public static int GetAchievementId(string achievement)
    {
        foreach (var achievementPair in _achievementsDictionary)
        {
            if (achievementPair.Value == achievement)
            {
                return achievementPair.Key;
            }
        }
        return 0;
    }

    public static Dictionary<string, DateTime> achievementRecieveTime = new Dictionary<string, DateTime>();

    /// <summary>
    /// The callback is invoked on both paths, so it must not be null. When the user is already
    /// authenticated it runs synchronously, before the preference is written. Otherwise it runs
    /// from Authenticate's completion, after the preference is updated. Passing showError as false
    /// suppresses only the error panel, not the preference reset.
    /// </summary>
    public static void TryToSignIn(Action<bool> callback, bool showError = true)
    {       
        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            callback(true);
            PlayerPrefs.SetString("GoogleSignIn", "ok");
        }
        else
        {
            PlayGamesPlatform.Instance.localUser.Authenticate(success =>
                {
                    if (!success)
                    {
                        if (showError)
                        {
                            PanelManager.OpenCantConnectToGooglePlayServeices();
                        }
                        PlayerPrefs.SetString("GoogleSignIn", string.Empty);
                    } else
                    {
                        PlayerPrefs.SetString("GoogleSignIn", "ok");
                    }
                    callback(success);
                });
        }
         
        
    }

    /// <summary>
    /// Calls SignOut only for an authenticated user and leaves the "GoogleSignIn" preference
    /// untouched.
    /// </summary>
    public static void SignOut()
    {
        if (PlayGamesPlatform.Instance.localUser.authenticated)
            GooglePlayGames.PlayGamesPlatform.Instance.SignOut();    
 
    }

    /// <summary>
    /// steps is an absolute count, not an increment.
    /// </summary>
    public static void SetAchivement(String achievement, int steps)
    {
        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            // Any wait already registered under this achievement string is stopped first. A new
            // 10-second wait is then registered under that string to run UpdateAchievement with
            // these steps.
            Helper.StopWait(achievement);
            Helper.Wait(10.0f, ()=> UpdateAchievement(achievement, steps), achievement);
        }
        else
        {
            // Only a value of exactly 100 prompts the player; lower progress while signed out is
            // dropped, not queued.
            if (steps == 100)
            {
                // "askToConnectGoogle" is set to "ok" after the first prompt and nothing here
                // clears it, so the panel opens at most once for the stored preferences.
                if (String.IsNullOrEmpty(PlayerPrefs.GetString("askToConnectGoogle")))
                {
                    PanelManager.OpenAchievementUnlockedButNotSigned(achievement, steps);
                    PlayerPrefs.SetString("askToConnectGoogle", "ok");
                    
                } 
            }
        }
    }

    /// <summary>
    /// Converts the absolute server count into a platform increment: a server count of 30 against
    /// 25 current steps increments by 5. When the platform is already at or above the server count
    /// nothing is sent. An achievement the platform cannot find is ignored.
    /// </summary>
    private static void UpdateAchievement(string achievement, int steps)
    {
        Achievement achObj = GooglePlayGames.PlayGamesPlatform.Instance.GetAchievement(achievement);
        if (achObj == null)
            return;

        int stepsToIncrement = steps - achObj.CurrentSteps;

        CoreBase.Log(">>>SERVER SAVE ACHIEVEMENT: id=" + achievement + " desc=" + achObj.Description
            + " client steps=" + achObj.CurrentSteps + "/" + achObj.TotalSteps + " server step=" + steps + " stepsToIncrement=" + stepsToIncrement);
        if (stepsToIncrement > 0)
        {
            CoreBase.Log(">>>INCREMENT SAVE ACHIEVEMENT: id=" + achievement + " desc=" + achObj.Description
                + " stepsToIncrement=" + stepsToIncrement + " currentSteps=" + achObj.CurrentSteps);

            // The server is notified with the achievement id only after the platform reports
            // success; a failure is logged and not retried here. The logged currentSteps is the
            // value read before the increment.
            GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(achievement, stepsToIncrement, (success) =>
                {
                    if (!success)
                    {
                        CoreBase.Log("!!!SAVE ACHIEVEMENT FAILED: desc=" + achObj.Description + " id=" + achievement +
                            " steps: " + steps + " steps to increment:" + stepsToIncrement + " currentSteps=" + achObj.CurrentSteps);
                    }
                    else
                    {
                        CoreBase.Server.Achievement.UpdateAchievement(achievement);
                        CoreBase.Log("!!!SAVE ACHIEVEMENT COMPLETED:  desc=" + achObj.Description + " id=" + achievement +
                            " steps:" + steps + " steps to increment:" + stepsToIncrement + " currentSteps=" + achObj.CurrentSteps);
                    }
                });
        }
    }

    /// <summary>
    /// Opens the native achievements UI without checking sign-in first.
    /// </summary>
    public static void ShowAchievementsPanel()
    {
        PlayGamesPlatform.Instance.ShowAchievementsUI();
    }
}
