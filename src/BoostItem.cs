using System;
using System.Collections;
using System.Collections.Generic;
using Data;
using JetBrains.Annotations;
using UnityEngine;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;

public class BoostItem : DynamicControl
{
    #region Constructor

    public BoostItem(BoostType type) : base("BoostItem")
    {
        _type = type;

        Name = GetLocalizedBoostNameText(type);
        Description = GetLocalizedBoostDescriptionText(type);

        UpdateData();
    }

    #endregion

    #region Boosts

    public event ParameterHandler<BoostItem> Repositioned;

    readonly BoostType _type;

    #region Properties

    public Property<string> NameProperty { get; } = new Property<string>();

    public string Name
    {
        get { return NameProperty.GetValue(); }
        set { NameProperty.SetValue(value); }
    }

    public Property<string> DescriptionProperty { get; } = new Property<string>();

    public string Description
    {
        get { return DescriptionProperty.GetValue(); }
        set { DescriptionProperty.SetValue(value); }
    }

    public Property<bool> IsActiveProperty { get; } = new Property<bool>();

    public bool IsActive
    {
        get { return IsActiveProperty.GetValue(); }
        set
        {
            if (value == IsActiveProperty.GetValue()) return;

            IsActiveProperty.SetValue(value);
            InvokeRepositioned();
        }
    }

    public Property<string> ActiveBoostDescriptionProperty { get; } = new Property<string>();

    public string ActiveBoostDescription
    {
        get { return ActiveBoostDescriptionProperty.GetValue(); }
        set { ActiveBoostDescriptionProperty.SetValue(value); }
    }

    public Property<string> ActiveBoostRemainingTimeProperty { get; } = new Property<string>();

    public string ActiveBoostRemainingTime
    {
        get { return ActiveBoostRemainingTimeProperty.GetValue(); }
        set { ActiveBoostRemainingTimeProperty.SetValue(value); }
    }

    public Property<double> TimeSecondsProperty { get; } = new Property<double>();

    public double TimeSeconds
    {
        get { return TimeSecondsProperty.GetValue(); }
        set
        {
            ActiveBoostRemainingTime = Helper.SecondsToString(value);
            TimeSecondsProperty.SetValue(value);
        }
    }

    public Property<float> ActiveBoostProgressProperty { get; } = new Property<float>();

    public float ActiveBoostProgress
    {
        get { return ActiveBoostProgressProperty.GetValue(); }
        set { ActiveBoostProgressProperty.SetValue(value); }
    }

    public Property<Texture2D> IconTextureProperty { get; } = new Property<Texture2D>();

    public Texture2D IconTexture
    {
        get { return IconTextureProperty.GetValue(); }
        set { IconTextureProperty.SetValue(value); }
    }

    public Property<Texture2D> ActiveIconTextureProperty { get; } = new Property<Texture2D>();

    public Texture2D ActiveIconTexture
    {
        get { return ActiveIconTextureProperty.GetValue(); }
        set { ActiveIconTextureProperty.SetValue(value); }
    }

    public Property<string> ItemCountProperty { get; } = new Property<string>();

    public string ItemCount
    {
        get { return ItemCountProperty.GetValue(); }
        set { ItemCountProperty.SetValue(value); }
    }

    public Property<bool> ItemCountVisibleProperty { get; } = new Property<bool>();

    public bool ItemCountVisible
    {
        get { return ItemCountVisibleProperty.GetValue(); }
        set { ItemCountVisibleProperty.SetValue(value); }
    }

    public Property<Vector3> ArrowPositionProperty { get; } = new Property<Vector3>();

    public Vector3 ArrowPosition
    {
        get { return ArrowPositionProperty.GetValue(); }
        set { ArrowPositionProperty.SetValue(value); }
    }

    private static readonly Point ClosedPreferableSize = new Point(750, 159);
    private static readonly Point OpenedPreferableSize = new Point(750, 278);

    public override Point PreferableSize
    {
        get
        {
            if (_preferableSizeController) _preferableSizeController.SetParameter("isActive", IsActive);
            return base.PreferableSize;
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        _filler = IoCSetup.Resolve<IBoostItemHelper>();

        PanelManager.Instance.StartCoroutine(_updateCoroutine = UpdateCoroutine());
        CoreBase.Game.ItemManager.ItemsChanged += ItemsChangedHandler;

        UpdateItemsCounter();

        InitializeEffect();
    }

    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.ItemManager.ItemsChanged -= ItemsChangedHandler;

        if (_updateCoroutine != null)
        {
            PanelManager.Instance.StopCoroutine(_updateCoroutine);
        }

        _updateCoroutine = null;
    }

    #endregion

    #endregion

    #region Effect

    GameObject _effect;
    UIWidget _effectWidget; // Для изменения размера виджета эффекта

    #endregion

    #region EventInvoke methods

    protected virtual void InvokeRepositioned()
    {
        ParameterHandler<BoostItem> handler = Repositioned;
        if (handler != null) handler(this);
    }

    #endregion

    #region Effect events

    protected virtual void InitializeEffect()
    {
        var effectTransform = Instance.gameObject.transform.Find("Effect");
        if (effectTransform != null)
        {
            _effect = effectTransform.gameObject;
        }

        if (_effect != null)
        {
            _effectWidget = _effect.GetComponent<UIWidget>();
        }

        EffectSetActive(false);
    }

    #endregion

    #region External API

    public void BoostUpdated()
    {
        UpdateData();
    }

    #endregion

    #region UI events

    //Открытие окна с выбором предметов для ускорения
    public void OpenItemShop()
    {
        SoundManager.Instance.PlaySoundByName("click_base", false);
        PanelManager.OpenBoostShop(_type);
    }

    public void OnItemOver()
    {
        EffectSetActive(true);
    }

    public void OnItemOut()
    {
        EffectSetActive(false);
    }

    #endregion

    #region Update data

    public virtual void UpdateData()
    {
        if (CoreBase.Game == null || CoreBase.Game.User == null)
        {
            return;
        }

        BoostData boost;
        if (!CoreBase.Game.User.Boosts.TryGetValue(_type, out boost)) //User doesn't have this boost
        {
            IsActive = false;
            return;
        }

        IsActive = true;

        if (_contentVisible)
        {
            UpdateActiveBoostImage();
        }

        ActiveBoostDescription = GetLocalizedActiveBoostDescription(boost);
        TimeSeconds = boost.RemainingTime;
        ActiveBoostProgress = boost.TotalTime != 0 ? 1 - (boost.RemainingTime / boost.TotalTime) : 0;
    }

    protected static string GetLocalizedActiveBoostDescription(BoostData boostData)
    {
        if (boostData.Id == BoostType.TravelTime)
        {
            return Language.Boosts.ActiveBoostsDescription[(int)boostData.Id]; 
        }

        if(Language.Boosts.ActiveBoostsDescription[(int)boostData.Id] != null)
            return string.Format(Language.Boosts.ActiveBoostsDescription[(int)boostData.Id], boostData.Value);
        
        return string.Empty;
    }

    #endregion

    #region Icons

    void UpdateBoostImage()
    {
        BoostTypeInfo dict;

        if (!CoreBase.Game.Dictionary.BoostTypes.TryGetValue(_type, out dict))
        {
            return; // Wrong
        }

        string icon = dict.IconPath;

        SetImage(IconTextureProperty, icon);

        BoostData boost;

        if (CoreBase.Game.User.Boosts.TryGetValue(_type, out boost))
        {
            DictionaryInfo.Item itemInfo;
            if (CoreBase.Game.Dictionary.Items.TryGetValue(boost.BoostItemId, out itemInfo))
            {
                SetImage(ActiveIconTextureProperty, itemInfo.IconURL);
            }
            else
            {
                SetImage(ActiveIconTextureProperty, icon);
            }
        }
        else
        {
            SetImage(ActiveIconTextureProperty, icon);
        }
    }

    protected virtual void UpdateActiveBoostImage()
    {
        BoostData boost;

        if (!CoreBase.Game.User.Boosts.TryGetValue(_type, out boost)) // User doesn't have this boost
        {
            return;
        }

        DictionaryInfo.Item itemInfo;
        if (!CoreBase.Game.Dictionary.Items.TryGetValue(boost.BoostItemId, out itemInfo)) // Wrong
        {
            return;
        }

        SetImage(ActiveIconTextureProperty, itemInfo.IconURL);
    }

    #endregion

    #region Internals

    private void EffectSetActive(bool active)
    {
        if (_effectWidget == null)
        {
            return;
        }

        Point size = IsActive ? OpenedPreferableSize : ClosedPreferableSize;

        _effectWidget.SetDimensions(size.X, size.Y);
        _effectWidget.transform.localPosition = new Vector3(0, -size.Y / 2);

        _effectWidget.enabled = active;
    }

    private IEnumerator _updateCoroutine;

    private IEnumerator UpdateCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            
            if(!IsActive)
                continue;

            UpdateData();
        }
    }

    private static string GetLocalizedBoostNameText(BoostType boostType)
    {
        var text = Language.Boosts.BoostsName[(int)boostType];
        return !string.IsNullOrEmpty(text.Value) ? text.Value : boostType.ToString();
    }

    private static string GetLocalizedBoostDescriptionText(BoostType boostType)
    {
        return Language.Boosts.BoostsDescription[(int)boostType];
    }

    #endregion

    #region Internal callbacks

    private void ItemsChangedHandler(UpdateTypes v1, List<int> v2)
    {
        UpdateItemsCounter();
    }

    private IBoostItemHelper _filler;

    private void UpdateItemsCounter()
    {
        ItemType itemType = DataHelper.BoostTypeToItemType(_type);
        if (itemType == ItemType.None)
        {
            ItemCountVisible = false;
            ArrowPosition = new Vector3(329, 0);
            return;
        }

        int itemsCount = 0;
        foreach (var kvp in CoreBase.Game.User.Items)
        {
            DictionaryInfo.Item itemDict;
            if (!CoreBase.Game.Dictionary.Items.TryGetValue(kvp.Key, out itemDict))
            {
                continue;
            }

            if (itemType != itemDict.Type)
            {
                continue;
            }

            itemsCount += kvp.Value.Count;
        }

        if (itemsCount > 0)
        {
            ArrowPosition = new Vector3(329, -15);
            ItemCountVisible = true;
        }
        else
        {
            ItemCountVisible = false;
            ArrowPosition = new Vector3(329, 0);
        }

        ItemCount = _filler.GetItemCount(itemsCount);
    }

    #endregion

    #region For Backers fix

    Transform _content;
    protected bool _contentVisible;

    public void SetContentVisible(bool visible)
    {
        if (!Instance) return;

        if (!_content) _content = Instance.transform.Find("Caption");
        if (!_content) return; //Wrong

        _content.gameObject.SetActive(visible);

        _contentVisible = visible;

        if (!_contentVisible) return;

        UpdateBoostImage();
        UpdateActiveBoostImage();
    }

    #endregion
}
