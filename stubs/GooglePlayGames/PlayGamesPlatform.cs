/*
 * Stand-in for the Google Play Games plugin (GooglePlayGames.PlayGamesPlatform): no Play Games
 * service is reached. Nobody is signed in, signing in fails, and achievements can be neither read
 * nor changed.
 */
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform _instance;
        private readonly PlayGamesLocalUser _localUser = new PlayGamesLocalUser();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PlayGamesPlatform();
                }
                return _instance;
            }
        }

        public PlayGamesLocalUser localUser
        {
            get { return _localUser; }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Debug.Log("PlayGamesPlatform stand-in: initialized");
        }

        /// <summary>Makes this the social platform of the game; the stand-in has nothing to switch.</summary>
        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        public void SignOut()
        {
            Debug.Log("PlayGamesPlatform stand-in: sign out");
        }

        /// <summary>An achievement of the signed-in player; with nobody signed in, none.</summary>
        public Achievement GetAchievement(string achievementId)
        {
            return null;
        }

        public void IncrementAchievement(string achievementId, int steps, Action<bool> callback)
        {
            Debug.Log("PlayGamesPlatform stand-in: achievement " + achievementId + " not incremented, nobody is signed in");
            if (callback != null) callback(false);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("PlayGamesPlatform stand-in: no achievements to show, nobody is signed in");
        }
    }
}
