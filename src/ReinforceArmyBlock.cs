/*
 * Adapts one ReinforceData record to the army block base class, answering its hero, units and
 * owner questions from that record. When IsReinforce is set the record is the player's own march
 * and its hero is the current city's hero. Otherwise it is a defending army that carries its own
 * hero. CreateControls subscribes to the matching march-manager event and Clean removes it.
 * FrameUpdate hides a defending hero once its fantom time has passed.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using static Language;
using Helper = Client.Utils.Helper;
using Utils = Client.Utils;

class ReinforceArmyBlock : ArmyBaseBlock
{
    private readonly ReinforceData _reinforce;

    private bool _heroVisible = true;
    /// <summary>
    /// Set once in FrameUpdate and never cleared; after that Hero returns null.
    /// </summary>
    private bool _heroFantomExpired;

    public ReinforceArmyBlock(ReinforceData reinforce, bool showHero = true, string prefab = "")
        : base(prefab)
    {
        this._reinforce = reinforce;
        this._heroVisible = showHero;
    }

    protected override bool CanShowHero
    {
        get
        {
            return this._heroVisible;
        }
    }

    protected override int FantomId
    {
        get
        {
            if (this._reinforce.IsReinforce)
            {
                // For own marches the fantom id counts only when the record says it has a hero; 0
                // means no fantom.
                return this._reinforce.HasHero ? this._reinforce.FantomId : 0;
            }
            return this._reinforce.Hero == null ? 0 : this._reinforce.Hero.FantomId;
        }
    }

    protected override HeroData Hero
    {
        get
        {
            if (this._heroFantomExpired)
            {
                return null;
            }
            if (this._reinforce.IsReinforce)
            {
                return this._reinforce.HasHero ? CoreBase.Game.User.CurrentCity.Hero : null;
            }
            return this._reinforce.Hero;
        }
    }

    protected override BaseData ArmyData
    {
        get
        {
            return this._reinforce;
        }
    }

    protected override int UnitsCount
    {
        get
        {
            return this._reinforce.SurvivedUnitCount;
        }
    }

    protected override List<UnitData> Units
    {
        get
        {
            // Builds a fresh list on each read, copying only the id and the survived count of each
            // unit.
            List<UnitData> units = new List<UnitData>();
            this._reinforce.Units.List.ForEach(delegate(Data.UnitData unit)
            {
                units.Add(new UnitData
                {
                    Id = unit.Id,
                    Count = unit.Survived
                });
                return;
            });
            return units;
        }
    }

    protected override bool IsMyMarch
    {
        get
        {
            return this._reinforce.IsReinforce;
        }
    }

    protected override int UserId
    {
        get
        {
            return this._reinforce.User.Id;
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        if (this._reinforce.IsReinforce)
        {
            // The event chosen depends on IsReinforce, so Clean must test the same flag to remove
            // the right subscription.
            CoreBase.Game.MarchManager.ReinforceChanged += new Parameter3Handler<UpdateTypes, int, List<string>>(this.ChangedHandler);
        }
        else
        {
            CoreBase.Game.MarchManager.DefenceChanged += new Parameter3Handler<UpdateTypes, int, List<string>>(this.ChangedHandler);
        }
    }

    protected override void FrameUpdate()
    {
        base.FrameUpdate();
        // Checked every frame for a defending army whose fantom hero has expired against server
        // time; it then sets the flag so Hero returns null, and refreshes the hero view.
        if (!this._reinforce.IsReinforce && this.FantomId > 0 && this._reinforce.Hero.FantomExpiredTime < CoreBase.Game.ServerTime && this.HeroVisible)
        {
            this._heroFantomExpired = true;
            this.UpdateHero();
        }
    }

    public override void Clean()
    {
        if (this._reinforce.IsReinforce)
        {
            CoreBase.Game.MarchManager.ReinforceChanged -= new Parameter3Handler<UpdateTypes, int, List<string>>(this.ChangedHandler);
        }
        else
        {
            CoreBase.Game.MarchManager.DefenceChanged -= new Parameter3Handler<UpdateTypes, int, List<string>>(this.ChangedHandler);
        }
        base.Clean();
    }

    private void ChangedHandler(UpdateTypes type, int cityId, List<string> list)
    {
        // Ignores changes for other cities and lists without this record's key; only the Update
        // type refreshes units and hero.
        if (this.Data.CityId != cityId)
        {
            return;
        }

        if (!list.Contains(this._reinforce.Key))
        {
            return;
        }

        if (type == UpdateTypes.Update)
        {
            this.UpdateUnits();
            this.UpdateHero();
        }
    }
}
