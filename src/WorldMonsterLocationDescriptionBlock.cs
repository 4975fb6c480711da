/*
 * Describes a monster location. On creation it plays the opening sound, sets the description and
 * level texts, and looks up the competition monster data for the location's monster and timer ids.
 * When that data exists, it supplies the health progress and the preview image. The detail button
 * passes the data and the current health to MonsterDetailsPanel. Without the data, progress and
 * image stay unset and the button does nothing.
 */
using EZData;

public class WorldMonsterLocationDescriptionBlock : WorldLocationDescriptionBlock
{
	/// <summary>
	/// Null when CompetitionsManager has no entry for this monster and timer id. Both methods check
	/// for that.
	/// </summary>
	private CompetitionMonsterData _competitionMonsterData;

	// генерируем event и свойство
	private readonly Property<bool> _privateInfoBtnVisibleProperty = new Property<bool>();
	private readonly Property<float> _privateProgressValueProperty = new Property<float>();
	private readonly Property<string> _privateProgressStringProperty = new Property<string>();

	public WorldMonsterLocationDescriptionBlock() : base("World/Monsters/MonsterLocationDescriptionBlock")
	{
	}

	public Property<bool> InfoBtnVisibleProperty
	{
		get { return _privateInfoBtnVisibleProperty; }
	}

	public bool InfoBtnVisible
	{
		get { return InfoBtnVisibleProperty.GetValue(); }
		set { InfoBtnVisibleProperty.SetValue(value); }
	}

	public Property<float> ProgressValueProperty
	{
		get { return _privateProgressValueProperty; }
	}

	public float ProgressValue
	{
		get { return ProgressValueProperty.GetValue(); }
		set { ProgressValueProperty.SetValue(value); }
	}

	public Property<string> ProgressStringProperty
	{
		get { return _privateProgressStringProperty; }
	}

	public string ProgressString
	{
		get { return ProgressStringProperty.GetValue(); }
		set { ProgressStringProperty.SetValue(value); }
	}
	// end of event and properties gen

	public void DetailBtnClick()
	{
		if (_competitionMonsterData == null)
			return;
		var data = new PanelData();

		data.Set("names", _competitionMonsterData.Names);
		data.Set("descriptions", _competitionMonsterData.Descriptions);
		data.Set("level", _competitionMonsterData.Level);

		// Current health comes from the location, and the maximum comes from the competition data.
		data.Set("MonsterHealth", Data.WorldLocation.Data.MonsterHealth);
		data.Set("MaxHealth", _competitionMonsterData.MaxHealth);
		data.Set("HitPresents", _competitionMonsterData.MonsterHitPresents);
		PanelManager.Instance.OpenPanel(typeof(MonsterDetailsPanel), data);
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		SoundManager.Instance.PlaySoundByName("open_monster_window", "");
		var locationData = Data.WorldLocation;

		Description = Language.InvadersReport_Dialog.InvadersAttackPlayer;
		Level = string.Format(Language.Locations_Dialog.Level, locationData.Data.Level);
		_competitionMonsterData = CoreBase.Game.CompetitionsManager.GetMonsterInformation(locationData.Data.MonsterId,
			locationData.Data.MonsterTimeId);
		if (_competitionMonsterData != null)
		{
			// Progress is current health over maximum health. The text shows the same ratio times
			// 100, rounded to two decimals and formatted as a percent.
			ProgressValue = (float)(locationData.Data.MonsterHealth / _competitionMonsterData.MaxHealth);
			ProgressString = Helper.FormatPercent(System.Math.Round((locationData.Data.MonsterHealth / _competitionMonsterData.MaxHealth) * 100, 2).ToString());
			
			SetImage(ImageProperty, _competitionMonsterData.PreviewUrl);
		}
	}
}
