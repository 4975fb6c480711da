/*
 * Builds the report-mail blocks that show one side of a battle, the player's alliance, and each
 * reward row. Every visible value lives in an EZData property that the prefab binds to, and the
 * plain properties only read and write through it. ReportMailBattleBlock reads the ReportMailData
 * stored under "mail" in its Data, and its subclasses fill their properties in CreateControls
 * after the base call. Info and alliance buttons first subscribe a one-shot handler and then send
 * a request; the handler opens a panel when the reply event fires. Clean removes any handler that
 * is still waiting.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

using Debug = UnityEngine.Debug;

/// <summary>
/// Shows the crest, tag, name and power from Party.User.Alliance, and opens the enemy alliance
/// panel on request. The base constructor always gets -1 as its third argument, and the prefab name
/// defaults to "User".
/// </summary>
public class ReportMailAlliance : ReportMailUser
{
	#region fields

	/// <summary>
	/// These are the binding sources for this block. Each one pairs with a get/set property below
	/// that only forwards to GetValue and SetValue.
	/// </summary>
	private readonly EZData.Property<bool> _privateHideCoordinatesProperty = new EZData.Property<bool>();
	private readonly EZData.Property<bool> _privateIsAllianceProperty = new EZData.Property<bool>();
	private readonly EZData.Property<Texture2D> _privateFormTextureProperty = new EZData.Property<Texture2D>();
	private readonly EZData.Property<Texture2D> _privateIconTextureProperty = new EZData.Property<Texture2D>();

	#endregion

	#region properties

	public EZData.Property<bool> HideCoordinatesProperty {
		get {
			return this._privateHideCoordinatesProperty;
		}
	}
	
	public bool HideCoordinates {
		get {
			return this.HideCoordinatesProperty.GetValue();
		}
		set {
			this.HideCoordinatesProperty.SetValue(value);
		}
	}

	public EZData.Property<bool> IsAllianceProperty {
		get {
			return this._privateIsAllianceProperty;
		}
	}
	
	public bool IsAlliance {
		get {
			return this.IsAllianceProperty.GetValue();
		}
		set {
			this.IsAllianceProperty.SetValue(value);
		}
	}

	public EZData.Property<Texture2D> FormTextureProperty {
		get {
			return this._privateFormTextureProperty;
		}
	}
	
	public Texture2D FormTexture {
		get {
			return this.FormTextureProperty.GetValue();
		}
		set {
			this.FormTextureProperty.SetValue(value);
		}
	}

	public EZData.Property<Texture2D> IconTextureProperty {
		get {
			return this._privateIconTextureProperty;
		}
	}
	
	public Texture2D IconTexture {
		get {
			return this.IconTextureProperty.GetValue();
		}
		set {
			this.IconTextureProperty.SetValue(value);
		}
	}
	
	#endregion

	public ReportMailAlliance(bool attacker, string prefabName = "User") 
		: base(attacker, prefabName, -1)
	{
	}
	
	#region public

	/// <summary>
	/// Does nothing when Party.User.Alliance.Id is zero, the same value CreateControls treats as
	/// having no alliance.
	/// </summary>
	public void ShowAllianceInfo()
	{
		if (Party.User.Alliance.Id == 0) {
			return;
		}

		// Removing the handler before adding it keeps at most one subscription. Pressing
		// repeatedly therefore opens the panel only once per reply.
		CoreBase.Server.Alliance.AllianceInfo -= EnemyAllianceInfoHandler;
		CoreBase.Server.Alliance.AllianceInfo += EnemyAllianceInfoHandler;
		// Nothing opens here directly. The panel opens only when AllianceInfo fires and reaches
		// EnemyAllianceInfoHandler.
		CoreBase.Game.AllianceManager.GetAllianceInfo(Party.User.Alliance.Id);
	}
	
	public override void Clean()
	{
		base.Clean();
		// Detaches the handler in case the block is cleaned before the reply came. Otherwise a
		// late reply could still open a panel for a discarded block.
		CoreBase.Server.Alliance.AllianceInfo -= EnemyAllianceInfoHandler;
	}
	
	#endregion
	
	#region private
	
	private void EnemyAllianceInfoHandler(AllianceData alliance)
	{
		// The handler unsubscribes first, so it runs once per request. Later AllianceInfo events
		// are ignored until ShowAllianceInfo subscribes again.
		CoreBase.Server.Alliance.AllianceInfo -= EnemyAllianceInfoHandler;
		
		PanelData param = new PanelData ();
		// The panel receives both the id and the full AllianceData, under the keys "allianceId"
		// and "alliance".
		param.Set("allianceId", alliance.Id);
		param.Set("alliance", alliance);
		PanelManager.Instance.OpenPanel(typeof(EnemyAlliancePanel), param);
		SoundManager.Instance.PlaySoundByName("alliance");
	}

	protected override void CreateControls()
	{
		base.CreateControls ();

		// The crest is drawn whether or not the user has an alliance. InitCrest returns quietly
		// unless the crest string has exactly four non-empty parts.
		InitCrest (Party.User.Alliance.Gerb);

		HideCoordinates = true;

		IsAlliance = true;
		InfoExists = Party.User.Alliance.Id == 0;

		if (Party.User.Alliance.Id != 0) {
			// The label is the tag in brackets followed by the name. For example, tag ABC and name
			// North give "[ABC] North".
			Nickname = "[" + Party.User.Alliance.Tag + "] " + Party.User.Alliance.Name;
			PowerLabel = Language.Stronghold_Dialog.Power;
			Power = Helper.FormatNumberWithSeparator(Party.User.PowerTotal);
			SetPower(Party.ReceivePower);
		} else {
			// Without an alliance, the name and power labels are cleared and the info text shows
			// the no-defenders message instead.
			Nickname = string.Empty;
			PowerLabel = string.Empty;
			Power = string.Empty;
			InfoText = Language.ReportsMoreDetailed_Dialogs.NoDefenders;
		}
	}

	/// <summary>
	/// Parses a crest string of four ';'-separated integer indexes: icon, form, colour and form
	/// colour. Stored indexes are one lower than the dictionary keys, so "3;1;5;0" looks up icon
	/// key 4, form key 2 and colour key 6. The fourth part is only checked for being non-empty.
	/// </summary>
	private void InitCrest(string crest)
	{
		string[] parts = crest.Split(new char[] { ';' });
		if (parts.Length != 4)
			return;
			
		string indexIcon = parts[0];
		string indexForm = parts[1];
		string indexColor = parts[2];
		string indexFormColor = parts[3];
		if (indexIcon.Length <= 0 || indexForm.Length <= 0 || indexColor.Length <= 0 || indexFormColor.Length <= 0)
			return;

		// Convert.ToInt32 throws FormatException for non-numeric text and OverflowException for
		// numbers outside the int range. Neither exception is caught here.
		int iIcon = Convert.ToInt32(indexIcon) + 1;
		if (!CoreBase.Game.Dictionary.AllianceCrestsIcons.ContainsKey(iIcon)) {
			CoreBase.LogWarning("Error - can't find icon key " + iIcon + " in crests collections!");
			return;
		}
		
		var iconCrest = CoreBase.Game.Dictionary.AllianceCrestsIcons [iIcon];
		string nameTexture = iconCrest.AssetId;
		
		// The icon is set before the colour and form keys are checked. A bad colour or form key
		// therefore leaves the new icon paired with whatever FormTexture already held.
		SetImage(this.IconTextureProperty, nameTexture);

		int iColor = Convert.ToInt32 (indexColor) + 1;
		if (!CoreBase.Game.Dictionary.AllianceCrestsColors.ContainsKey(iColor)) {
			CoreBase.LogWarning("Error - can't find color key " + iColor + " in crests collections!");
			return;
		}

		// Forms are looked up inside the chosen colour's own Forms map, so the same form index can
		// give a different asset for each colour.
		CrestColor color = (CrestColor)CoreBase.Game.Dictionary.AllianceCrestsColors [iColor];

		int iForm = Convert.ToInt32(indexForm) + 1;
		if (!color.Forms.ContainsKey(iForm))
		{
			CoreBase.LogWarning("Error - can't find form key " + iForm + " in crests collections!");
			return;
		}

		string formTexture = color.Forms [iForm].AssetId;

		SetImage (this.FormTextureProperty, formTexture);
	}

	#endregion
}

/// <summary>
/// Base for report-mail blocks. It loads its prefab from "Mail/Report/Block/" plus the given name,
/// and exposes each mail section as a shortcut that returns null when the data is missing.
/// </summary>
public class ReportMailBattleBlock : DynamicControl
{
	private readonly EZData.Property<string> _privateActionTextProperty = new EZData.Property<string>();

	/// <summary>
	/// With the default null name the path is just "Mail/Report/Block/", because concatenating null
	/// adds nothing to a string.
	/// </summary>
	protected ReportMailBattleBlock(string prefabName = null)
		: base("Mail/Report/Block/" + prefabName) {}

	public EZData.Property<string> ActionTextProperty {
		get {
			return this._privateActionTextProperty;
		}
	}

	public string ActionText {
		get {
			return this.ActionTextProperty.GetValue();
		}
		set {
			this.ActionTextProperty.SetValue(value);
		}
	}

	/// <summary>
	/// Every accessor below returns null when Data is null or holds no "mail" entry. Callers must
	/// check the result before dereferencing it.
	/// </summary>
	protected ReportMailData Mail
	{
		get {
			return Data != null ? Data.Get<ReportMailData>("mail") : null;
		}
	}
	
	protected BattleMailData Battle 
	{ 
		get { 
			return Mail != null ? Mail.Battle : null; 
		} 
	}
	
	protected LootMailData Loot
	{
		get {
			return Mail != null ? Mail.Loot : null;
		}
	}
	
	protected MonsterMailData Monster
	{
		get {
			return Mail != null ? Mail.Monster : null;
		}
	}
	
	protected ResourcesMailData Resources
	{
		get {
			return Mail != null ? Mail.Resources : null;
		}
	}

	protected ReinforceMailData Reinforce
	{
		get {
			return Mail != null ? Mail.Reinforce : null;
		}
	}
}

/// <summary>
/// Block for one side of a battle. The constructor flag picks whether Party reads Battle.Attacker
/// or Battle.Defender. _user and _hero are protected and never assigned in this class; while _user
/// is null, the avatar, info and navigation actions do nothing.
/// </summary>
public class ReportMailBattlePartyBlock : ReportMailBattleBlock
{	
	protected readonly bool _attacker;
	private BattlePartyData _party;
	protected UserData _user;
	protected HeroData _hero;
	
	
	private readonly EZData.Property<string> _privateMessageProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateNicknameProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privatePositionProperty = new EZData.Property<string>();
	private readonly EZData.Property<int> _privatePositionXProperty = new EZData.Property<int>();
	private readonly EZData.Property<int> _privatePositionYProperty = new EZData.Property<int>();
	private readonly EZData.Property<bool> _privateVictoryProperty = new EZData.Property<bool>();
	private readonly EZData.Property<string> _privatePowerProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privatePowerDeltaProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privatePowerLabelProperty = new EZData.Property<string>();
	private readonly EZData.Property<Texture2D> _privateAvatarProperty = new EZData.Property<Texture2D>();
	private readonly EZData.Property<Texture2D> _privateHeroAvatarProperty = new EZData.Property<Texture2D>();
	private readonly EZData.Property<bool> _privateClickEffectEnableProperty = new EZData.Property<bool>();
	private readonly EZData.Property<bool> _privateShowPictProperty = new EZData.Property<bool>();

	public ReportMailBattlePartyBlock(bool attacker, string prefabName)
		: base(prefabName)
	{
		_attacker = attacker;
	}
	
	#region properties
	
	public EZData.Property<string> MessageProperty {
		get {
			return this._privateMessageProperty;
		}
	}
	
	public string Message {
		get {
			return this.MessageProperty.GetValue();
		}
		set {
			this.MessageProperty.SetValue(value);
		}
	}
	
	public EZData.Property<string> NicknameProperty {
		get {
			return this._privateNicknameProperty;
		}
	}
	
	public string Nickname {
		get {
			return this.NicknameProperty.GetValue();
		}
		set {
			this.NicknameProperty.SetValue(value);
		}
	}
	
	public EZData.Property<string> PositionProperty {
		get {
			return this._privatePositionProperty;
		}
	}
	
	/// <summary>
	/// Write-only setter. It stores the UI coordinate string and also the raw X and Y, so bindings
	/// can use either form.
	/// </summary>
	public Point Position {
		set {
			PositionProperty.SetValue(Helper.CoordToUIString(value, true));
			PositionX = value.X;
			PositionY = value.Y;
		}
	}
	
	public EZData.Property<int> PositionXProperty {
		get {
			return this._privatePositionXProperty;
		}
	}
	
	public int PositionX {
		set {
			this.PositionXProperty.SetValue(value);
		}
	}
	
	public EZData.Property<int> PositionYProperty {
		get {
			return this._privatePositionYProperty;
		}
	}
	
	public int PositionY {
		set {
			this.PositionYProperty.SetValue(value);
		}
	}
	
	public EZData.Property<bool> VictoryProperty {
		get {
			return this._privateVictoryProperty;
		}
	}
	
	public bool Victory {
		get {
			return this.VictoryProperty.GetValue();
		}
		set {
			this.VictoryProperty.SetValue(value);
		}
	}
	
	public EZData.Property<string> PowerProperty {
		get {
			return this._privatePowerProperty;
		}
	}
	
	public string Power {
		get {
			return this.PowerProperty.GetValue();
		}
		set {
			this.PowerProperty.SetValue(value);
		}
	}
	
	public EZData.Property<string> PowerDeltaProperty {
		get {
			return this._privatePowerDeltaProperty;
		}
	}
	
	public string PowerDelta {
		get {
			return this.PowerDeltaProperty.GetValue();
		}
		set {
			this.PowerDeltaProperty.SetValue(value);
		}
	}
	
	public EZData.Property<string> PowerLabelProperty {
		get {
			return this._privatePowerLabelProperty;
		}
	}
	
	public string PowerLabel {
		get {
			return this.PowerLabelProperty.GetValue();
		}
		set {
			this.PowerLabelProperty.SetValue(value);
		}
	}
	
	public EZData.Property<Texture2D> AvatarProperty {
		get {
			return this._privateAvatarProperty;
		}
	}
	
	public Texture2D Avatar {
		get {
			return this.AvatarProperty.GetValue();
		}
		set {
			this.AvatarProperty.SetValue(value);
		}
	}
	
	public EZData.Property<Texture2D> HeroAvatarProperty {
		get {
			return this._privateHeroAvatarProperty;
		}
	}
	
	public Texture2D HeroAvatar {
		get {
			return this.HeroAvatarProperty.GetValue();
		}
		set {
			this.HeroAvatarProperty.SetValue(value);
		}
	}
	
	public EZData.Property<bool> ClickEffectEnableProperty {
		get {
			return this._privateClickEffectEnableProperty;
		}
	}
	
	public bool ClickEffectEnable {
		get {
			return this.ClickEffectEnableProperty.GetValue();
		}
		set {
			this.ClickEffectEnableProperty.SetValue(value);
		}
	}
	
	public EZData.Property<bool> ShowPictProperty {
		get {
			return this._privateShowPictProperty;
		}
	}
	
	public bool ShowPict {
		get {
			return this.ShowPictProperty.GetValue();
		}
		set {
			this.ShowPictProperty.SetValue(value);
		}
	}

	#endregion
	#region public
	
	public void InfoBtnClick()
	{
		OpenEnemyPanel();
	}
	
	public void GoToPosition()
	{
		NavigateToLocation();
	}
	
	/// <summary>
	/// PressStart and PressEnd switch the press highlight on and off. They must arrive in pairs, or
	/// the effect stays visible.
	/// </summary>
	public void PressStart()
	{
		ClickEffectEnable = true;
	}
	
	public void PressEnd()
	{
		ClickEffectEnable = false;
	}
	
	
	/// <summary>
	/// Resolved lazily and cached in _party. While Mail or its Battle is missing it returns null
	/// without caching, so a later call can still succeed. Once cached, it is never reset in this
	/// class.
	/// </summary>
	protected BattlePartyData Party
	{
		get {
			if (_party == null) {
				ReportMailData mail = Mail;
				if(mail == null || mail.Battle == null) {
					return null;
				}
				_party = _attacker ? mail.Battle.Attacker : mail.Battle.Defender;
			}
			return _party;
		}
	}
	
	/// <summary>
	/// Works out this side's win from Battle.ResultType and the constructor flag, with the
	/// comparison negated for some report types. Non-alliance example: type Battle, result Victory
	/// and flag true give true, which is negated to false. The same result for a type outside the
	/// three listed gives true. Alliance reports of an unlisted type return false.
	/// </summary>
	protected bool IsWon
	{
		get {
			// Expects Mail and Battle to be set; neither is checked before use.
			if (Mail.IsAlliance) {
				switch (this.Mail.AllianceType) {
				case MessageType.EnemyBattle:
				case MessageType.EnemyVsPlayer:
				{
					return _attacker == (Battle.ResultType == BattleResultType.Victory);
				}
				case MessageType.AllianceBattleAttacker:
				case MessageType.PlayerVsEnemy:
				{
					return !(_attacker == (Battle.ResultType == BattleResultType.Victory));
				}
				default:
				{
					return false;
				}
				}
			} else {
				switch(Battle.Type) {
				case BattleMailType.Battle:
				case BattleMailType.ShastleRaid:
				case BattleMailType.WildTribesBattle:
				return !(_attacker == (Battle.ResultType == BattleResultType.Victory));
				default:
				return _attacker == (Battle.ResultType == BattleResultType.Victory);
				}
			}
		}
	}
	
	/// <summary>
	/// Removes the statistic handler, so a reply that arrives after cleanup does not open the enemy
	/// panel.
	/// </summary>
	public override void Clean()
	{
		base.Clean();
		CoreBase.Game.EnemyManager.StatisticReceived -= UserStatisticReceivedHandler;
	}
	
	#endregion
	
	#region private
	
	/// <summary>
	/// Loads the user's photo into AvatarProperty through Helper. This is skipped when _user is
	/// null.
	/// </summary>
	protected void AddAvatar()
	{
		if(_user == null) {
			return;
		}

		Helper.LoadUserAvatar(_user.Photo,AvatarProperty);
	}
	
	protected void AddHeroAvatar()
	{
		if(_hero == null) {
			return;
		}

		// If the hero has no skin icon, nothing is loaded and HeroAvatar keeps its previous
		// texture.
		string icon = DataHelper.GetHeroSkinIcon(_hero);
		if (string.IsNullOrEmpty(icon))
		{
			return;
		}

		Bundles.Textures.UnloadAsset(icon, UnloadType.NormalSkipUnload);
		
		// The texture arrives through the callback, possibly after this method has returned, and
		// only then is HeroAvatar set.
		Bundles.Textures.Load(new LoadWaiter<Texture2D> {
			Preload = false,
			sender = this,
			Callback = texture => HeroAvatar = texture,
		}, icon);
	}
	
	/// <summary>
	/// Subscribes before sending the request, so the StatisticReceived event cannot be missed. The
	/// handler removes itself after the first event, and Clean removes it if no event ever came.
	/// </summary>
	private void OpenEnemyPanel()
	{
		if (_user == null) {
			return;
		}

		CoreBase.Game.EnemyManager.StatisticReceived -= UserStatisticReceivedHandler;
		CoreBase.Game.EnemyManager.StatisticReceived += UserStatisticReceivedHandler;
		CoreBase.Game.EnemyManager.RequestStatistic(_user.Id);
	}
	
	private void NavigateToLocation()
	{
		if (_user == null) {
			return;
		}

		// Copies the user's stored location, including its kingdom id, into a new Point before
		// navigating.
		Point coordinate = new Point(_user.Location.Point.X, _user.Location.Point.Y, _user.Location.KingdomId);
		CoreBase.Game.KingdomManager.NavigateToLocation(coordinate, true);
	}
	
	private void UserStatisticReceivedHandler(UserStatistic user)
	{
		// One-shot: the handler unsubscribes first, then opens the panel type that
		// IoCSetup.ResolveType returns for EnemyPlayerPanel, passing the statistic under "user".
		CoreBase.Game.EnemyManager.StatisticReceived -= UserStatisticReceivedHandler;
		
		PanelData param = new PanelData ();
		param.Set("user", user);
		
		PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<EnemyPlayerPanel>(), param);
	}
	
	#endregion
}

/// <summary>
/// A single reward row built from one PresentData. CreateControls picks the name text, image and
/// amount prefix from the present type. Subclasses can change the colours and background path
/// through the virtual getters.
/// </summary>
public class ReportMailGainItem : ReportMailBattleBlock
{
	protected readonly PresentData _present;
	
	/// <summary>
	/// Resolved from IoCSetup in CreateControls. GetSimpleColor and the rarity colours must not be
	/// used before that call.
	/// </summary>
	protected IColorsHelper colorsHelper;
	
	private readonly EZData.Property<Texture2D> _privateImageProperty = new EZData.Property<Texture2D>();
	private readonly EZData.Property<bool> _privateNotURLImageProperty = new EZData.Property<bool>();
	private readonly EZData.Property<string> _privateNotURLImagePathProperty = new EZData.Property<string>();
	private readonly EZData.Property<Texture2D> _privateImageBackgroundProperty = new EZData.Property<Texture2D>();
	private readonly EZData.Property<bool> _privateShowBorderProperty = new EZData.Property<bool>();
	private readonly EZData.Property<string> _privateNameProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateValueProperty = new EZData.Property<string>();
	private readonly EZData.Property<bool> _privateImageBackgroundVisibleProperty = new EZData.Property<bool>();
	
	public ReportMailGainItem(PresentData present)
		: base("ReportMailGainItem")
	{
		_present = present;
	}
	
	public EZData.Property<Texture2D> ImageProperty {
		get {
			return this._privateImageProperty;
		}
	}
	
	public Texture2D Image {
		get {
			return this.ImageProperty.GetValue();
		}
		set {
			this.ImageProperty.SetValue(value);
		}
	}
	
	public EZData.Property<bool> NotURLImageProperty {
		get {
			return this._privateNotURLImageProperty;
		}
	}
	
	public bool NotURLImage {
		get {
			return this.NotURLImageProperty.GetValue();
		}
		set {
			this.NotURLImageProperty.SetValue(value);
		}
	}
	
	public EZData.Property<string> NotURLImagePathProperty {
		get {
			return this._privateNotURLImagePathProperty;
		}
	}
	
	public string NotURLImagePath {
		get {
			return this.NotURLImagePathProperty.GetValue();
		}
		set {
			this.NotURLImagePathProperty.SetValue(value);
		}
	}
	
	public EZData.Property<Texture2D> ImageBackgroundProperty {
		get {
			return this._privateImageBackgroundProperty;
		}
	}
	
	public Texture2D ImageBackground {
		get {
			return this.ImageBackgroundProperty.GetValue();
		}
		set {
			this.ImageBackgroundProperty.SetValue(value);
		}
	}
	
	public EZData.Property<bool> ShowBorderProperty {
		get {
			return this._privateShowBorderProperty;
		}
	}
	
	public bool ShowBorder {
		get {
			return this.ShowBorderProperty.GetValue();
		}
		set {
			this.ShowBorderProperty.SetValue(value);
		}
	}
	
	public EZData.Property<string> NameProperty {
		get {
			return this._privateNameProperty;
		}
	}
	
	public string Name {
		get {
			return this.NameProperty.GetValue();
		}
		set {
			this.NameProperty.SetValue(value);
		}
	}
	
	public EZData.Property<string> ValueProperty {
		get {
			return this._privateValueProperty;
		}
	}
	
	public string Value {
		get {
			return this.ValueProperty.GetValue();
		}
		set {
			this.ValueProperty.SetValue(value);
		}
	}
	
	public EZData.Property<bool> ImageBackgroundVisibleProperty {
		get {
			return this._privateImageBackgroundVisibleProperty;
		}
	}
	
	public bool ImageBackgroundVisible {
		get {
			return this.ImageBackgroundVisibleProperty.GetValue();
		}
		set {
			this.ImageBackgroundVisibleProperty.SetValue(value);
		}
	}

	/// <summary>
	/// NGUI colour tag placed before most reward names. Most of those names close it again with
	/// "[-]".
	/// </summary>
	protected virtual string GetMainColor()
	{
		return "[DCA563]";
	}
	
	protected virtual string GetSimpleColor()
	{
		return colorsHelper.GetSimpleColor();
	}
	
	/// <summary>
	/// Prefix of the rarity background sprite path; the class number is appended to it. For
	/// example, class value 3 gives "materialClassBackground/little_material_background3".
	/// </summary>
	protected virtual string GetMaterialBackgroundPath()
	{
		return "materialClassBackground/little_material_background";
	}
	
	protected override void CreateControls()
	{
		base.CreateControls();
		
		colorsHelper = IoCSetup.Resolve<IColorsHelper>();
		
		IsFlexibleWidth = true;
		// The amount prefix stays "+" for experience, gold, resources, vip, loyalty and valour.
		// Items, units, materials and jewels switch it to "x".
		string preffix = "+";
		switch (_present.Type) {
		case PresentType.Experience:
			Name = GetMainColor() + Language.Common.Experience + "[-]";
			ShowBorder = true;
			// Experience and the resources take their sprites through SetImageFromResource. Items,
			// units, materials and jewels go through SetImage instead.
			SetImageFromResource(ImageProperty, "market/market_experience");
			break;
		case PresentType.Gold:
			Name = GetMainColor() + Language.Common.Gold + "[-]";
			ShowBorder = true;
			// Gold, vip, loyalty and valour set NotURLImage with a path string rather than putting
			// a texture into ImageProperty.
			NotURLImage = true;
			NotURLImagePath = "resource_gold";
			break;
		case PresentType.Item:
			preffix = "x";
			ShowBorder = true;
			Name = GetMainColor() + (string)Language.Items.Name[_present.ItemId] + "[-]";
			NotURLImage = false;
			SetImage(ImageProperty, CoreBase.Game.Dictionary.Items[_present.ItemId].IconURL);
			break;
		case PresentType.Resource:
			// A resource type outside these five cases leaves Name, ShowBorder and the image
			// unset. Only the amount is then filled in.
			switch(_present.Resource) {
			case ResourceType.Wood:
				Name = GetMainColor() + Language.Common.Wood + "[-]";
				ShowBorder = true;
				SetImageFromResource(ImageProperty, "market/market_wood");
					break;
			case ResourceType.Stone:
				ShowBorder = true;
				Name = GetMainColor() + Language.Common.Stone + "[-]";
				SetImageFromResource(ImageProperty, "market/market_stone");
					break;
			case ResourceType.Metal:
				ShowBorder = true;
				Name = GetMainColor() + Language.Common.Metal + "[-]";
				SetImageFromResource(ImageProperty, "market/market_metal");
					break;
			case ResourceType.Food:
				ShowBorder = true;
				Name = GetMainColor() + Language.Common.Food + "[-]";
				SetImageFromResource(ImageProperty, "market/market_food");
					break;
			case ResourceType.Silver:
				ShowBorder = true;
				Name = GetMainColor() + Language.Common.Silver + "[-]";
				SetImageFromResource(ImageProperty, "market/market_silver");
					break;
			}
			break;
		case PresentType.Unit:
			preffix = "x";
			if(Language.Units.Name.ContainsKey(_present.UnitId.ToString())) {
				Name = GetMainColor() + Language.Units.Name[(int)_present.UnitId];
			} else {
				Name = GetMainColor() + CoreBase.Game.Dictionary.Units[_present.UnitId].Name;
			}
			NotURLImage = false;
			// The unit icon always comes from the unit dictionary by UnitId, whichever source
			// supplied the name.
			SetImage(ImageProperty, DataHelper.GetUnitIcon(CoreBase.Game.Dictionary.Units[_present.UnitId]));
			break;
		case PresentType.Material:
			ShowBorder = true;
			preffix = "x";
			// Material names span two lines: the name in the main colour, then the class name in
			// its rarity colour. The class name is taken from Material_Types by the class's
			// integer value. The Simple case uses the virtual GetSimpleColor for the opening tag,
			// so a subclass can change it.
			switch (_present.MaterialClassType)
			{
			case MaterialClassType.Legendary:
				Name = GetMainColor() + (string)Language.Materials.Name[_present.MaterialId] + "[-]\n"+
					colorsHelper.GetLegendaryColor() + "(" + (string)Language.Forge_Dialog.Material_Types[(int)_present.MaterialClassType] + ")" +
					colorsHelper.GetLegendaryColor();
				break;
			case MaterialClassType.Epic:
				Name =  GetMainColor() + (string)Language.Materials.Name[_present.MaterialId] + "[-]\n"+
					colorsHelper.GetEpicColor() + "(" + (string)Language.Forge_Dialog.Material_Types[(int)_present.MaterialClassType] + ")" +
					colorsHelper.GetEpicColor();
				break;
			case MaterialClassType.Magic:
				Name =  GetMainColor() + (string)Language.Materials.Name[_present.MaterialId] + "[-]\n"+
					colorsHelper.GetMagicColor() + "(" + (string)Language.Forge_Dialog.Material_Types[(int)_present.MaterialClassType] + ")" +
					colorsHelper.GetMagicColor();
				break;
			case MaterialClassType.Unusual:
				Name =  GetMainColor() + (string)Language.Materials.Name[_present.MaterialId] + "[-]\n"+
					colorsHelper.GetUnusualColor() + "(" + (string)Language.Forge_Dialog.Material_Types[(int)_present.MaterialClassType] + ")" +
					colorsHelper.GetUnusualColor();
				break;
			case MaterialClassType.Usual:
				Name =  GetMainColor() + (string)Language.Materials.Name[_present.MaterialId] + "[-]\n"+
					colorsHelper.GetUsualColor() + "(" + (string)Language.Forge_Dialog.Material_Types[(int)_present.MaterialClassType] + ")" +
					colorsHelper.GetUsualColor();
				break;
			case MaterialClassType.Simple:
				Name =  GetMainColor() + (string)Language.Materials.Name[_present.MaterialId] + "[-]\n"+
					GetSimpleColor() + "(" + (string)Language.Forge_Dialog.Material_Types[(int)_present.MaterialClassType] + ")" +
					colorsHelper.GetSimpleColor();
				break;
			}
			NotURLImage = false;
			ImageBackgroundVisible = true;
			SetImage(ImageProperty, CoreBase.Game.Dictionary.Materials[_present.MaterialId].Icon);
			// The background sprite is chosen by class number, following the same path rule as
			// jewels.
			SetImageFromResource(ImageBackgroundProperty, GetMaterialBackgroundPath() + ((int)_present.MaterialClassType).ToString());
			break;
		case PresentType.Vip:
			Name = GetMainColor() + Language.Bank_Dialog.VipPoints + "[-]";
			// Unlike Loyalty and Valour, the Vip case never sets ShowBorder.
			NotURLImage = true;
			NotURLImagePath = "icon_75_vip_points";
			break;
		case PresentType.Loyalty:
			ShowBorder = true;
			Name = GetMainColor() + Language.Common.PointsOfLoyalty + "[-]";
			NotURLImage = true;
			NotURLImagePath = "loyalnost";
			break;
		case PresentType.Valour:
			ShowBorder = true;
			Name = GetMainColor() + Language.Common.PointsOfValour + "[-]";
			NotURLImage = true;
			NotURLImagePath = "doblest";
			break;
		case PresentType.Jewel:
			ShowBorder = true;
			preffix = "x";
			// Jewel names start without the main colour tag. The Undefined case shows an error
			// text in the simple colour instead of a class name.
			switch (_present.MaterialClassType)
			{
			case MaterialClassType.Legendary:
				Name = (string)Language.Jewellery_Dialog.StoneName[_present.JewelryId] + "[-]\n"+
					colorsHelper.GetLegendaryColor() + "(" + (string)Language.Forge_Dialog.Material_Types[(int)_present.MaterialClassType] + ")";
				break;
			case MaterialClassType.Epic:
				Name =  (string)Language.Jewellery_Dialog.StoneName[_present.JewelryId] + "[-]\n"+
					colorsHelper.GetEpicColor() + "(" + (string)Language.Forge_Dialog.Material_Types[(int)_present.MaterialClassType] + ")";
				break;
			case MaterialClassType.Magic:
				Name =  (string)Language.Jewellery_Dialog.StoneName[_present.JewelryId] + "[-]\n"+
					colorsHelper.GetMagicColor() + "(" + (string)Language.Forge_Dialog.Material_Types[(int)_present.MaterialClassType] + ")";
				break;
			case MaterialClassType.Unusual:
				Name =  (string)Language.Jewellery_Dialog.StoneName[_present.JewelryId] + "[-]\n"+
					colorsHelper.GetUnusualColor() + "(" + (string)Language.Forge_Dialog.Material_Types[(int)_present.MaterialClassType] + ")";
				break;
			case MaterialClassType.Usual:
				Name =  (string)Language.Jewellery_Dialog.StoneName[_present.JewelryId] + "[-]\n"+
					colorsHelper.GetUsualColor() + "(" + (string)Language.Forge_Dialog.Material_Types[(int)_present.MaterialClassType] + ")";
				break;
			case MaterialClassType.Simple:
				Name =  (string)Language.Jewellery_Dialog.StoneName[_present.JewelryId] + "[-]\n"+
					GetSimpleColor() + "(" + (string)Language.Forge_Dialog.Material_Types[(int)_present.MaterialClassType] + ")";
				break;
			case MaterialClassType.Undefined:
				Name =  (string)Language.Jewellery_Dialog.StoneName[_present.JewelryId] + "[-]\n"+
					GetSimpleColor() + "(ERR: MaterialClassType is undifined!)";
				break;
			}
			
			NotURLImage = false;
			
			// When the class value is zero, no icon or background is set. Otherwise the icon is
			// the jewel's icon for that class level, and the background follows the material path
			// rule.
			if (_present.MaterialClassType != 0){
				ImageBackgroundVisible = true;
				SetImage(ImageProperty, CoreBase.Game.Dictionary.Jewels[_present.JewelryId].GetIconByLevel((int)_present.MaterialClassType));
				SetImageFromResource(ImageBackgroundProperty, GetMaterialBackgroundPath() + ((int)_present.MaterialClassType).ToString());
			}
			break;
		// Unknown present types show the enum name as text, with no image or border set.
		default:
			Name = _present.Type.ToString();
			NotURLImage = true;
			break;
		}
		// This runs for every type, including the default case. For example, an item with Value 3
		// gives "x3", while gold gets "+" and its amount formatted by
		// Helper.FormatNumberWithSeparator.
		Value = preffix + Helper.FormatNumberWithSeparator(_present.Value);
		
	}
}
