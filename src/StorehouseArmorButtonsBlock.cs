/*
 * Drives the equip/remove and dismantle buttons for one armor piece. CreateControls reads the
 * piece from the bound data, checks whether the current city's hero wears it and draws the
 * buttons. It then subscribes to hero, march and craft events that refresh that state, and Clean
 * removes those subscriptions. Clicks send add or remove requests to the server with a slot chosen
 * by GetSlotId. A waiting flag blocks new requests until the server plugin reports back.
 */
using System;
using EZData;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class StorehouseArmorButtonsBlock : DynamicControl
{
    private UIButton _destroyButton;
    private UIButton _equipButton;

    /// <summary>
    /// _isEquiped and _armorData are the state every handler keeps in sync, and the view is redrawn
    /// from them after each change.
    /// </summary>
    protected bool _isEquiped;
    protected Data.ArmorData _armorData;
    /// <summary>
    /// Set while an equip or remove request is in flight. It blocks further equip, remove and
    /// dismantle clicks until the server plugin raises Waiting.
    /// </summary>
    private bool _waiting;

    //----------------------------------------------------------------------------

    private readonly Property<string> _privateEquipTextProperty = new Property<string>();


    public StorehouseArmorButtonsBlock()
        :
            base("BuildingsPanel/Jewelry/Inlay/JewelButtons")
    {
    }

    //----------------------------------------------------------------------------

    public Property<string> EquipTextProperty
    {
        get { return _privateEquipTextProperty; }
    }

    public string EquipText
    {
        get { return EquipTextProperty.GetValue(); }
        set { EquipTextProperty.SetValue(value); }
    }

    //----------------------------------------------------------------------------

    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.MarchManager.ForeignMarchChanged -= MarchManagerOnForeignMarchChanged;
        CoreBase.Game.HeroManager.HeroArmorChanged -= HeroManagerOnHeroArmorChanged;
        CoreBase.Game.HeroManager.HeroChanged -= HeroManagerOnHeroChanged;
        CoreBase.Game.CraftManager.ArmorChanged -= CraftManagerOnArmorChanged;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // The armor is taken from the bound data first, so IsEquiped and UpdateView have to run
        // after this line.
        _armorData = Data.ArmorData;
        _isEquiped = IsEquiped();
        UpdateView();

        CoreBase.Game.MarchManager.ForeignMarchChanged += MarchManagerOnForeignMarchChanged;
        CoreBase.Game.HeroManager.HeroArmorChanged += HeroManagerOnHeroArmorChanged;
        CoreBase.Game.HeroManager.HeroChanged += HeroManagerOnHeroChanged;
        CoreBase.Game.CraftManager.ArmorChanged += CraftManagerOnArmorChanged;
    }

    //----------------------------------------------------------------------------

    private void UpdateArmor()
    {
        // Looks for the tracked armor among the hero's worn pieces by UniqueId. If found, it swaps
        // in the hero's copy and marks the piece worn; if not found, the flag is left as it was.
        foreach (var armor in CoreBase.Game.User.CurrentCity.Hero.Armors.List)
        {
            if (armor.UniqueId == _armorData.UniqueId)
            {
                _armorData = armor;
                _isEquiped = true;
                UpdateView();
            }
        }
    }

    private void CraftManagerOnArmorChanged(UpdateTypes v1, Data.ArmorData data)
    {
        // A change reported by the craft manager for this armor marks it as not worn.
        if (data.UniqueId == _armorData.UniqueId)
        {
            _armorData = data;
            _isEquiped = false;
            UpdateView();
        }
    }

    private void HeroManagerOnHeroChanged(int v)
    {
        UpdateArmor();
    }

    private void HeroManagerOnHeroArmorChanged(Int32 i, System.Collections.Generic.List<Data.ArmorData> armors)
    {
        UpdateArmor();
    }

    private void MarchManagerOnForeignMarchChanged(UpdateTypes v1, System.Collections.Generic.List<string> v2)
    {
        UpdateView();
    }

    private void UpdateView()
    {
        // Without a prefab instance there are no buttons to look up, so nothing is changed.
        if (Instance == null)
            return;

        UpdateButtons();
        EquipText = (_isEquiped) ? Language.Common.TakeOffFromHero : Language.Common.EquipHero;
    }

    protected virtual void UpdateButtons()
    {
        var hero = CoreBase.Game.User.CurrentCity.Hero;

        _destroyButton = Instance.transform.Find("Destroy").GetComponent<UIButton>();
        _equipButton = Instance.transform.Find("Equip").GetComponent<UIButton>();
        // Worn armor can be removed or dismantled only while the hero is not busy. Unworn armor
        // can always be dismantled but equipped only from its minimum hero level; for example, a
        // minimum of 10 with a level 9 hero disables Equip.
        if (_isEquiped)
        {
            if (hero.HeroBusy())
            {
                _equipButton.isEnabled = false;
                _destroyButton.isEnabled = false;
            }
            else
            {
                _equipButton.isEnabled = true;
                _destroyButton.isEnabled = true;
            }
        }
        else
        {
            _destroyButton.isEnabled = true;
            if (hero.Level >= CoreBase.Game.Dictionary.Armors[_armorData.Id].MinHeroLevel)
            {
                _equipButton.isEnabled = true;
            }
            else
            {
                _equipButton.isEnabled = false;
            }
        }
    }

    public void EquipClick()
    {
        if (_isEquiped)
        {
            SoundManager.Instance.PlaySoundByName("remove_thing", false, String.Empty);
            TakeOff();
        }
        else
        {
            SoundManager.Instance.PlaySoundByName("dress_thing", false, String.Empty);
            Equip();
        }
    }

    private bool IsEquiped()
    {
        var armors = CoreBase.Game.User.CurrentCity.Hero.Armors.List;
        for (int i = armors.Count - 1; i >= 0; i--)
        {
            if (armors[i].UniqueId == _armorData.UniqueId)
            {
                return true;
            }
        }
        return false;
    }

    private void TakeOff()
    {
        if (_waiting)
        {
            return;
        }
        _waiting = true;
        // OnWaiting clears the flag on the first Waiting event of any kind and unsubscribes
        // itself.
        Server.BasePlugin.Waiting += OnWaiting;
        CoreBase.Server.Hero.RemoveArmor(CoreBase.Game.User.CurrentCityId, GetSlotId());
    }

    private void Equip()
    {
        if (_waiting)
        {
            return;
        }
        var hero = CoreBase.Game.User.CurrentCity.Hero;
        var armor = CoreBase.Game.Dictionary.Armors[_armorData.Id];
        if (armor.MinHeroLevel > hero.Level)
        {
            return;
        }
        // A hero on a march cannot be equipped, so an alert is shown and no request is sent.
        if (hero.State == HeroStateType.OnMarch)
        {
            PanelManager.OpenAlertDialog(string.Empty, Language.Message.ImpossiblePutThingOnWhileHeroOnMarch,
                                         PanelManager.Back, Language.Common.Close, null, null);
            return;
        }
        int slotId = GetSlotId();
        _waiting = true;
        Server.BasePlugin.Waiting += OnWaiting;
        CoreBase.Server.Hero.AddArmor(CoreBase.Game.User.CurrentCityId, _armorData.Key, slotId);
        // With this flag set, the block steps back two panels right after sending the request,
        // without waiting for the reply.
        if (Data.Get<bool>("retunToHeroScreen"))
        {
            PanelManager.Back();
            PanelManager.Back();
        }
    }

    private void OnWaiting(string v1, CommandWaitingType v2, int v3)
    {
        _waiting = false;
        Server.BasePlugin.Waiting -= OnWaiting;
    }

   

    /// <summary>
    /// Slot priority is the armor's own slot, then a slotId from the bound data, then a slot
    /// derived from the protection type. Zero counts as unset at both of the first two steps.
    /// </summary>
    private int GetSlotId()
    {
        if(_armorData.SlotId!=0)
            return _armorData.SlotId;

        int slot = Data.Get<int>("slotId");
        if (slot != 0)
            return slot;
        var armor = CoreBase.Game.Dictionary.Armors[_armorData.Id];

        slot = 1;
        switch ( armor.ProtectionType) 
        {
            case ProtectionType.Head: slot = 1; break;
            case ProtectionType.Breastplate: slot = 2; break;
            case ProtectionType.Arm: slot = 3; break;
            case ProtectionType.Leg: slot = 4; break;
            case ProtectionType.Ornament: 
                var hero = CoreBase.Game.User.CurrentCity.Hero;
                Data.ArrayData<Data.ArmorData> heroArmors = hero.Armors;
                bool slot5Free = true,  slot6Free = true;
                for (int i = 0; i < heroArmors.Count; i++)
                {
                    Data.ArmorData heroArmor = heroArmors[i];
                    if (heroArmor.SlotId == 5)
                        slot5Free = false;
                    if(heroArmor.SlotId == 6)
                        slot6Free = false;
                }
                // Ornaments take slot 5 when it is free or when both slots are taken. They take
                // slot 6 only when slot 5 is taken and slot 6 is free.
                if(!slot5Free && !slot6Free)
                    slot = 5;
                else if(slot5Free) 
                    slot = 5;
                else if(slot6Free)
                    slot = 6;
            break;
            default: slot = 1; break;
        }
        return slot;
    }

    public void JewelShopClick()
    {
        SoundManager.Instance.PlaySoundByName("click_base", false, String.Empty);
        PanelManager.Instance.OpenPanel(typeof (JewelryGetStonesInfoDialog), null);
    }

    public void DestroyClick()
    {
        if (_waiting)
        {
            return;
        }
        SoundManager.Instance.PlaySoundByName("click_base", false, String.Empty);
        // The warning depends on whether gems are inlaid in the piece, and the dialog also
        // receives whether the piece is currently worn.
        string message = (_armorData.Jewels.Count == 0)
            ? Language.ArmorsMoreDetailed_Dialog.AfterDestructionItemYouWillBeRefundedPartiallyOfMaterials
            : Language.Message.DismantleEquipmentInlaidGems;

        PanelManager.ShowDisassembleDialog(_armorData, message, _isEquiped);
    }
}
