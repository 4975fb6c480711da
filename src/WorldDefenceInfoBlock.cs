/*
 * Block shown for a shielded city. The message depends on whether the location belongs to the
 * player, and the image is the CityShield boost icon. DetailBtnClick asks for the owner's
 * statistics. A one-shot handler then opens the enemy player panel, but only if this block's
 * parent panel is still the active one. Clean drops any pending subscription.
 */
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using Data;

using UnityEngine;

public class WorldDefenceInfoBlock : DialogControl
{
    #region Properties
    readonly Property<string> _privateInformationTextProperty = new Property<string>();
    public Property<string> InformationTextProperty
    {
        get { return _privateInformationTextProperty; }
    }
    public string InformationText
    {
        get { return InformationTextProperty.GetValue(); }
        set { InformationTextProperty.SetValue(value); }
    }

    readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();
    public Property<Texture2D> ImageProperty
    {
        get { return _privateImageProperty; }
    }
    public Texture2D Image
    {
        get { return ImageProperty.GetValue(); }
        set { ImageProperty.SetValue(value); }
    }
    #endregion

    public WorldDefenceInfoBlock()
        : base("World/DefenceInfoBlock")
    {
    }

    #region Event handlers
    public void DetailBtnClick()
    {
        // Removing before adding keeps a single subscription however often the button is clicked.
        CoreBase.Game.EnemyManager.StatisticReceived -= EnemyManager_StatisticReceived;
        CoreBase.Game.EnemyManager.StatisticReceived += EnemyManager_StatisticReceived;
        CoreBase.Game.EnemyManager.RequestStatistic(Data.WorldLocation.Data.User.Id);
    }
    #endregion

    #region Private methods

    protected override void CreateControls()
    {
        base.CreateControls();

        InformationText = Data.WorldLocation.IsMyLocation
                         ? Language.Locations_Dialog.InCityRunsPeaceTreatyAttackOrEspionageIsImpossible
                         : Language.Locations_Dialog.OtherPlayerCityActiveShield;

        var shieldBoost = CoreBase.Game.Dictionary.BoostTypes[BoostType.CityShield].IconPath;
        SetImage(ImageProperty, shieldBoost, false);
    }

    public override void Clean()
    {
        base.Clean();

        CoreBase.Game.EnemyManager.StatisticReceived -= EnemyManager_StatisticReceived;
    }

    #endregion

    private void EnemyManager_StatisticReceived(UserStatistic v)
    {
        // Unsubscribes first, so the handler fires at most once per request.
        CoreBase.Game.EnemyManager.StatisticReceived -= EnemyManager_StatisticReceived;

        // If another panel became active while the request was in flight, the result is dropped.
        if (PanelManager.Instance.ActivePanel == ParentPanel)
        {
            var data = new PanelData();
            data.Set("user", v);
            // The panel type comes from IoCSetup, and the statistic is handed over under the key
            // "user".
            PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<EnemyPlayerPanel>(), data);
        }
    }
}
