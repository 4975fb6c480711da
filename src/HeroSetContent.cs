/*
 * Lists the hero sets of the current city in a scroll, below a CurrentHeroInfoBlock. A named set
 * gets a HeroSetBlock; an unnamed set, and any dictionary set the user lacks, gets a
 * HeroCreateUnblockSetBlock. Any HeroSetChanged, HeroArmorChanged or craft ArmorChanged event
 * rebuilds the whole list through ResetData. Clean removes all three subscriptions.
 */
using System.Collections.Generic;
using DictionaryInfo;
using Braredex.Vikings.Server.API;
using UnityEngine;
using Data;
using JetBrains.Annotations;

[UsedImplicitly]
public class HeroSetContent : DynamicControl
{
  public HeroSetContent() : base("EmptyControlWithBackground") { }

  public override void Clean()
  {
    base.Clean();
    CoreBase.Game.HeroManager.HeroSetChanged -= HeroSetChangedHandler;
    CoreBase.Game.HeroManager.HeroArmorChanged -= HeroArmorChangedHandler;
    CoreBase.Game.CraftManager.ArmorChanged -= ArmorChangedHandler;
  }

  protected override void CreateControls()
  {
    base.CreateControls();
    IsFlexibleWidth = IsFlexibleHeight = true;
    AddBlocks();
    Update();

    CoreBase.Game.HeroManager.HeroSetChanged += HeroSetChangedHandler;
    CoreBase.Game.HeroManager.HeroArmorChanged += HeroArmorChangedHandler;
    CoreBase.Game.CraftManager.ArmorChanged += ArmorChangedHandler;
  }

  private void AddBlocks()
  {
    AddChild(new VBorderSpacingControl(16));
    AddChild<CurrentHeroInfoBlock>();
    AddChild(new VBorderSpacingControl(7));

    Scroll scroll = AddChild<Scroll>();
    Dictionary<int, HeroSetData> sets = CoreBase.Game.User.CurrentCity.Hero.Sets;
    Dictionary<int, HeroSet> heroSets = CoreBase.Game.Dictionary.HeroSets;
    foreach (KeyValuePair<int, HeroSetData> set in sets)
    {
      // An empty name means the set has no content yet, so it is shown from its dictionary entry.
      // That lookup by SetId throws if the entry is missing.
      if (!string.IsNullOrEmpty(set.Value.Name))
        scroll.AddChild(new HeroSetBlock(set.Value));
      else
        scroll.AddChild(new HeroCreateUnblockSetBlock(heroSets[set.Value.SetId]));
      scroll.AddChild(new VBorderSpacingControl(7));
    }

    // Dictionary sets whose SetId is not a key in the user's sets come after the owned ones.
    foreach (KeyValuePair<int, HeroSet> heroSet in heroSets)
    {
      if (!sets.ContainsKey(heroSet.Value.SetId))
      {
        scroll.AddChild(new HeroCreateUnblockSetBlock(heroSet.Value));
        scroll.AddChild(new VBorderSpacingControl(7));
      }
    }

    AddChild(new VBottomBorderSpacingControl(14));
  }

  private void ResetData()
  {
    // Rebuilds only the children; the event subscriptions made in CreateControls stay in place and
    // are not added again.
    CleanChilds();
    AddBlocks();
    Update();
  }

  private void HeroSetChangedHandler(UpdateTypes type, List<int> keys)
  {
    ResetData();
  }

  private void HeroArmorChangedHandler(int v1, List<ArmorData> v2)
  {
    ResetData();
  }

  private void ArmorChangedHandler(UpdateTypes v1, ArmorData v2)
  {
    ResetData();
  }
}
