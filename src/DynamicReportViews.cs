/*
 * Builds the report blocks that make up a mail message: a header with a caption and an image, a
 * list of resources gained or lost with loot presents, a grid of monster presents, and a grid of
 * received resources. Each block derives from ReportMailBattleBlock and does its work in a
 * CreateControls override. That override first calls the base, then reads Mail, Battle, Loot,
 * Monster or Resources from the base and adds child rows built as HorizontalLayout controls. Items
 * are created through IoCSetup.Resolve with constructor arguments. Data-bound values are EZData
 * properties, exposed both as Property objects and as plain wrappers. The PreferableSize overrides
 * write height parameters to _preferableSizeController before the base computes the size.
 */
using System;
using System.Collections.Generic;
using EZData;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

/// <summary>
/// Header block: picks a localized caption and a header image key from the mail kind, the battle
/// type and the outcome.
/// </summary>
public class ReportMailImage : ReportMailBattleBlock {
    /// <summary>
    /// Receives the header texture that SetImage loads at the end of CreateControls.
    /// </summary>
    private readonly EZData.Property<Texture2D> _privateIconProperty = new EZData.Property<Texture2D>();

    private readonly EZData.Property<string> _privateTextProperty = new EZData.Property<string>();

    public ReportMailImage()
        : base("Image") { }

    public Property<Texture2D> IconProperty
    {
        get
        {
            return this._privateIconProperty;
        }
    }

    public Texture2D Icon
    {
        get
        {
            return this.IconProperty.GetValue();
        }

        set
        {
            this.IconProperty.SetValue(value);
        }
    }

    public Property<string> TextProperty
    {
        get
        {
            return this._privateTextProperty;
        }
    }

    public string Text
    {
        get
        {
            return this.TextProperty.GetValue();
        }

        set
        {
            this.TextProperty.SetValue(value);
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // Image key. It stays empty when no case below matches, and an empty key skips the image
        // load at the end.
        string text = string.Empty;
        // A mail with no battle data counts as a success, so such mails get the success caption
        // and image.
        bool isSuccess = Mail.Battle == null
                         || Mail.Battle.ResultType == BattleResultType.SUCCESS;
        // Alliance mails are classified by AllianceType, other mails by Type. Battle mails then
        // branch again on Battle.Type. An alliance type or battle type not listed leaves both Text
        // and the key unset.
        if (Mail.IsAlliance)
        {
            switch (Mail.AllianceType)
            {
                // Report and invaders-assault alliance mails share the attacker-side cases.
                // DEFENCE and LOOTING are not handled here, so they produce no caption or image.
                case MessageType.ALLIANCE_REPORT:
                case MessageType.INVADERS_ASSAULT:
                    switch (Battle.Type)
                    {
                        case BattleMailType.ATTACK:
                            Text = isSuccess
                                       ? Language.ReportsMoreDetailed_Dialogs.Success
                                       : Language.ReportsMoreDetailed_Dialogs.Fail;
                            text = isSuccess ? "attack_success" : "attack_failed";
                            break;
                        case BattleMailType.SPY:
                            Text = isSuccess
                                       ? Language.Mail_Dialog.SuccessfulEspionage
                                       : Language.Mail_Dialog.UnsuccessfulEspionage;
                            text = isSuccess ? "spy_success" : "spy_failed";
                            break;
                        case BattleMailType.ARMY_MOVE:
                            Text = isSuccess
                                       ? Language.ReportsMoreDetailed_Dialogs.Success
                                       : Language.ReportsMoreDetailed_Dialogs.Fail;
                            text = isSuccess ? "assault_success" : "assault_failed";
                            break;
                        case BattleMailType.ARMY_MOVE_DEFENCE:
                            Text = isSuccess
                                       ? Language.ReportsMoreDetailed_Dialogs.Success
                                       : Language.ReportsMoreDetailed_Dialogs.Fail;
                            text = isSuccess ? "defence_success" : "defence_failed";
                            break;
                    }
                    break;
                // Defend and spy-report alliance mails share the defender-side cases.
                case MessageType.ALLIANCE_DEFEND:
                case MessageType.ALLIANCE_SPY_REPORT:
                    switch (Battle.Type)
                    {
                        // Success shows the defence caption, but failure uses the generic fail
                        // caption.
                        case BattleMailType.DEFENCE:
                            Text = isSuccess ? Language.Mail_Dialog.SuccessfulDefense
                                       : Language.ReportsMoreDetailed_Dialogs.Fail;
                            text = isSuccess ? "defence_success" : "defence_failed";
                            break;
                        case BattleMailType.SPY_DEFENCE:
                            // For the defending side, success means the enemy spy was detected.
                            Text = isSuccess
                                       ? Language.Mail_Dialog.ClansBattleSpyDetected
                                       : Language.Mail_Dialog.EnemySuccessfullyConductedEspionage;
                            text = isSuccess ? "spy_success" : "spy_failed";
                            break;
                        case BattleMailType.ARMY_MOVE:
                            Text = isSuccess
                                       ? Language.ReportsMoreDetailed_Dialogs.Success
                                       : Language.ReportsMoreDetailed_Dialogs.Fail;
                            text = isSuccess ? "assault_success" : "assault_failed";
                            break;
                        case BattleMailType.ARMY_MOVE_DEFENCE:
                            Text = isSuccess
                                       ? Language.ReportsMoreDetailed_Dialogs.Success
                                       : Language.ReportsMoreDetailed_Dialogs.Fail;
                            text = isSuccess ? "defence_success" : "defence_failed";
                            break;
                    }
                    break;
            }
        }
        else
        {
            switch (Mail.Type)
            {
                case MailType.BATTLE:
                    switch (Battle.Type)
                    {
                        case BattleMailType.ATTACK:
                            Text = isSuccess ? Language.ReportsMoreDetailed_Dialogs.Success
                                       : Language.ReportsMoreDetailed_Dialogs.Fail;
                            text = isSuccess ? "attack_success" : "attack_failed";
                            break;
                        case BattleMailType.DEFENCE:
                            Text = isSuccess ? Language.Mail_Dialog.SuccessfulDefense
                                       : Language.ReportsMoreDetailed_Dialogs.Fail;
                            text = isSuccess ? "defence_success" : "defence_failed";
                            break;
                        case BattleMailType.SPY:
                            Text = isSuccess
                                       ? Language.Mail_Dialog.SuccessfulEspionage
                                       : Language.Mail_Dialog.UnsuccessfulEspionage;
                            text = isSuccess ? "spy_success" : "spy_failed";
                            break;
                        case BattleMailType.SPY_DEFENCE:
                            Text = isSuccess
                                       ? Language.Mail_Dialog.YouExposedEspionage
                                       : Language.Mail_Dialog.EnemySuccessfullyConductedEspionage;
                            text = isSuccess ? "spy_success" : "spy_failed";
                            break;
                        // Looting is always shown as a success and ignores isSuccess.
                        case BattleMailType.LOOTING:
                            Text = Language.Mail_Dialog.SuccessfulCollectionOfResources;
                            text = "loot_success";
                            break;
                        case BattleMailType.ARMY_MOVE:
                            Text = isSuccess
                                       ? Language.ReportsMoreDetailed_Dialogs.Success
                                       : Language.ReportsMoreDetailed_Dialogs.Fail;
                            text = isSuccess ? "assault_success" : "assault_failed";
                            break;
                        case BattleMailType.ARMY_MOVE_DEFENCE:
                            Text = isSuccess
                                       ? Language.ReportsMoreDetailed_Dialogs.Success
                                       : Language.ReportsMoreDetailed_Dialogs.Fail;
                            text = isSuccess ? "defence_success" : "defence_failed";
                            break;
                    }
                    break;
                case MailType.REINFORCE:
                    // Without reinforce data the method returns before any caption or image is
                    // set.
                    if (Mail.Reinforce == null)
                    {
                        return;
                    }
                    // INCOMING selects the arrival caption and image. Any other direction selects
                    // the withdrawal pair.
                    Text = Mail.Reinforce.Direction == ReinforceDirection.INCOMING
                               ? Language.Mail_Dialog.ArrivedReinforcements
                               : Language.Mail_Dialog.YouHaveBeenLeftByReinforcements;
                    text = Mail.Reinforce.Direction == ReinforceDirection.INCOMING
                               ? "reinforcement_come"
                               : "reinforcement_withdraw";
                    break;
                // These three mail types always render as failures, whatever their contents.
                case MailType.ATTACK_FAILED:
                    Text = Language.Mail_Dialog.UnsuccessfulAttack;
                    text = "attack_failed";
                    break;
                case MailType.ARMY_MOVE_FAILED:
                    Text = Language.Mail_Dialog.UnsuccessfulOnslaught;
                    text = "assault_failed";
                    break;
                case MailType.SPY:
                    Text = Language.Mail_Dialog.UnsuccessfulEspionage;
                    text = "spy_failed";
                    break;
                case MailType.LOOT:
                    // The harvest counts as failed only when all three hold: the loot is at a gold
                    // location, no gold was taken, and the march completed. For example, a gold
                    // location with Gold 0 but MarchCompleted false still shows the success
                    // caption.
                    if (IsGoldLocation() && Mail.Loot.Gold == 0 && Mail.Loot.MarchCompleted)
                    {
                        Text = Language.Mail_Dialog.UnsuccessfulGoldHarvest;
                        text = "loot_failed";
                    }
                    else
                    {
                        Text = Language.Mail_Dialog.SuccessfulCollectionOfResources;
                        text = "loot_success";
                    }
                    break;
                case MailType.RESOURCES_COME:
                    Text = Language.Mail_Dialog.ResourcesReceived;
                    text = "resources_come";
                    break;
                case MailType.INVADERS:
                    // Damage dealt as a percentage of the monster's maximum health, rounded up and
                    // capped at 100. Only exactly zero counts as a miss.
                    double damage =
                        Math.Ceiling(Monster.Damage / Monster.DictionaryInfo.MaxHealth * 100);
                    if (damage > 100)
                    {
                        damage = 100;
                    }
                    if (damage == 0)
                    {
                        Text = Language.ReportsMoreDetailed_Dialogs.Fail;
                        text = "attack_failed";
                    }
                    else
                    {
                        // A monster whose remaining health is at or below zero gets the destroyed
                        // caption, and a damaged one gets the generic success caption. Both use
                        // the same image.
                        Text =
                            Mail.Monster.MonsterHealth - Mail.Monster.Damage <= 0
                                ? Language.InvadersReport_Dialog.InvadersDestroyed
                                : Language.ReportsMoreDetailed_Dialogs.Success;
                        text = "attack_monster_success";
                    }
                    break;
                case MailType.INVADERS_ASSAULT:
                    Text = Language.ReportsMoreDetailed_Dialogs.Fail;
                    text = "attack_failed";
                    break;
                case MailType.INVADERS_LOOTING:
                    Text = Language.ReportsMoreDetailed_Dialogs.Fail;
                    text = "attack_failed";
                    break;
                default:
                    // Unknown mail types show the raw type name as the caption and load no image.
                    Text = "UNKNOWN: " + Mail.Type;
                    text = string.Empty;
                    break;
            }
        }
        if (!string.IsNullOrEmpty(text))
        {
            // The key maps to a bundle path; for example "spy_failed" becomes
            // "resources/mail_headers/spy_failed.unity3d".
            SetImage(this.IconProperty, "resources/mail_headers/" + text + ".unity3d", false);
        }
    }

    /// <summary>
    /// False for a missing mail or a non-loot mail. Otherwise the result depends on the type of the
    /// user's location.
    /// </summary>
    private bool IsGoldLocation()
    {
        return Mail != null && Mail.Type == MailType.LOOT
               && DataHelper.IsGoldLocation(Mail.User.Location.Type);
    }
}

/// <summary>
/// Shows the presents of Monster.Presents as centered rows of up to five items.
/// </summary>
public class ReportMailMonsterPresents : ReportMailBattleBlock {
    public ReportMailMonsterPresents(string prefab = "ResourceGain")
        : base(prefab) { }

    /// <summary>
    /// Child rows are placed under the prefab's "content" child rather than under the root.
    /// </summary>
    public override Transform ContentTransform
    {
        get
        {
            return Instance.transform.Find("content");
        }
    }

    /// <summary>
    /// Reserves no message height and no extra height, unlike the resource gain block, which adds
    /// 10.
    /// </summary>
    public override Point PreferableSize
    {
        get
        {
            _preferableSizeController.SetParameter("messageHeight", 0);
            _preferableSizeController.SetParameter("additionalHeight", 0);
            return base.PreferableSize;
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        ActionText = Language.ReportsMoreDetailed_Dialogs.Trophies;
        Data.ArrayData<Data.PresentData> presents = Monster.Presents;
        // Counts the items in the current row. When it reaches five, a new row is started; for
        // example, 12 presents give rows of 5, 5 and 2.
        int count = 0;
        // One row is always created, even when there are no presents.
        HorizontalLayout presentsLayout = CreateLine();
        for (int i = 0; i < presents.Count; i++)
        {
            if (count >= 5)
            {
                presentsLayout = CreateLine();
                count = 0;
            }
            // Each present item is built by the container from its present data.
            presentsLayout.AddChild(IoCSetup.Resolve<ReportPresentItem>(presents[i]));
            count++;
        }
    }

    /// <summary>
    /// The row is added to this block before it is returned, so rows stack in creation order.
    /// </summary>
    private HorizontalLayout CreateLine()
    {
        var line = new HorizontalLayout(HorizontalAnchor.Center, "LayoutControl");
        AddChild(line);
        return line;
    }
}

/// <summary>
/// Lists the resources a battle or loot mail gained or lost, two per row, then any loot presents.
/// It can also show a message when a gold harvest fails.
/// </summary>
public class ReportMailResourceGain : ReportMailBattleBlock {
    /// <summary>
    /// Set to true only when the gold harvest failed, together with Message.
    /// </summary>
    private readonly EZData.Property<bool> _privateShowMessageProperty = new EZData.Property<bool>();

    private readonly EZData.Property<string> _privateMessageProperty = new EZData.Property<string>();

    public ReportMailResourceGain()
        : base("ResourceGain") { }

    public Property<bool> ShowMessageProperty
    {
        get
        {
            return this._privateShowMessageProperty;
        }
    }

    public bool ShowMessage
    {
        get
        {
            return this.ShowMessageProperty.GetValue();
        }

        set
        {
            this.ShowMessageProperty.SetValue(value);
        }
    }

    public Property<string> MessageProperty
    {
        get
        {
            return this._privateMessageProperty;
        }
    }

    public string Message
    {
        get
        {
            return this.MessageProperty.GetValue();
        }

        set
        {
            this.MessageProperty.SetValue(value);
        }
    }

    public override Transform ContentTransform
    {
        get
        {
            return Instance.transform.Find("content");
        }
    }

    /// <summary>
    /// Reading this property has a side effect. When a gold harvest failed, it moves the content
    /// down below the message label. For example, a label 40 high gives a content y of -75 - 40 =
    /// -115 with the base offset, and messageHeight 40. It uses the same three-part check as the
    /// header block.
    /// </summary>
    public override Point PreferableSize
    {
        get
        {
            int messageSize = 0;
            if (Mail.Type == MailType.LOOT && DataHelper.IsGoldLocation(Mail.User.Location.Type)
                && Mail.Loot.Gold == 0 && Mail.Loot.MarchCompleted)
            {
                Transform goldMessage = Instance.transform.Find("Message");
                var label = goldMessage.GetComponent<UILabel>();
                messageSize = Mathf.RoundToInt(label.localSize.y);
                Vector3 contentPosition = ContentTransform.localPosition;
                contentPosition.y = -GetGoldOffset() - messageSize;
                ContentTransform.localPosition = contentPosition;
            }
            _preferableSizeController.SetParameter("messageHeight", messageSize);
            // A fixed 10 of extra height is always reserved here.
            _preferableSizeController.SetParameter("additionalHeight", 10);
            return base.PreferableSize;
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // The current row. It is null until the first item, and a new row starts once the current
        // one holds two children.
        DynamicControl lastLayout = null;
        Dictionary<ResourceType, int> resources;
        Data.ArrayData<Data.PresentData> presents = null;
        // Alliance and battle mails take their resources from Battle. The caption is Losses for a
        // failed defence, Results for spying and Trophies otherwise.
        if (Mail.IsAlliance || Mail.Type == MailType.BATTLE)
        {
            if ((Battle.Type == BattleMailType.DEFENCE || Battle.Type == BattleMailType.ARMY_MOVE_DEFENCE)
                && Battle.ResultType == BattleResultType.FAIL)
            {
                ActionText = Language.ReportsMoreDetailed_Dialogs.Losses;
            }
            else
            {
                ActionText = Battle.Type == BattleMailType.SPY
                                 ? Language.ReportsMoreDetailed_Dialogs.Results
                                 : Language.ReportsMoreDetailed_Dialogs.Trophies;
            }
            resources = Battle.Resources.Resources;
        }
        else if (Mail.Type == MailType.LOOT)
        {
            ActionText = Language.ReportsMoreDetailed_Dialogs.Trophies;
            // Loot resources may be null. In that case only the gold-location branch below can add
            // an item.
            resources = Loot.Resources != null ? Loot.Resources.Resources : null;
            presents = Loot.Attacker.Presents;
            if (DataHelper.IsGoldLocation(Mail.User.Location.Type) && Mail.Loot.Gold == 0
                && Mail.Loot.MarchCompleted)
            {
                Message = Language.MailMoreDetailed_Dialogs.YourArmyNotEnoughToHarvestGold;
                ShowMessage = true;
            }
        }
        else
        {
            // Other mail types add nothing beyond the base controls.
            CoreBase.LogWarning("Unknown mail type " + Mail.Type);
            return;
        }

        if (resources != null)
        {
            foreach (KeyValuePair<ResourceType, int> resource in resources)
            {
                // Items fill rows two at a time; for example, five resources give rows of 2, 2 and
                // 1.
                if (lastLayout == null || lastLayout.ChildCount >= 2)
                {
                    lastLayout = CreateHorizontalLayout();
                }
                // The value is formatted once, then may get a sign prefix.
                string stringValue =
                    Helper.FormatNumberWithSeparator(resource.Value, 0, ",", false);
                string value = stringValue;
                // With battle data, attacker-side types get "+". Defence types get "-" only when
                // the defence failed. Zero amounts and other types stay unsigned. Without battle
                // data, as in loot mails, the value always gets "+".
                if (Battle != null)
                {
                    if (resource.Value != 0)
                    {
                        switch (Battle.Type)
                        {
                            case BattleMailType.ATTACK:
                            case BattleMailType.LOOTING:
                            case BattleMailType.ARMY_MOVE:
                                value = "+" + stringValue;
                                break;
                            case BattleMailType.DEFENCE:
                            case BattleMailType.ARMY_MOVE_DEFENCE:
                                if (Battle.ResultType == BattleResultType.FAIL)
                                {
                                    value = "-" + stringValue;
                                }
                                break;
                        }
                    }
                }
                else
                {
                    value = "+" + stringValue;
                }
                var gainItem =
                    IoCSetup.Resolve<ReportMailResourceGainItem>(resource.Key, value);
                lastLayout.AddChild(gainItem);
            }
        }
        else if (Mail.Type == MailType.LOOT && DataHelper.IsGoldLocation(Mail.User.Location.Type))
        {
            lastLayout = CreateHorizontalLayout();
            string value = "+" + Helper.FormatNumberWithSeparator(Loot.Gold, 0, ",", false);
            var gainItem = IoCSetup.Resolve<ReportMailResourceGainItem>(
                ResourceType.GOLD,
                value);
            lastLayout.AddChild(gainItem);
            AddEmptyItemForGold(lastLayout);
        }

        if (presents != null)
        {
            // Presents continue filling the current row. These rows are built directly rather than
            // through CreateHorizontalLayout, so overriding that hook does not affect them.
            for (int i = 0; i < presents.Count; i++)
            {
                if (lastLayout == null || lastLayout.ChildCount >= 2)
                {
                    lastLayout = AddChild(
                        new HorizontalLayout(
                            HorizontalAnchor.Center,
                            "LayoutControl"));
                }

                var gainItem = IoCSetup.Resolve<ReportMailGainItem>(presents[i]);
                lastLayout.AddChild(gainItem);
            }
        }

        // If the last row holds a single item, a spacer fills its second slot. Nothing happens
        // when no row was created.
        AddBottomSpacing(lastLayout);
        // Refreshes the layout after all children are added.
        Update();
    }

    /// <summary>
    /// Virtual so subclasses can change the padding; null or full rows are left alone.
    /// </summary>
    protected virtual void AddBottomSpacing(DynamicControl h)
    {
        if (h != null && h.ChildCount < 2)
        {
            h.AddChild(new SpacingControl(0, 2));
        }
    }

    /// <summary>
    /// Default row factory for resource items; the row is added to this block before it is
    /// returned.
    /// </summary>
    protected virtual DynamicControl CreateHorizontalLayout()
    {
        return AddChild(new HorizontalLayout(HorizontalAnchor.Center, "LayoutControl"));
    }

    /// <summary>
    /// Left empty here; the gold-only branch calls it so subclasses can pad the single gold row.
    /// </summary>
    protected virtual void AddEmptyItemForGold(DynamicControl h)
    {
    }

    protected virtual void AddHorizontalSpacing(DynamicControl l)
    {
    }

    /// <summary>
    /// Vertical offset of the content when the gold message is shown, before the message height is
    /// subtracted.
    /// </summary>
    protected virtual int GetGoldOffset()
    {
        return 75;
    }
}

/// <summary>
/// A single resource cell showing an icon, a localized name and a value string that the caller has
/// already formatted.
/// </summary>
public class ReportMailResourceGainItem : DynamicControl {
    protected readonly ResourceType _resourceType;

    /// <summary>
    /// Shown unchanged, including any "+" or "-" prefix the caller added.
    /// </summary>
    protected readonly string _value;

    private readonly EZData.Property<Texture2D> _privateImageProperty = new EZData.Property<Texture2D>();

    private readonly EZData.Property<string> _privateNameProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateValueProperty = new EZData.Property<string>();

    /// <summary>
    /// True only when the item has no texture and instead names an image by path in
    /// NotURLImagePath.
    /// </summary>
    private readonly EZData.Property<bool> _privateNotURLImageProperty = new EZData.Property<bool>();

    private readonly EZData.Property<string> _privateNotURLImagePathProperty = new EZData.Property<string>();

    public ReportMailResourceGainItem(ResourceType resourceType, string value)
        : base("Mail/Report/Block/ResourceGainItem")
    {
        this._resourceType = resourceType;
        this._value = value;
    }

    public Property<Texture2D> ImageProperty
    {
        get
        {
            return this._privateImageProperty;
        }
    }

    public Texture2D Image
    {
        get
        {
            return this.ImageProperty.GetValue();
        }

        set
        {
            this.ImageProperty.SetValue(value);
        }
    }

    public Property<string> NameProperty
    {
        get
        {
            return this._privateNameProperty;
        }
    }

    public string Name
    {
        get
        {
            return this.NameProperty.GetValue();
        }

        set
        {
            this.NameProperty.SetValue(value);
        }
    }

    public Property<string> ValueProperty
    {
        get
        {
            return this._privateValueProperty;
        }
    }

    public string Value
    {
        get
        {
            return this.ValueProperty.GetValue();
        }

        set
        {
            this.ValueProperty.SetValue(value);
        }
    }

    public Property<bool> NotURLImageProperty
    {
        get
        {
            return this._privateNotURLImageProperty;
        }
    }

    public bool NotURLImage
    {
        get
        {
            return this.NotURLImageProperty.GetValue();
        }

        set
        {
            this.NotURLImageProperty.SetValue(value);
        }
    }

    public Property<string> NotURLImagePathProperty
    {
        get
        {
            return this._privateNotURLImagePathProperty;
        }
    }

    public string NotURLImagePath
    {
        get
        {
            return this.NotURLImagePathProperty.GetValue();
        }

        set
        {
            this.NotURLImagePathProperty.SetValue(value);
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        InitResourceInfo();
    }

    /// <summary>
    /// Five resource types load their market texture. Any other type, including GOLD, falls to the
    /// default case and is shown as gold by path; for example, ResourceType.GOLD sets NotURLImage
    /// to true and the path to "resource_gold".
    /// </summary>
    protected virtual void InitResourceInfo()
    {
        IsFlexibleWidth = true;
        // Reset before the switch so that only the default case turns it on.
        NotURLImage = false;
        switch (_resourceType)
        {
            case ResourceType.FOOD:
                SetImageFromResource(ImageProperty, "market/market_food");
                Name = Language.Common.Food;
                break;
            case ResourceType.WOOD:
                SetImageFromResource(ImageProperty, "market/market_wood");
                Name = Language.Common.Wood;
                break;
            case ResourceType.METAL:
                SetImageFromResource(ImageProperty, "market/market_metal");
                Name = Language.Common.Metal;
                break;
            case ResourceType.STONE:
                SetImageFromResource(ImageProperty, "market/market_stone");
                Name = Language.Common.Stone;
                break;
            case ResourceType.SILVER:
                SetImageFromResource(ImageProperty, "market/market_silver");
                Name = Language.Common.Silver;
                break;
            default:
                NotURLImage = true;
                NotURLImagePath = "resource_gold";
                Name = Language.Common.Gold;
                break;
        }
        // Copied last, after the icon and name are set.
        Value = _value;
    }
}

/// <summary>
/// Lists the resources received by a RESOURCES_COME mail, in centered rows.
/// </summary>
public class ReportMailResourcesCome : ReportMailBattleBlock {
    /// <summary>
    /// Maximum items per row.
    /// </summary>
    private int _linesCount = 3;

    public ReportMailResourcesCome(string prefab = "ResourceGain")
        : base(prefab) { }

    public override Transform ContentTransform
    {
        get
        {
            return Instance.transform.Find("content");
        }
    }

    public override Point PreferableSize
    {
        get
        {
            _preferableSizeController.SetParameter("messageHeight", 0);
            _preferableSizeController.SetParameter("additionalHeight", 0);
            return base.PreferableSize;
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        Dictionary<ResourceType, int> resources;
        // Any other mail type logs a warning and adds nothing beyond the base controls.
        if (Mail.Type == MailType.RESOURCES_COME)
        {
            ActionText = Language.ReportsMoreDetailed_Dialogs.Gained;
            resources = Resources.Resources.Resources;
        }
        else
        {
            CoreBase.LogWarning("Wrong mail type " + Mail.Type);
            return;
        }
        // For example, seven resources give rows of 3, 3 and 1. One row is created even when the
        // dictionary is empty.
        int count = 0;
        HorizontalLayout resourcesLayout = CreateLine();
        foreach (KeyValuePair<ResourceType, int> resource in resources)
        {
            if (count >= _linesCount)
            {
                resourcesLayout = CreateLine();
                count = 0;
            }
            // Unlike the gain item, this item gets the raw integer amount rather than a formatted
            // string.
            resourcesLayout.AddChild(
                IoCSetup.Resolve<ReportPresentItem>(resource.Key, resource.Value));
            count++;
        }
    }

    /// <summary>
    /// Adds the row to this block before returning it, so rows stack in creation order.
    /// </summary>
    private HorizontalLayout CreateLine()
    {
        var line = new HorizontalLayout(HorizontalAnchor.Center, "LayoutControl");
        AddChild(line);
        return line;
    }
}
