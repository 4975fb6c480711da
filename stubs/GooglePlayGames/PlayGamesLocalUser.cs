/*
 * Stand-in for the Google Play Games plugin's player (GooglePlayGames.PlayGamesLocalUser): never
 * authenticated; an attempt to sign in answers false.
 */
using System;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser
    {
        public bool authenticated
        {
            get { return false; }
        }

        public void Authenticate(Action<bool> callback)
        {
            Debug.Log("PlayGamesPlatform stand-in: sign-in failed");
            if (callback != null) callback(false);
        }
    }
}
