/*
 * Applies server hero events to the current user's city heroes and re-raises them as manager
 * events for the UI. The constructor subscribes to the server's hero channels and to game stop.
 * Most handlers merge the payload into the city's hero through SetOrUpdateHero and then fire the
 * matching event. Spell power is also simulated locally: UpdateSpellPower resets it from the
 * server values and starts a single coroutine that refills it linearly, raising
 * HeroSpellPowerChanged about once a second. A later reset or a game stop cancels that coroutine.
 */
using UnityEngine; 
using System.Collections;
using System.Collections.Generic;
using Data;

public class HeroManager : BaseManager
{
    /// <summary>
    /// Handlers are attached during construction, so events are processed as soon as the manager
    /// exists.
    /// </summary>
    public HeroManager()
    {
        

        CoreBase.Server.Hero.HeroChanged += HeroChangedHandler;
        CoreBase.Server.Hero.HeroFantomChanged += HeroFantomChangedHandler;
        CoreBase.Server.Hero.HeroLevelChanged += HeroLevelChangedHandler;
        CoreBase.Server.Hero.HeroArmorChanged += HeroArmorChangedHandler;
        CoreBase.Server.Hero.HeroSpellPowerChanged += HeroSpellPowerChangedHandler;

        CoreBase.Server.Hero.HeroSetChanged += HeroSetChangedHandler;
        CoreBase.Server.Hero.HeroSetUpdatePointsChanged += HeroSetUpdatePointsChangedHandler;
        CoreBase.Server.Hero.HeroSetUpdateSelectedSlotChanged += HeroSetUpdateSelectedSlotChangedHandler;

        Game.GameStopped += GameStoppedHandler;
    }

    #region EventsDeclaration
 
    /// <summary>
    /// HeroChanged carries the city id; HeroLevelChanged carries the level held before the rise.
    /// </summary>
    public event ParameterHandler<int> HeroChanged;
    
    public event EmptyHandler FantomChanged;

    public event ParameterHandler<int> HeroLevelChanged;

    public event EmptyHandler HeroXpChanged;

    /// <summary>
    /// HeroArmorChanged passes the city id and the armor list from the event payload.
    /// HeroSetChanged passes the update type and the ids of the sets actually added or updated.
    /// </summary>
    public event Parameter2Handler<int, List<ArmorData>> HeroArmorChanged;

    public event EmptyHandler HeroSpellPowerChanged;

    public event Parameter2Handler<UpdateTypes, List<int>> HeroSetChanged;

    public event EmptyHandler HeroSetPointsChanged;

    public event EmptyHandler HeroSetSelectedSlotChanged;

    #endregion

    /// <summary>
    /// Always writes to the current city's hero, not one chosen by city id. Add reads "fid" and
    /// "tid" from the first "fnm" entry. Update applies only the keys present ("t", "s", "tid")
    /// before calling UpdateFantom, and any other type resets id and state to 0. FantomChanged
    /// fires in every case.
    /// </summary>
    private void HeroFantomChangedHandler(UpdateTypes type, Server.SocketEventData data)
    {
        if (type == UpdateTypes.Add)
        {
            Game.User.CurrentCity.Hero.FantomId = data.Data["fnm"].AsArray[0]["fid"].AsInt;
            Game.User.CurrentCity.Hero.FantomState = (Braredex.Vikings.Server.API.HeroStateType)data.Data["fnm"].AsArray[0]["tid"].AsInt;
        }
        else if (type == UpdateTypes.Update)
        {
            if (data.Data.ContainsKey("t"))
            {
                Game.User.CurrentCity.Hero.FantomTime = data.Data["t"].AsInt;
            }

            if (data.Data.ContainsKey("s"))
            {
                Game.User.CurrentCity.Hero.FantomTotalTime = data.Data["s"].AsInt;
            }

            if (data.Data.ContainsKey("tid"))
            {
                Game.User.CurrentCity.Hero.FantomState = (Braredex.Vikings.Server.API.HeroStateType)data.Data["tid"].AsInt;
            }
            Game.User.CurrentCity.Hero.UpdateFantom();
        }
        else
        {
            Game.User.CurrentCity.Hero.FantomId = 0;
            Game.User.CurrentCity.Hero.FantomState = 0;
        }

        if (FantomChanged != null) FantomChanged();
    }

    private void HeroArmorChangedHandler(UpdateTypes type, HeroEventData data)
    {
        SetOrUpdateHero(data);
        if (HeroArmorChanged != null) HeroArmorChanged(data.CityId, data.Hero.Armors.List);
    }

    /// <summary>
    /// prev is the city object, so after SetOrUpdateHero prev.Hero holds the new level.
    /// HeroXpChanged fires on every event and HeroLevelChanged only on a rise: level 4 updated to 5
    /// raises HeroLevelChanged(4). A city without a hero compares against 0.
    /// </summary>
    private void HeroLevelChangedHandler(UpdateTypes type, HeroEventData data)
    {         
        var prev = Game.User.GetCity(data.CityId);       //make ref copy, coz of update
        int lvl = prev.Hero != null ? prev.Hero.Level : 0;

        SetOrUpdateHero(data);
        if (HeroXpChanged != null) HeroXpChanged();

        if (HeroLevelChanged != null)
        {
            if (prev.Hero.Level > lvl)
                HeroLevelChanged(lvl);
        }
    }

    /// <summary>
    /// Only an Add restarts the spell power simulation.
    /// </summary>
    private void HeroChangedHandler(UpdateTypes type, HeroEventData data)
    {
        SetOrUpdateHero(data); 
        if (HeroChanged != null) HeroChanged(data.CityId);
        if (type == UpdateTypes.Add)
            UpdateSpellPower();
    }

    /// <summary>
    /// Handled as an Update hero change, after which the spell power simulation is always
    /// restarted.
    /// </summary>
    private void HeroSpellPowerChangedHandler(HeroEventData data)
    {
        HeroChangedHandler(UpdateTypes.Update, data);
        UpdateSpellPower();
    }

    /// <summary>
    /// Add copies SetsPoints and SelectedSetId only when they are positive and adds each set,
    /// throwing on a SetId already present. Update changes only known sets and skips the others.
    /// Remove changes nothing, so subscribers get an empty id list.
    /// </summary>
    private void HeroSetChangedHandler(UpdateTypes type, HeroSetEventData data)
    {
        HeroData hero = User.GetCity(data.CityId).Hero;

        var changedIds = new List<int>();

        switch (type)
        {
            case UpdateTypes.Add:
                if (data.SetsPoints > 0)
                    hero.SetsPoints = data.SetsPoints;

                if (data.SelectedSetId > 0)
                    hero.SelectedSetId = data.SelectedSetId;

                for (int i = 0; i < data.Sets.Count; i++)
                {
                    hero.Sets.Add(data.Sets[i].SetId, data.Sets[i]);
                    changedIds.Add(data.Sets[i].SetId);
                }
                break;
            case UpdateTypes.Remove:
                break;
            case UpdateTypes.Update:
                for (int i = 0; i < data.Sets.Count; i++)
                {
                    if (hero.Sets.ContainsKey(data.Sets[i].SetId))
                    {
                        hero.Sets[data.Sets[i].SetId].Update(data.Sets[i]);
                        changedIds.Add(data.Sets[i].SetId);
                    }
                }
                break;

        }

        
        if (HeroSetChanged != null) HeroSetChanged(type, changedIds);

        if (data.ShowPopup)
        {
            var parameters = new PanelData();
            parameters.Set("isAnimation", true);

            // The panel opens whenever ShowPopup is set, whatever the update type.
            PanelManager.Instance.OpenPanel(typeof(HeroSetNewSlotsOpenedDialog), parameters,-1);
        }
    }

    private void HeroSetUpdatePointsChangedHandler(HeroSetEventData data)
    {
        var city = User.GetCity(data.CityId);
        // Unlike the Add branch, the value is assigned even when it is zero.
        city.Hero.SetsPoints = data.SetsPoints;

        if (HeroSetPointsChanged != null)
        {
            HeroSetPointsChanged();
        }
    }

    private void HeroSetUpdateSelectedSlotChangedHandler(HeroSetEventData data)
    {
        var city = User.GetCity(data.CityId);
        city.Hero.SelectedSetId = data.SelectedSetId;

        if (HeroSetSelectedSlotChanged != null)
        {
            HeroSetSelectedSlotChanged();
        }
    }

    /// <summary>
    /// Non-null only while a refill coroutine is running; it is used to stop that coroutine before
    /// another starts.
    /// </summary>
    private IEnumerator _heroSpellPowerUpdateCoroutine;
    /// <summary>
    /// Uses the current city's hero. With max 100, server power 40 and restore time 300, the speed
    /// is 60 / 300 = 0.2 per second. No coroutine starts when power is already full or the restore
    /// time is 0, which also avoids dividing by zero.
    /// </summary>
    private void UpdateSpellPower()
    {
        if (_heroSpellPowerUpdateCoroutine != null)
            Game.StopCoroutine(_heroSpellPowerUpdateCoroutine);
        _heroSpellPowerUpdateCoroutine = null;

        var hero = User.CurrentCity.Hero;
        hero.SpellPowerRestoreTime = hero.ServerSpellPowerTime;
        hero.SpellPowerFloat = hero.ServerSpellPower;
        FireHeroSpellPowerChanged();

        float diff = hero.SpellPowerMax - hero.ServerSpellPower;
        if (diff == 0 || hero.ServerSpellPowerTime == 0)
            return;
        float restoreSpeed = diff / hero.ServerSpellPowerTime;
        Game.StartCoroutine(_heroSpellPowerUpdateCoroutine = HeroSpellPowerUpdateCoroutine(restoreSpeed)); 
    }

    /// <summary>
    /// Works on local copies and writes them back every frame, so outside writes to SpellPowerFloat
    /// or SpellPowerRestoreTime during the run are overwritten. The first step waits two frames.
    /// </summary>
    private IEnumerator HeroSpellPowerUpdateCoroutine(float restoreSpeed)
    {
        var hero = User.CurrentCity.Hero;

        float spellPower = hero.SpellPowerFloat;
        float restoreTime = hero.SpellPowerRestoreTime; 

        yield return null;
        float updateTime = 1.0f;
        while (true)
        {
            yield return null;
            restoreTime -= Time.deltaTime;
            spellPower += restoreSpeed * Time.deltaTime;

            hero.SpellPowerFloat = spellPower;
            // The restore time is truncated to whole seconds for the hero.
            hero.SpellPowerRestoreTime = (int)restoreTime;

            updateTime -= Time.deltaTime;
            if (updateTime < 0)
            {
                FireHeroSpellPowerChanged();
                updateTime = 1.0f;
            }

            // Ends only when power has reached the maximum and the restore time has also run out.
            // Power is then set exactly to the maximum and a final event fires.
            if (hero.SpellPower >= hero.SpellPowerMax && hero.SpellPowerRestoreTime <= 0)
            {
                hero.SpellPowerFloat = hero.SpellPowerMax;
                hero.SpellPowerRestoreTime = 0;
                FireHeroSpellPowerChanged();
                break;
            }
        }
        _heroSpellPowerUpdateCoroutine = null;
    }

    private void GameStoppedHandler()
    {
        if (_heroSpellPowerUpdateCoroutine != null)
            Game.StopCoroutine(_heroSpellPowerUpdateCoroutine);
        _heroSpellPowerUpdateCoroutine = null;
    } 

    private void FireHeroSpellPowerChanged()
    {
        if (HeroSpellPowerChanged!= null)
            HeroSpellPowerChanged();
    }

    /// <summary>
    /// The first payload for a city becomes its hero object. Later payloads are merged through
    /// Update into the existing HeroData instance.
    /// </summary>
    private void SetOrUpdateHero(HeroEventData data)
    {
        var city = User.GetCity(data.CityId);
        if (city.Hero == null)
        {
            city.Hero = data.Hero;
        }
        else
            city.Hero.Update(data.Hero);
    }
}
