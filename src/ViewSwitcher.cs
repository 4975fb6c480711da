/*
 * Switches the game between the city, world and kingdoms map views with a timed screen transition
 * and matching music. SetCurrentView picks the target and does view-specific prep, and
 * ActivateView starts a coroutine. That coroutine closes the screen, deactivates the old view,
 * frees memory, activates the new one, raises Changed and reopens the screen. Awake registers the
 * singleton and waits for the game to be ready before showing the city and subscribing to location
 * and stop events.
 */
using UnityEngine;
using System.Collections;
using Braredex.Vikings.Server.API;

public class ViewSwitcher : MonoBehaviour
{
    public MapView CityView;

    public MapView WorldView;

    public MapView KingdomsView;

    public MapView CurrentView;

    public GUILocationType CurrentViewType = GUILocationType.City;

    public event EmptyHandler Changed;

    public static ViewSwitcher Instance { get; private set; }
    public bool IsSwitching { get; set; }

    public void SetCurrentView(GUILocationType type, bool playMusic = true)
    {
        // The frame rate is set on every switch, whichever view is chosen.
        Application.targetFrameRate = CoreBase.Params.CityMapStaticFramerate;
        CurrentViewType = type;
        switch (CurrentViewType)
        {
            case GUILocationType.City:
                ActivateView(CityView, playMusic);
                break;
            case GUILocationType.World:
                ActivateView(WorldView, playMusic);
                CoreBase.Game.BuildingManager.StopBuildingMode();
                break;
            case GUILocationType.Kingdoms:
                CoreBase.Game.BuildingManager.StopBuildingMode();
                // The flag is set before the request so the coroutine can wait until the kingdom
                // list has refreshed and cleared it.
                CoreBase.Game.KingdomManager.IsKingdomListExpired = true;
                CoreBase.Server.Kingdom.RequestKingdoms();
                ActivateView(KingdomsView, playMusic);
                break;
        }
    }

    /// <summary>
    /// These two overloads match the march manager's event signatures. Any march change re-picks
    /// the map music.
    /// </summary>
    private void MarchChanged(UpdateTypes type, int v2, System.Collections.Generic.List<string> v3)
    {
        PlayMapMusic();
    }

    private void MarchChanged(UpdateTypes type, System.Collections.Generic.List<string> v3)
    {
        PlayMapMusic();
    }

    protected void PlayMapMusic()
    {
        // The city gets its own track. The other maps use the attack variant while any march
        // exists.
        SoundManager.Instance.PlayMusicByNameWithFadeInOut(CurrentViewType == GUILocationType.City ? "city_map" : (Helper.IsHasSomeMarch() ? "global_map_attack" : "global_map"));
        SoundManager.Instance.StopMusicFadeIn();
    }

    private void ActivateView(MapView view, bool playMusic)
    {
        // Selecting the view that is already shown does nothing, so no transition starts.
        if ((view == this.CurrentView))
            return;

        if ((view == this.CityView))
        {
            CoreBase.Game.MarchManager.QueueChanged -= MarchChanged;
            CoreBase.Game.MarchManager.ReinforceChanged -= MarchChanged;
            CoreBase.Game.MarchManager.DefenceChanged -= MarchChanged;
            CoreBase.Game.MarchManager.ForeignMarchChanged -= MarchChanged;
        }
        else
        {
            // Removing the handlers before adding them keeps a single subscription per event when
            // moving between non-city maps. The city view only removes them.
            CoreBase.Game.MarchManager.QueueChanged -= MarchChanged;
            CoreBase.Game.MarchManager.ReinforceChanged -= MarchChanged;
            CoreBase.Game.MarchManager.DefenceChanged -= MarchChanged;
            CoreBase.Game.MarchManager.ForeignMarchChanged -= MarchChanged;
            CoreBase.Game.MarchManager.QueueChanged += MarchChanged;
            CoreBase.Game.MarchManager.ReinforceChanged += MarchChanged;
            CoreBase.Game.MarchManager.DefenceChanged += MarchChanged;
            CoreBase.Game.MarchManager.ForeignMarchChanged += MarchChanged;
        }
        IsSwitching = true;
        StartCoroutine(ActivateViewCoroutine(view, playMusic));
    }

    protected virtual IEnumerator ActivateViewCoroutine(MapView nextView, bool playMusic)
    {
        // Waits one frame before starting the transition.
        yield return null;

        // The coroutine drives the transition screen only when the load screen is hidden. State 1
        // closes it, state 2 reopens it, and 0 ends the transition.
        var controlLoadScreen = !Ngui.gui.LoadScreenPanel.Visible;
        if (controlLoadScreen)
        {
            Ngui.gui.Common.ChangeScreenState = 1;
            yield return new WaitForSeconds(0.8f);
        }

        if (playMusic)
        {
            PlayMapMusic();
        }

        if (CurrentView != null)
        {
            CurrentView.ChangeActiveState(false);
            BundleCaching.BundleCache.Instance.Flush();
        }

        CoreBase.GCCollect();
        // The old view is turned off and the caches flushed before unused assets are unloaded, so
        // its resources can be freed before the next view loads.
        yield return Resources.UnloadUnusedAssets();

        if (nextView is KingdomsView)
        {
            // Waits in 0.2 s steps for the kingdom list to refresh and gives up after 16 checks,
            // about 3.2 s.
            int counter = 0;
            while (CoreBase.Game.KingdomManager.IsKingdomListExpired)
            {
                yield return new WaitForSeconds(0.2f);
                if (++counter > 15)
                    break;
            }
        }

        CurrentView = nextView;

        if (CurrentView != null)
        {
            CurrentView.ChangeActiveState(true);
        }

        CallChanged();
        
        // Views that keep the clouds return here, skipping the closing screen transition.
        if (!CurrentView.HideClouds)
            yield break;

        yield return new WaitForSeconds(0.2f);

        // The screen is reopened only if it is still in a transition state.
        if (controlLoadScreen && Ngui.gui.Common.ChangeScreenState > 0)
        {
            Ngui.gui.Common.ChangeScreenState = 2;
            yield return new WaitForSeconds(0.7f);
            Ngui.gui.Common.ChangeScreenState = 0;
        }

        IsSwitching = false;
    }

    protected virtual void CallChanged()
    {
        if (Changed != null)
        {
            Changed();
        }
    }

    void Awake()
    {
        Instance = this;
        StartCoroutine(Init());
    }

    public void InitViews()
    {
        CityView.Init();
        WorldView.Init();
        KingdomsView.Init();
    }

    private IEnumerator Init()
    {
        // The view switch depends on game managers, so this polls each frame until the game exists
        // and reports ready.
        while (CoreBase.Game == null || !CoreBase.Game.IsReady)
        {
            yield return null;
        }

        CoreBase.Game.GameStarted += GameStartedHandler;

        // The first view is the city, shown without music.
        SetCurrentView(GUILocationType.City, false);

        CoreBase.GuiManager.LocationChanged += LocationChangedHandler;
        CoreBase.Game.GameStopped += GameStoppedHandler;
    }

    private void GameStartedHandler()
    {
    }

    private void LocationChangedHandler()
    {
        SetCurrentView(CoreBase.GuiManager.GuiLocation);
    }

    private void GameStoppedHandler()
    {
        // After the game stops, both the GUI location and the shown view return to the city.
        CoreBase.GuiManager.GuiLocation = GUILocationType.City;
        SetCurrentView(GUILocationType.City, false);
    }
}
