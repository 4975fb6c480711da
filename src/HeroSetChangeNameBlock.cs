/*
 * Shows the name of the hero set given by "setId". From CreateControls until Clean it listens to
 * HeroManager.HeroSetChanged, so the name stays current. The change button opens
 * CreateChangeHeroSetDialog in edit mode for the same set, unless "renameDisabled" is set.
 */
using System.Collections.Generic;
using Data;
using UnityEngine;

public class HeroSetChangeNameBlock : DynamicControl
{
  private readonly EZData.Property<string> _privateSetNameProperty = new EZData.Property<string>();

  public EZData.Property<string> SetNameProperty
  {
    get { return _privateSetNameProperty; }
  }

  public string SetName
  {
    get { return SetNameProperty.GetValue(); }
    set { SetNameProperty.SetValue(value); }
  }

  public HeroSetChangeNameBlock() : base("Hero/HeroSets/HeroSetChangeNameBlock") { }

  public void ChangeBtnClick()
  {
    // When renaming is disabled, the click does nothing at all, not even the click sound.
    if (Data.Get<bool>("renameDisabled")) { return; }

    SoundManager.Instance.PlaySoundByName("click_base");
    PanelData panelData = new PanelData();
    panelData.Set("setId", Data.Get<int>("setId"));
    panelData.Set("edit", true);
    PanelManager.Instance.OpenPanel(typeof(CreateChangeHeroSetDialog), panelData);
  }

  public override void Clean()
  {
    base.Clean();
    CoreBase.Game.HeroManager.HeroSetChanged -= HeroSetChangedHandler;
  }

  protected override void CreateControls()
  {
    base.CreateControls();

    int setId = Data.Get<int>("setId");
    // Reads the dictionary directly, so a setId that is missing from the current city's sets
    // throws KeyNotFoundException.
    HeroSetData set = CoreBase.Game.User.CurrentCity.Hero.Sets[setId];
    SetName = set.Name;
    CoreBase.Game.HeroManager.HeroSetChanged += HeroSetChangedHandler;
  }

  private void HeroSetChangedHandler(UpdateTypes type, List<int> keys)
  {
    int setId = Data.Get<int>("setId");
    switch (type)
    {
      case UpdateTypes.Update:
        // Only Update events whose keys include this set refresh the name; all other update types
        // are ignored.
        if (keys.Contains(setId))
        {
          HeroSetData set = CoreBase.Game.User.CurrentCity.Hero.Sets[setId];
          SetName = set.Name;
        }
        break;
    }
  }
}
