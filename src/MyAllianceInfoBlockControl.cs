/*
 * Summary block for the player's own alliance, showing name with tag, leader, power, member count
 * and crest, all read from CoreBase.Game.User.Alliance. CreateControls fills the fixed captions
 * once, fills the values through UpdateView, and then subscribes to AllianceChanged; Clean removes
 * that subscription. Only Update-type changes refresh the values, which are re-read in full each
 * time.
 */
using UnityEngine;

public class MyAllianceInfoBlockControl : AllianceItemWithCrest
{
	/// <summary>
	/// Each caption and value is an EZData string property bound to the view, paired with a plain
	/// accessor below.
	/// </summary>
	private readonly EZData.Property<string> _privateAllianceNameProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateLeaderCaptionProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateLeaderValueProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privatePowerCaptionProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privatePowerValueProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateMembersValueProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateMembersCaptionProperty = new EZData.Property<string>();
	
	public MyAllianceInfoBlockControl()
		: base("AlliancePanel/MyAllianceInfoBlockControl")
	{

	}
	
	public EZData.Property<string> AllianceNameProperty { get { return this._privateAllianceNameProperty; } }
	
	public string AllianceName
	{
		get
		{
			return this.AllianceNameProperty.GetValue();
		}
		
		set
		{
			this.AllianceNameProperty.SetValue(value);
		}
	}
	
	public EZData.Property<string> LeaderCaptionProperty { get { return this._privateLeaderCaptionProperty; } }
	
	public string LeaderCaption
	{
		get
		{
			return this.LeaderCaptionProperty.GetValue();
		}
		
		set
		{
			this.LeaderCaptionProperty.SetValue(value);
		}
	}
	
	public EZData.Property<string> LeaderValueProperty { get { return this._privateLeaderValueProperty; } }
	
	public string LeaderValue
	{
		get
		{
			return this.LeaderValueProperty.GetValue();
		}
		
		set
		{
			this.LeaderValueProperty.SetValue(value);
		}
	}
	
	public EZData.Property<string> PowerCaptionProperty { get { return this._privatePowerCaptionProperty; } }
	
	public string PowerCaption
	{
		get
		{
			return this.PowerCaptionProperty.GetValue();
		}
		
		set
		{
			this.PowerCaptionProperty.SetValue(value);
		}
	}
	
	public EZData.Property<string> PowerValueProperty { get { return this._privatePowerValueProperty; } }
	
	public string PowerValue
	{
		get
		{
			return this.PowerValueProperty.GetValue();
		}
		
		set
		{
			this.PowerValueProperty.SetValue(value);
		}
	}
	
	public EZData.Property<string> MembersValueProperty { get { return this._privateMembersValueProperty; } }
	
	public string MembersValue
	{
		get
		{
			return this.MembersValueProperty.GetValue();
		}
		
		set
		{
			this.MembersValueProperty.SetValue(value);
		}
	}
	
	public EZData.Property<string> MembersCaptionProperty { get { return this._privateMembersCaptionProperty; } }
	
	public string MembersCaption
	{
		get
		{
			return this.MembersCaptionProperty.GetValue();
		}
		
		set
		{
			this.MembersCaptionProperty.SetValue(value);
		}
	}

	/// <summary>
	/// The unsubscribe matches the subscription in CreateControls, so a cleaned block no longer
	/// reacts to alliance changes.
	/// </summary>
	public override void Clean()
	{
		base.Clean();
		CoreBase.Game.AllianceManager.AllianceChanged -= AllianceChanged;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		LeaderCaption = Language.Alliance_PlayerNotIn_Dialog.Leader;
		PowerCaption = Language.Alliance_PlayerNotIn_Dialog.Power;
		MembersCaption = Language.Alliance_PlayerNotIn_Dialog.Participants;
		// Values are filled before subscribing, so the first view does not wait for an event.
		UpdateView();
		CoreBase.Game.AllianceManager.AllianceChanged += AllianceChanged;
	}

	/// <summary>
	/// Rebuilds every value from the current alliance data, then calls Update so the text and crest
	/// changes take effect.
	/// </summary>
	private void UpdateView()
	{
		// A tag "ABC" and name "North" show as "[ABC] North".
		AllianceName = "[" + CoreBase.Game.User.Alliance.Tag + "] " + CoreBase.Game.User.Alliance.Name;
		LeaderValue = DataHelper.GetUserName(CoreBase.Game.User.Alliance.Leader);
		// Power is formatted by the helper with 0 and "," as the separator arguments.
		PowerValue = Helper.FormatNumberWithSeparator(CoreBase.Game.User.Alliance.Power, 0, ",", false);
		MembersValue = CoreBase.Game.User.Alliance.MembersCount.ToString();
		InitCrest(CoreBase.Game.User.Alliance.Gerb);
		Update();
	}

	private void AllianceChanged( UpdateTypes type )
	{
		// Other change types leave the view as it is.
		if (type == UpdateTypes.Update)
		{
			UpdateView();
		}
	}
}
