/*
 * Shows one world map location in a dialog and builds its content from the kind of location:
 * empty, the player's own city, another city, a phantom city, a resource or monster den, a
 * monster, or anything else. Initialize picks exactly one Init*Block branch, and each branch
 * appends controls to the background control _bg in a fixed top-to-bottom order, calling protected
 * virtual hooks for spacing and inner backgrounds that subclasses can override. After building,
 * the dialog subscribes to march queue and location changes, and for monsters also to hero,
 * fantom, research and alliance changes. Every rebuild path removes those subscriptions, clears
 * the children and calls CreateControls again. Most branches compare the location's kingdom
 * (Point.Z) with the city's kingdom, its phantom city and the competition's enemy kingdom, and use
 * castle level 6 as the threshold between the newbie and full rules.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

/// <summary>
/// Uses the "EmptyDialogWithShading" layout. Visible content is added through AddCompactControl,
/// almost all of it as children of _bg.
/// </summary>
public class WorldLocationDialog : CompactDialog {
    protected WorldEnemyUserButtonBlock _worldUserButtonBlock;
    protected WorldUserInfoBlock _worldUserInfoBlock;
    /// <summary>
    /// Spacer placed after the user info block. UpdateControls keeps its visibility equal to that
    /// block's visibility.
    /// </summary>
    protected VBorderSpacingControl _worldUserInfoBlockSpacing;
    protected WorldLocationMarchBlock _worldLocationMarchBlock;
    protected VBorderSpacingControl _worldLocationMarchBlockSpacing;
    /// <summary>
    /// Block refreshed by UpdateControls and DignityAddHandler. It is assigned only by the city
    /// branch (when attacking is allowed) and the own-location branch.
    /// </summary>
    DynamicControl _buttons;
    /// <summary>
    /// Background control that holds the body of the dialog. It is created in Initialize before any
    /// spacing or Init*Block call adds children to it.
    /// </summary>
    protected DynamicControl _bg;
    bool _isEmptyLocation;
    /// <summary>
    /// Hint created only for monster-den resource locations. It is cleaned and set to null in Clean
    /// and before every rebuild, so a stale hint never outlives its controls.
    /// </summary>
    protected HintControl _hint;
    
    public WorldLocationDialog() : base("EmptyDialogWithShading") {
        _useFullRect = true;
    }
    
    #region Parameters
    
    /// <summary>
    /// Height passed to the SpacingControl that holds the caption and the background. Subclasses
    /// override it to resize the dialog.
    /// </summary>
    protected virtual int ContainerHeight {
        get { return 570; }
    }
    
    /// <summary>
    /// True means the empty cell is a place the city cannot simply move to, so
    /// InitEmptyLocationBlock shows kingdom-move offers instead. With a phantom city, the result is
    /// false for the phantom's kingdom and for the home kingdom. Without a phantom, it is false for
    /// the active-competition enemy kingdom, for any foreign kingdom while the castle is below 6,
    /// and for the home kingdom. Example: no phantom, home kingdom 1, enemy 2, castle 7, location
    /// kingdom 3 gives true; the same case with castle 4 gives false.
    /// </summary>
    bool CantMove 
    {
        get
        {
            var location = Data.WorldLocation;
            bool cantMove = true;
            if(CoreBase.Game.User.CurrentCity.CityPhantom != null){
                if(location.Point.Z == CoreBase.Game.User.CurrentCity.CityPhantom.Point.Z || location.Point.Z == CoreBase.Game.User.CurrentCity.KingdomId){
                    cantMove = false;
                }
            }else{
		        if(location.Point.Z != CoreBase.Game.User.CurrentCity.KingdomId && location.Point.Z == CoreBase.Game.CompetitionsManager.EnemyKingdomId && CoreBase.Game.CompetitionsManager.KingdomCompetitionIsActive){
		            cantMove = false;
		        }else if(location.Point.Z != CoreBase.Game.User.CurrentCity.KingdomId && CoreBase.Game.User.CurrentCity.Castle.Level < 6){
                    cantMove = false;
                }else if(location.Point.Z == CoreBase.Game.User.CurrentCity.KingdomId){
		            cantMove = false;
		        }
            }
            
            return cantMove;
        }
    }
    
    /// <summary>
    /// Decides whether an empty cell gets the plain location text. It is false for a cell in the
    /// phantom's kingdom other than the phantom's own cell. Without a phantom, it is also false for
    /// a cell in the enemy kingdom (not the home kingdom) when the user has no alliance and either
    /// the castle is 6 or higher or no NoobKingdomMovement item is held. Note that this property
    /// does not check whether the competition is active.
    /// </summary>
    bool ShowTextBlock {
        get {
            CityData city = CoreBase.Game.User.CurrentCity;
            var location = Data.WorldLocation;
            if(city.CityPhantom != null && location.Point.Z == city.CityPhantom.Point.Z){
                if(location.Point.X != city.CityPhantom.Point.X || location.Point.Y != city.CityPhantom.Point.Y){
                    return false;
                }
            }
            
            if(city.CityPhantom == null && city.KingdomId != location.Point.Z && location.Point.Z == CoreBase.Game.CompetitionsManager.EnemyKingdomId){
                if(CoreBase.Game.User.CurrentCity.Castle.Level < 6){
                    var item = DataHelper.GetUserItem(ItemType.NoobKingdomMovement);
                    if(CoreBase.Game.User.Alliance == null){
                        if(item == null || item.Count == 0){
                            return false;
                        }
                    }
                }else{
                    if(CoreBase.Game.User.Alliance == null){
                        return false;
                    }
                }
            }
            
            return true;
        }
    }
    
    /// <summary>
    /// Maps monster levels 1 to 6 onto research MonsterAttackLev1 to Lev6. It returns true only if
    /// that research is present with a value above zero. Any other level returns false. Example: a
    /// level 3 monster with Research[MonsterAttackLev3] = 1 gives true.
    /// </summary>
    bool IsHasMonsterResearch()
    {
        var location = Data.WorldLocation;
        switch(location.Data.Level)
        {
            case 1:
                if(CoreBase.Game.User.Research.ContainsKey(ResearchType.MonsterAttackLev1) && CoreBase.Game.User.Research[ResearchType.MonsterAttackLev1] > 0){
                    return true;
                }
                break;
            case 2:
                if(CoreBase.Game.User.Research.ContainsKey(ResearchType.MonsterAttackLev2) && CoreBase.Game.User.Research[ResearchType.MonsterAttackLev2] > 0){
                    return true;
                }
                break;
            case 3:
                if(CoreBase.Game.User.Research.ContainsKey(ResearchType.MonsterAttackLev3) && CoreBase.Game.User.Research[ResearchType.MonsterAttackLev3] > 0){
                    return true;
                }
                break;
            case 4:
                if(CoreBase.Game.User.Research.ContainsKey(ResearchType.MonsterAttackLev4) && CoreBase.Game.User.Research[ResearchType.MonsterAttackLev4] > 0){
                    return true;
                }
                break;
            case 5:
                if(CoreBase.Game.User.Research.ContainsKey(ResearchType.MonsterAttackLev5) && CoreBase.Game.User.Research[ResearchType.MonsterAttackLev5] > 0){
                    return true;
                }
                break;
            case 6:
                if(CoreBase.Game.User.Research.ContainsKey(ResearchType.MonsterAttackLev6) && CoreBase.Game.User.Research[ResearchType.MonsterAttackLev6] > 0){
                    return true;
                }
                break;
        }
        return false;
    }
    
    #endregion
    
    /// <summary>
    /// True when the location or its data is missing, otherwise true only for locations that are
    /// not the player's own. Initialize combines it with IsMyKingdom to decide whether the caption
    /// shows bookmarks.
    /// </summary>
    bool BookmarksIsEnable {
        get {
            var location = Data.WorldLocation;
            if(location == null || location.Data == null){
                return true;
            }
            return !location.IsMyLocation;
        }
    }

    /// <summary>
    /// Removes every subscription Initialize can make, before the base class cleans up. Removing a
    /// handler that was never added is a no-op in C#, so this holds for any location type. The
    /// dignity handler is removed only when the current location is a city.
    /// </summary>
    public override void Clean() {
        if(Data != null && Data.WorldLocation != null && Data.WorldLocation.Data != null && Data.WorldLocation.Data.Type == LocationType.City){
            CoreBase.Server.Alliance.AddAllDignities -= DignityAddHandler;
        }
        
        CoreBase.Game.MarchManager.QueueChanged -= MarchChangedHandler;
        
        if(Data != null){
            Data.WorldLocationChanged -= WorldLocationChangedHandler;
        }
        RemoveMonsterListeners();
        base.Clean();
        
        // The hint is cleaned after base.Clean and set to null, so a later Clean does not clean it
        // twice.
        if(_hint != null){
            _hint.Clean();
            _hint = null;
        }
    }

    /// <summary>
    /// Also reached from the rebuild handlers after CleanChilds, so Initialize must not assume a
    /// first run.
    /// </summary>
    protected override void CreateControls() {
        base.CreateControls();
        Initialize();
    }

    /// <summary>
    /// Each spacer follows its block's visibility, so spacing is shown only together with the block
    /// it separates. After that, the info block and the buttons refresh their content.
    /// </summary>
    protected override void UpdateControls() {
        base.UpdateControls();
        
        if(_worldUserInfoBlock != null && _worldUserInfoBlockSpacing != null){
            _worldUserInfoBlockSpacing.Visible = _worldUserInfoBlock.Visible;
        }
        
        if(_worldLocationMarchBlock != null && _worldLocationMarchBlockSpacing != null){
            _worldLocationMarchBlockSpacing.Visible = _worldLocationMarchBlock.Visible;
        }
        
        if(_worldUserInfoBlock != null){
            _worldUserInfoBlock.Update();
        }
        
        if(_buttons != null){
            _buttons.Update();
        }
    }
    
    void Initialize() 
    {
		var location = Data.WorldLocation;
		// With no location the dialog goes back before subscribing to anything, so the later
		// removals in Clean have nothing to undo.
		if(location == null){
            PanelManager.Back();
            return;
		}
		
        var caption = new LocationCaptionControl(null, location.IsMyKingdom && BookmarksIsEnable);
        var container = new SpacingControl(ContainerHeight, 0);
        AddChild(container);
        AddCompactControl(container.AddChild(caption));
        _bg = container.AddChild(new WorldBackgroundControl());
		
        AddUpSpacing();
        
        // Competition data is looked up only for non-empty monster locations. A monster without
        // this data is then treated as an empty cell.
        CompetitionMonsterData monsterData = null;
        if(!DataHelper.IsEmptyLocation(location) && location.Data.Type == LocationType.Monster)
        {
            monsterData = CoreBase.Game.CompetitionsManager.GetMonsterInformation(location.Data.MonsterId, location.Data.MonsterTimeId);
        }
        
        _isEmptyLocation = false;
        // The order of the branches matters. Emptiness and own location are checked before the
        // location type, so the LocationType.Empty branch below is reached only when DataHelper
        // does not already count the cell as empty.
        if(DataHelper.IsEmptyLocation(location) || (location.Data.Type == LocationType.Monster && monsterData == null)) {
            _isEmptyLocation = true;
            InitEmptyLocationBlock();
        }else if(location.IsMyLocation)
        {
            InitMyLocationBlock();
        }else if(location.Data.Type == LocationType.City)
        {
            InitCityLocationBlock();
        }else if(location.Data.Type == LocationType.PhantomCity)
        {
            InitCityPhantomLocationBlock();
        }else if(DataHelper.IsResourceLocation(location) || DataHelper.IsMonsterResourceLocation(location))
        {
            InitResourceLocationBlock(container);
        }else if(location.Data.Type == LocationType.Empty)
        {
            InitEmptyLocationBlock();
        }else if(location.Data.Type == LocationType.Monster) 
        {
            InitMonsterLocationBlock();
        }else{
            InitDefaultLocationBlock();
        }
        
        AddBottomSpacing();
        
		// Subscriptions are added only after all controls exist. Every rebuild removes them first,
		// so repeated rebuilds do not stack handlers.
		CoreBase.Game.MarchManager.QueueChanged += MarchChangedHandler;
		
		Data.WorldLocationChanged += WorldLocationChangedHandler;
        
		if(!DataHelper.IsEmptyLocation(location) && location.Data.Type == LocationType.Monster)
		{
		    AddMonsterListeners();
		}
        
        // The hint exists only if the resource branch created it. Its events are updated after all
        // controls are in place.
        if(_hint != null){
            _hint.UpdateEvents();
        }
    }
    
    /// <summary>
    /// Overridable top spacing of the body, added right after _bg is created.
    /// </summary>
    protected virtual void AddUpSpacing(){
        AddCompactControl(_bg.AddChild(new VBorderSpacingControl(11)));
    }
    
    protected virtual void AddBottomSpacing(){
        AddCompactControl(_bg.AddChild(new VBottomBorderSpacingControl(12)));
    }
    
    /// <summary>
    /// Fills a resource or monster-den location in this order: optional gold-mine timer,
    /// description, status, user info, den materials, info, march block, grab buttons, optional
    /// clan note, and enemy buttons. Both fields are created first because the overridable Add*
    /// hooks attach the stored instances.
    /// </summary>
    void InitResourceLocationBlock(SpacingControl container) {
		var location = Data.WorldLocation;
        // The resource variant is stored in _worldUserInfoBlock, so UpdateControls refreshes it
        // and toggles its spacer.
        _worldUserInfoBlock = IoCSetup.Resolve<WorldUserInfoResourceBlock>();
        _worldLocationMarchBlock = new WorldLocationMarchBlock();
        
		if(location.Data.Type == LocationType.GoldMine){
            AddCompactControl(_bg.AddChild(new WorldGoldMineTimeEllapsedControl(location.Data)));
		    AddCompactControl(_bg.AddChild(new VBorderSpacingControl(6)));
		}
		
		AddCompactControl(_bg.AddChild(new WorldResourceLocationDescriptionBlock()));
        
		AddSpacingAfterDescription();
        InitLocationInnerBackground();
        AddWorldLocationStatusBlock();
        
		AddWorldUserInfoBlock();
		
        AddMonsterMaterialBlock(container, location);
        AddWorldLocationInfoBlock();
		
	    AddMarchBlock();
		AddLocationInnerBackground();
		
		AddCompactControl(_bg.AddChild(new WorldGrabButtonBlock()));
        // The clan-member note appears only when no outgoing march from this city targets the
        // point and the location belongs to an alliance member.
        var marchData = DataHelper.GetMarchByPoint(location.Data.Point, Data.CityId, MarchDirection.Outgoing);
        if(marchData == null && DataHelper.IsAllianceMember(Data.WorldLocation)){
			AddCompactControl(_bg.AddChild(new ClanMemberText()));
        }
        
		// The enemy button block is left out when the resource location is the player's own.
		if(!DataHelper.IsMyResourceLocation(location)) {
		    _worldUserButtonBlock = new WorldEnemyUserButtonBlock();
			AddCompactControl(_bg.AddChild(_worldUserButtonBlock));
		}
  
		AddResourceLocationBottomSpacing();
    }

    protected virtual void AddSpacingAfterDescription(){
        AddCompactControl(_bg.AddChild(new VBorderSpacingControl(6)));
    }
    
    /// <summary>
    /// Empty hooks called before and after the inner blocks of several layouts, so a subclass can
    /// wrap those blocks in its own background.
    /// </summary>
    protected virtual void InitLocationInnerBackground(){
        
    }
    
    protected virtual void AddLocationInnerBackground(){
        
    }

    protected virtual void AddWorldLocationStatusBlock(){
        AddCompactControl(_bg.AddChild(new WorldLocationStatusBlock()));
        AddCompactControl(_bg.AddChild(new VBorderSpacingControl(6)));
    }
    
    protected virtual void AddMarchBlock(){
        AddCompactControl(_bg.AddChild(_worldLocationMarchBlock));
    }
    
    protected virtual void AddWorldUserInfoBlock(){
        AddCompactControl(_bg.AddChild(_worldUserInfoBlock));
    }
    
    /// <summary>
    /// The hint is built on the container's instance and handed to the materials block. Only
    /// monster-den locations create it.
    /// </summary>
    protected virtual void AddMonsterMaterialBlock(SpacingControl container, Data.WorldLocationData location){
        if(DataHelper.IsMonsterResourceLocation(location)) {
            _hint = new HintControl(container.Instance, HintPosition.ResourceBlock);
			AddCompactControl(_bg.AddChild(new WorldMonsterDenLocationMaterialsBlock(_hint)));
		    AddCompactControl(_bg.AddChild(new VBorderSpacingControl(6)));
		}
    }
    
    protected virtual void AddWorldLocationInfoBlock(){
        AddCompactControl(_bg.AddChild(IoCSetup.Resolve<WorldLocationInfoBlock>()));
        AddCompactControl(_bg.AddChild(new VBorderSpacingControl(6)));
    }
    
    protected virtual void AddResourceLocationBottomSpacing(){
        AddCompactControl(_bg.AddChild(new VBottomBorderSpacingControl(5)));
    }
    
    protected virtual void AddCommonSpacing(){
		AddCompactControl(_bg.AddChild(new VBorderSpacingControl(6)));
    }
    
    protected virtual void AddComboSpacing(){
		AddCompactControl(_bg.AddChild(new VBorderSpacingControl(6)));
    }

    /// <summary>
    /// For the player's own phantom, a text block is added when the location is exactly the
    /// phantom's cell, and then the kingdom battle offers follow. For someone else's phantom, the
    /// dialog shows a notice block and the competition timer instead.
    /// </summary>
    void InitCityPhantomLocationBlock() {
		var location = Data.WorldLocation;
        AddCompactControl(_bg.AddChild(new VBorderSpacingControl(10)));
        AddCompactControl(_bg.AddChild(IoCSetup.Resolve<WorldLocationCoordsBlock>()));
        AddCompactControl(_bg.AddChild(new VBorderSpacingControl(6)));
        var city = CoreBase.Game.User.CurrentCity;
		if(location.Data.User.Id == CoreBase.Game.User.Id){
            if(city.CityPhantom != null && location.Point.Z == city.CityPhantom.Point.Z
                  && location.Point.X == city.CityPhantom.Point.X && location.Point.Y == city.CityPhantom.Point.Y){
                AddCompactControl(_bg.AddChild(new WorldKingdomsBattleLocationTextBlock(Language.KingdomsWar.TheLocationYourTownBeforeItWasRelocatedAnotherKingdom)));
                AddCompactControl(_bg.AddChild(new VBorderSpacingControl(6)));
            }
		    InitializeKingdomsBattleBlocks();
		}else{
            AddCompactControl(_bg.AddChild(new WorldKingdomsNotMyPhantomBlock()));
		    AddCompactControl(_bg.AddChild<WorldKingdomsBattleCompetitionTimeEllapsedControl>());
		}
        AddCompactControl(_bg.AddChild(new VBorderSpacingControl(6)));       
    }

    void InitCityLocationBlock() {
		var location = Data.WorldLocation;
        Data.BoostData shadow;
    	// TryGetValue leaves shadow null when the city has no Shadow boost. The defence info block
    	// is added only when that boost exists.
    	location.Data.Boosts.TryGetValue(BoostType.Shadow, out shadow);

        AddCityBeforeDescriptionSpacing();
        AddCompactControl(_bg.AddChild(IoCSetup.Resolve<WorldCityLocationDescriptionBlock>()));
        AddCityAfterDescriptionSpacing();
        
        InitLocationInnerBackground();
        
        // If the target city's owner has a phantom city, a block about it is shown between two
        // 8-unit spacers.
        if(location.Data.User.CityPhantom != null){
		    AddCompactControl(_bg.AddChild(new VBorderSpacingControl(8)));
		    AddCompactControl(_bg.AddChild(new WorldKingdomsUserKingdomBlock(location.Data.User.CityPhantom)));
		    AddCompactControl(_bg.AddChild(new VBorderSpacingControl(8)));
        }
        
        AddCityUserInfoBlock();
        
        if(shadow != null){
            AddCityDefenceInfoBlock();
        }
        
        AddLocationInnerBackground();
        
        // During an active competition, attack buttons are replaced by a can't-attack notice and a
        // close button in one case. This happens when the target owner's city level is below the
        // CastleLevelForTransitionToEmptyCellByAlly constant, the owner has no alliance (null or
        // id 0), the player has a phantom, and the target lies in the kingdom of the player's city
        // point. Example: with a constant of 6, a level 4 owner without a clan is blocked.
        var dialogEnable = true;
        if(CoreBase.Game.CompetitionsManager.KingdomCompetitionIsActive){
            var cost = CoreBase.Game.Dictionary.Commons[CommonConstants.CastleLevelForTransitionToEmptyCellByAlly].Value;
            if(location.Data.User.CityLevel < cost){
                if(location.Data.User.Alliance == null || location.Data.User.Alliance.Id == 0){
                    if(CoreBase.Game.User.CurrentCity.CityPhantom != null && location.Data.Point.Z == CoreBase.Game.User.CurrentCity.Point.Z){
                        AddCompactControl(_bg.AddChild(new VBorderSpacingControl(8)));
                        AddCompactControl(_bg.AddChild(new WorldKingdomsBattleCantUserAttackBlock()));
                        AddCompactControl(_bg.AddChild(new VBorderSpacingControl(8)));
                        AddCompactControl(_bg.AddChild(new WorldCloseButtonBlock()));
                        AddCompactControl(_bg.AddChild(new VBorderSpacingControl(14)));
                        dialogEnable = false;
                    }
                }
            }
        }
        
        if(dialogEnable){
            // The resolved button block is kept in _buttons so UpdateControls and
            // DignityAddHandler can refresh it.
            AddCompactControl(_bg.AddChild(_buttons = IoCSetup.Resolve<WorldEnemyUserButtonBlock>()));
        }
        
        AddCityBottomSpacing();
    }
    
    protected virtual void AddCityInnerBackground(){
        
    }
    
    protected virtual void AddCityBeforeDescriptionSpacing(){
        AddCompactControl(_bg.AddChild(new VBorderSpacingControl(10)));
    }
    
    protected virtual void AddCityAfterDescriptionSpacing(){
        AddCompactControl(_bg.AddChild(new VBorderSpacingControl(7)));
    }
    
    protected virtual void AddCityUserInfoBlock(){
        AddCompactControl(_bg.AddChild(_worldUserInfoBlock = IoCSetup.Resolve<WorldUserInfoBlock>()));
    }
    
    protected virtual void AddCityDefenceInfoBlock(){
        AddCompactControl(_bg.AddChild(new VBorderSpacingControl(7)));
        AddCompactControl(_bg.AddChild(new WorldDefenceInfoBlock()));
    }
    
    protected virtual void AddCityBottomSpacing(){
        
    }

    /// <summary>
    /// Builds the player's own city view: description, status, user info, and an enter-city button
    /// block kept in _buttons.
    /// </summary>
    void InitMyLocationBlock() {
        AddCompactControl(_bg.AddChild(IoCSetup.Resolve<WorldCityLocationDescriptionBlock>()));
        AddSpacingAfterDescription();
        InitLocationInnerBackground();
        
        AddWorldLocationStatusBlock();
        AddMyLocationWorldUserInfoBlock();
        AddLocationInnerBackground();
        
        AddCompactControl(_bg.AddChild(_buttons = new EnterCityButtonBlock()));
        AddMyLocationBottomSpacing();
    }
    
    protected virtual void AddMyLocationWorldUserInfoBlock(){
        AddCompactControl(_bg.AddChild(_worldUserInfoBlock = IoCSetup.Resolve<WorldUserInfoBlock>()));
    }
    
    protected virtual void AddMyLocationBottomSpacing(){
        AddCompactControl(_bg.AddChild(new VBottomBorderSpacingControl(5)));
    }

    /// <summary>
    /// Builds an empty cell. Coordinates come first; then either kingdom-move offers (when
    /// CantMove) or the location text plus description or competition blocks, followed by bottom
    /// spacing.
    /// </summary>
    void InitEmptyLocationBlock() {
        AddBeforeCoordsSpacing();
        AddCompactControl(_bg.AddChild(IoCSetup.Resolve<WorldLocationCoordsBlock>()));
        AddCompactControl(_bg.AddChild(new VBorderSpacingControl(6)));
        
        if(CantMove) {
            // Castles above level 5 get the regular kingdom-move control. Lower castles get it
            // only with a NoobKingdomMovement item, otherwise they get the location text and
            // description.
            if(CoreBase.Game.User.CurrentCity.Castle.Level > 5) {
                AddCompactControl(_bg.AddChild(IoCSetup.Resolve<EmptyLocationMoveKingdom>()));
                if(CoreBase.Game.CompetitionsManager.KingdomCompetitionIsActive) {
                    AddCompactControl(_bg.AddChild(new VBorderSpacingControl(7)));
		            AddCompactControl(_bg.AddChild<WorldKingdomsBattleCompetitionTimeEllapsedControl>());
                }
            } else {
                var item = DataHelper.GetUserItem(ItemType.NoobKingdomMovement);
                if(item == null || item.Count == 0) {
                    // CreateLocationTextBlock can add its own spacer to _bg before the returned
                    // block is added here.
                    AddCompactControl(_bg.AddChild(CreateLocationTextBlock()));
                    AddCompactControl(_bg.AddChild(IoCSetup.Resolve<WorldCityEmptyDescriptionBlock>()));
                } else {
                    AddCompactControl(_bg.AddChild(IoCSetup.Resolve<EmptyLocationMoveKingdom>(ItemType.NoobKingdomMovement)));
                    if(CoreBase.Game.CompetitionsManager.KingdomCompetitionIsActive) {
                        AddCompactControl(_bg.AddChild(new VBorderSpacingControl(7)));
		                AddCompactControl(_bg.AddChild<WorldKingdomsBattleCompetitionTimeEllapsedControl>());
                    }
                }
            }
        } else {
            if(ShowTextBlock) {
                AddCompactControl(_bg.AddChild(CreateLocationTextBlock()));
                AddCompactControl(_bg.AddChild(new VBorderSpacingControl(7)));
            }

            // Without an active competition the plain description is shown. During one,
            // InitializeKingdomsBattleBlocks chooses the movement offers.
            if(!CoreBase.Game.CompetitionsManager.KingdomCompetitionIsActive) {
                AddCompactControl(_bg.AddChild(IoCSetup.Resolve<WorldCityEmptyDescriptionBlock>()));
            } else {
                InitializeKingdomsBattleBlocks();
            }
        }
        
        AddEmptyLocationBottomSpacing();
    }
    
    protected virtual void AddBeforeCoordsSpacing(){
        AddCompactControl(_bg.AddChild(new VBorderSpacingControl(10)));
    }
    
    protected virtual void AddEmptyLocationBottomSpacing(){
        AddCompactControl(_bg.AddChild(new VBorderSpacingControl(7)));
    }

    /// <summary>
    /// Four flags select the layout, and the first matching branch wins. Example: the user is in a
    /// clan, the hero is busy, the fantom is not activated, the research is present and the
    /// location is in the home kingdom, which gives the hero-busy block with a close button. The
    /// same case outside the home kingdom falls through to the final branch and shows attack
    /// buttons.
    /// </summary>
    void InitMonsterLocationBlock() {
        var location = Data.WorldLocation;
        AddCompactControl(_bg.AddChild(new WorldMonsterLocationDescriptionBlock()));
        
        AddCommonSpacing();
        
        AddCompactControl(_bg.AddChild(new WorldMonsterLocationHeroBlock()));
        
        AddCommonSpacing();
        
        AddCompactControl(_bg.AddChild(new WorldMonsterLocationComboBlock()));
        
        AddComboSpacing();
        
        bool hasClan = CoreBase.Game.User.Alliance != null;
        bool heroFree = !CoreBase.Game.User.CurrentCity.Hero.HeroBusy();
        // A fantom counts as free only if it is activated and not busy, so an inactive fantom
        // never stands in for a busy hero.
        bool fantomFree = CoreBase.Game.User.CurrentCity.Hero.FantomActivated() && !CoreBase.Game.User.CurrentCity.Hero.FantomBusy();
        bool hasMonsterResearch = IsHasMonsterResearch();

        bool addCloseButton = false;
        if(!hasClan && (heroFree || fantomFree) && hasMonsterResearch) {
            AddCompactControl(_bg.AddChild(IoCSetup.Resolve<WorldMonsterLocationNotHasResearchOrClanBlock>(WorldMonsterLocationNotHasResearchOrClanBlock.BlockType.Clan)));
            AddCommonSpacing();
            addCloseButton = true;
        } else if(hasClan && (heroFree || fantomFree) && !hasMonsterResearch) {
            AddCompactControl(_bg.AddChild(IoCSetup.Resolve<WorldMonsterLocationNotHasResearchOrClanBlock>(WorldMonsterLocationNotHasResearchOrClanBlock.BlockType.Research)));
            AddCommonSpacing();
            addCloseButton = true;
        } else if(hasClan && !heroFree && !fantomFree && hasMonsterResearch && location.IsMyKingdom) {
            AddCompactControl(_bg.AddChild(new WorldMonsterLocationHeroIsBusyBlock()));
            AddCommonSpacing();
            addCloseButton = true;
        } else if(hasClan && (heroFree || fantomFree) && hasMonsterResearch) {
            AddCompactControl(_bg.AddChild(new WorldMonsterLocationAttackButtonsBlock()));
            AddCommonSpacing();
        } else if(location.IsMyKingdom){
            AddCompactControl(_bg.AddChild(new WorldMonsterLocationConditionsNotExecuteBlock(hasClan, heroFree || fantomFree, hasMonsterResearch)));
            AddCommonSpacing();
            addCloseButton = true;
        }else{
            AddCompactControl(_bg.AddChild(new WorldMonsterLocationAttackButtonsBlock()));
            AddCommonSpacing();
        }
        
        if(addCloseButton){
            AddCompactControl(_bg.AddChild(new WorldMonsterLocationCloseButtonBlock()));
            AddCommonSpacing();
        }
    }

    /// <summary>
    /// Fallback for location types with no dedicated layout: description, status and a move button.
    /// </summary>
    void InitDefaultLocationBlock() {
        AddCompactControl(_bg.AddChild(new WorldResourceLocationDescriptionBlock()));
        AddCommonSpacing();
        AddCompactControl(_bg.AddChild(new WorldLocationStatusBlock()));
        AddCommonSpacing();
        AddCompactControl(_bg.AddChild(new WorldMoveButtonBlock()));
    }
    
    /// <summary>
    /// Picks the kingdom-movement offer. With a phantom city, a cell in the phantom kingdom off the
    /// phantom's cell offers a return home, the phantom's own cell offers CrownofPower, and the
    /// home kingdom offers the newbie item (castle below 6 with the item) or KingdomMovement.
    /// Without a phantom, the enemy kingdom offers alliance movement or alliance notices depending
    /// on castle level and clan. Another foreign kingdom offers the newbie item only up to castle
    /// 5. The home kingdom gets the plain description.
    /// </summary>
    void InitializeKingdomsBattleBlocks() {
		var location = Data.WorldLocation;
        var city = CoreBase.Game.User.CurrentCity;
        if(city.CityPhantom != null){
            if(location.Point.Z == city.CityPhantom.Point.Z){
                if(location.Point.X != city.CityPhantom.Point.X || location.Point.Y != city.CityPhantom.Point.Y){
                    AddCompactControl(_bg.AddChild(new WorldKingdomsBattleLocationTextBlock(Language.KingdomsWar.ConditionsOfReturnFromAnotherKingdom)));
                    AddCompactControl(_bg.AddChild(new VBorderSpacingControl(6)));
                    AddCompactControl(_bg.AddChild(new WorldKingdomsGoHomeBlock()));
                }else{
                    AddCompactControl(_bg.AddChild(new WorldKingdomsBattleBlock(ItemType.CrownofPower)));
                }
            }else if(location.Point.Z == city.KingdomId){
                var item = DataHelper.GetUserItem(ItemType.NoobKingdomMovement);
                if(city.Castle.Level < 6 && item != null && item.Count > 0){
                    AddCompactControl(_bg.AddChild(new WorldKingdomsBattleBlock(ItemType.NoobKingdomMovement)));
                }else{
                    AddCompactControl(_bg.AddChild(new WorldKingdomsBattleBlock(ItemType.KingdomMovement)));
                }
            }
        }else if(city.KingdomId != location.Point.Z){
            if(location.Point.Z == CoreBase.Game.CompetitionsManager.EnemyKingdomId) {
                if(city.Castle.Level > 5) {
                    if(CoreBase.Game.User.Alliance != null) {
                        AddCompactControl(_bg.AddChild(new WorldKingdomsBattleBlock(ItemType.AllianceKingdomMovement)));
                    } else {
                        AddCompactControl(_bg.AddChild(new WorldKingdomsBattleAllianceBlock(Language.KingdomsWar.RelocateCannotWithHelpOfItemAvailableForClanMembers)));
                    }
                } else {
                    if(CoreBase.Game.User.Alliance != null) {
                        AddCompactControl(_bg.AddChild(new WorldKingdomsBattleBlockTitle(Language.KingdomsWar.RelocateForDurationOfCompetition)));
                        AddCompactControl(_bg.AddChild(new WorldKingdomsBattleBlock(ItemType.AllianceKingdomMovement)));
                        AddNewbieTeleportBlock();
                    } else {
                        AddNewbieTeleportBlock();
                        AddCompactControl(_bg.AddChild(new WorldKingdomsBattleAllianceBlock(Language.KingdomsWar.RelocateWithHelpOfItemAvailableForClanMembers)));
                    }
                }                
            } else {
                if(city.Castle.Level <= 5) {
                    AddCompactControl(_bg.AddChild(new WorldKingdomsBattleBlock(ItemType.NoobKingdomMovement)));
                }
            }
        } else {
            AddCompactControl(_bg.AddChild(IoCSetup.Resolve<WorldCityEmptyDescriptionBlock>()));
        }
        AddCompactControl(_bg.AddChild(new VBorderSpacingControl(8)));
        // Because && binds tighter than ||, the timer shows for the enemy kingdom, for the
        // phantom's kingdom when a phantom exists, or for the kingdom of the city's point when
        // there is none.
        if(location.Point.Z == CoreBase.Game.CompetitionsManager.EnemyKingdomId || (city.CityPhantom != null
                    && location.Point.Z == city.CityPhantom.Point.Z || city.CityPhantom == null && location.Point.Z == city.Point.Z)){
		    AddCompactControl(_bg.AddChild<WorldKingdomsBattleCompetitionTimeEllapsedControl>());
        }
    }
    
    /// <summary>
    /// Adds the newbie teleport offer only when at least one NoobKingdomMovement item is held. The
    /// title is added when ShowTextBlock is false, or for a clan member below castle 6 looking at
    /// the enemy kingdom.
    /// </summary>
    void AddNewbieTeleportBlock(){
        var item = DataHelper.GetUserItem(ItemType.NoobKingdomMovement);
        if(item != null && item.Count > 0) {
            AddCompactControl(_bg.AddChild(new VBorderSpacingControl(8)));
            var textMaker = false;
            if(CoreBase.Game.User.CurrentCity.KingdomId != Data.WorldLocation.Point.Z && Data.WorldLocation.Point.Z == CoreBase.Game.CompetitionsManager.EnemyKingdomId
                    && CoreBase.Game.User.CurrentCity.Castle.Level < 6 && CoreBase.Game.User.Alliance != null) {
                textMaker = true;
            }
            if(!ShowTextBlock || textMaker) {
                AddCompactControl(_bg.AddChild(new WorldKingdomsBattleBlockTitle(Language.KingdomsWar.RelocateToChangeKingdom)));
            }
            AddCompactControl(_bg.AddChild(new WorldKingdomsBattleBlock(ItemType.NoobKingdomMovement)));
        }
    }
    
    /// <summary>
    /// Returns the text block for an empty cell and may add a spacer to _bg itself first. During a
    /// competition with a newbie item, a clan member below castle 6 looking at the enemy kingdom
    /// gets the select-an-option text. Without the item, a cell outside both the enemy and home
    /// kingdoms with a castle below 6 gets the cannot-transfer text. Otherwise a Wonder cell in the
    /// kingdom skin gets its own block, and every other cell gets the transfer-possible text.
    /// </summary>
    DynamicControl CreateLocationTextBlock(){
        var point = Data.WorldLocationPoint;
        if(CoreBase.Game.CompetitionsManager.KingdomCompetitionIsActive) {
            var item = DataHelper.GetUserItem(ItemType.NoobKingdomMovement);
            if(item != null && item.Count > 0) {
	            AddCompactControl(_bg.AddChild(new VBorderSpacingControl(8)));
                var switchImage = CoreBase.Game.User.CurrentCity.KingdomId != Data.WorldLocation.Point.Z && Data.WorldLocation.Point.Z == CoreBase.Game.CompetitionsManager.EnemyKingdomId
                        && CoreBase.Game.User.CurrentCity.Castle.Level < 6 && CoreBase.Game.User.Alliance != null ;
                if(switchImage) {
                    return new WorldLocationTextBlock(Language.KingdomsWar.LocationNotOccupiedSelectOneOptions);
                }
            }else if(point.Z != CoreBase.Game.CompetitionsManager.EnemyKingdomId && point.Z != CoreBase.Game.User.CurrentCity.KingdomId
                    && CoreBase.Game.User.CurrentCity.Castle.Level < 6) {
                return new WorldLocationTextBlock(Language.Locations_Dialog.LocationIsNotCapturedTransferringCityCanNot);
            }
        }
		
        var kingdomInfo = CoreBase.Game.KingdomManager.KingdomsById[point.Z].GetSkin();
		
        if(kingdomInfo != null && kingdomInfo.cellType[point.X, point.Y] == (int)CellType.Wonder) {
            return new WonderLocationTextBlock();
        }
		
        return new WorldLocationTextBlock(Language.Locations_Dialog.LocationIsNotCapturedTransferringCityPossible);
    }

    /// <summary>
    /// Rebuilds the dialog for monster-related changes and does nothing while children are being
    /// cleared with an animation. Subscriptions are removed before CreateControls because
    /// Initialize adds them again; otherwise each rebuild would add another copy of every handler.
    /// </summary>
    void UpdateMonstrLocation() {
		if(IsClearingAnimation){
			return;
		}
        // Updates are locked for the whole teardown and rebuild and unlocked only at the end.
        LockUpdate(true);
        CleanChilds();
        if(_hint != null){
            _hint.Clean();
            _hint = null;
        }
        CoreBase.Game.MarchManager.QueueChanged -= MarchChangedHandler;
        if(Data != null){
            Data.WorldLocationChanged -= WorldLocationChangedHandler;
        }
        RemoveMonsterListeners();
        CreateControls();
        LockUpdate(false);
    }

    /// <summary>
    /// These four subscriptions are added only for monster locations and are always removed
    /// together by RemoveMonsterListeners.
    /// </summary>
    void AddMonsterListeners() {
		CoreBase.Game.HeroManager.HeroXpChanged += UpdateMonstrLocation;
		CoreBase.Game.HeroManager.FantomChanged += UpdateMonstrLocation;
        CoreBase.Game.ResearchManager.Changed += ResearchChangedHandler;
        CoreBase.Game.AllianceManager.AllianceChanged += AllianceChangedHandler;
    }
    
    void RemoveMonsterListeners() {
		CoreBase.Game.HeroManager.HeroXpChanged -= UpdateMonstrLocation;
		CoreBase.Game.HeroManager.FantomChanged -= UpdateMonstrLocation;
        CoreBase.Game.ResearchManager.Changed -= ResearchChangedHandler;
        CoreBase.Game.AllianceManager.AllianceChanged -= AllianceChangedHandler;
    }

    /// <summary>
    /// Adapts the alliance event signature to a monster rebuild, since hasClan is read only while
    /// building.
    /// </summary>
    void AllianceChangedHandler(UpdateTypes v){
        UpdateMonstrLocation();
    }
    
    /// <summary>
    /// Rebuilds the whole dialog when the shown location changes. It follows the same steps as
    /// UpdateMonstrLocation but also drops the dignity handler for cities and does not wait for a
    /// clearing animation.
    /// </summary>
    void WorldLocationChangedHandler(Data.WorldLocationData prev, Data.WorldLocationData next) {
        LockUpdate(true);
        
        if(Data != null && Data.WorldLocation != null && Data.WorldLocation.Data != null && Data.WorldLocation.Data.Type == LocationType.City){
            CoreBase.Server.Alliance.AddAllDignities -= DignityAddHandler;
        }
        
        CleanChilds();
        if(_hint != null){
            _hint.Clean();
            _hint = null;
        }
        CoreBase.Game.MarchManager.QueueChanged -= MarchChangedHandler;
        if(Data != null){
            Data.WorldLocationChanged -= WorldLocationChangedHandler;
        }
        RemoveMonsterListeners();
        CreateControls();
        LockUpdate(false);
    }
    
    /// <summary>
    /// Adapts the research event signature. The rebuild recomputes IsHasMonsterResearch, which is
    /// read only while building.
    /// </summary>
    void ResearchChangedHandler(UpdateTypes v1, List<ResearchType> v2) {
        UpdateMonstrLocation();
    }

    /// <summary>
    /// Any march queue change refreshes the controls. Monster layouts depend on hero and fantom
    /// flags read only while building, so they are rebuilt as well.
    /// </summary>
    void MarchChangedHandler(UpdateTypes v1, int v2, List<string> v3) {
		Update();
		if(!DataHelper.IsEmptyLocation(Data.WorldLocation) && Data.WorldLocation.Data.Type == LocationType.Monster) {
			UpdateMonstrLocation();
		}
    }
    
    /// <summary>
    /// Unsubscribes first, so it handles only one dignity event. It takes the first entry for the
    /// location owner's user with seconds left above zero, stores its id under "dignityId" in Data,
    /// and refreshes the info block and buttons. Entries without a user are skipped.
    /// </summary>
    void DignityAddHandler(Data.DignityInfoEventData v){
        CoreBase.Server.Alliance.AddAllDignities -= DignityAddHandler;
        
        foreach(var itr in v.List){
            if(itr.User == null || Data.WorldLocation.Data.User.Id != itr.User.Id || itr.DignityLeftSeconds <= 0){
                continue;
            }
            Data.Set("dignityId", itr.DignityId);
            if(_worldUserInfoBlock != null){
                _worldUserInfoBlock.Update();
            }
            if(_buttons != null){
                _buttons.Update();
            }
            break;
        }
    }
}
