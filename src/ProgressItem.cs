/*
 * Base data context for one timed action in the progress panel. Creating it subscribes to
 * PanelManager's per-frame event, and each frame it recomputes the remaining-time text, the
 * progress fraction and the boost and help flags from its TimerData. When the timer reaches zero
 * it unsubscribes and raises Finished. Subclasses override the empty action methods and
 * IsHelpAvailable, and any owner dropping an item early must call Clean to stop the frame updates.
 */
using EZData;
using System;
using UnityEngine;
using Data;

/// <summary>
/// Любой элемент, отображаемый на панели прогресса
/// </summary>
public class ProgressItem : EZData.Context {

    /// <summary>
    /// Следить за возможностью быстрого ускорения
    /// </summary>
    protected bool _checkFreeAcceleration;
    /// <summary>
    /// Событие, происходящее, когда заканчивается действие
    /// </summary>
    public event ParameterHandler<ProgressItem> Finished;
    /// <summary>
    /// Таймер
    /// </summary>
    public TimerData TimerData { get; protected set; }

    /// <summary>
    /// Название события
    /// </summary>
    private readonly Property<string> _privateActionNameProperty = new Property<string>();

    /// <summary>
    /// Each value is held in a Property so bound UI elements follow its changes; the plain property
    /// below reads and writes through it.
    /// </summary>
    public Property<string> ActionNameProperty {
        get {
            return _privateActionNameProperty;
        }
    }

    public string ActionName {
        get {
            return ActionNameProperty.GetValue();
        }
        set {
            ActionNameProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Время до окончания
    /// </summary>
    private readonly Property<string> _privateRemainingTimeProperty = new Property<string>();

    public Property<string> RemainingTimeProperty {
        get {
            return _privateRemainingTimeProperty;
        }
    }

    public string RemainingTime {
        get {
            return RemainingTimeProperty.GetValue();
        }
        set {
            RemainingTimeProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Прогресс активности дейсвия
    /// </summary>
    private readonly Property<float> _privateProgressProperty = new Property<float>();

    public Property<float> ProgressProperty {
        get {
            return _privateProgressProperty;
        }
    }

    public float Progress {
        get {
            return ProgressProperty.GetValue();
        }
        set {
            ProgressProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Быстрый ли бугст ускорения
    /// </summary>
    private readonly Property<bool> _privateFreeBoostEnabledProperty = new Property<bool>();

    public Property<bool> FreeBoostEnabledProperty {
        get {
            return _privateFreeBoostEnabledProperty;
        }
    }

    public bool FreeBoostEnabled {
        get {
            return FreeBoostEnabledProperty.GetValue();
        }
        set {
            FreeBoostEnabledProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Доступна ли помощь
    /// </summary>
    private readonly Property<bool> _privateHelpEnabledProperty = new Property<bool>();

    public Property<bool> HelpEnabledProperty {
        get {
            return _privateHelpEnabledProperty;
        }
    }

    public bool HelpEnabled {
        get {
            return HelpEnabledProperty.GetValue();
        }
        set {
            HelpEnabledProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Кнопка бугста
    /// </summary>
    private readonly Property<GameObject> _privateFreeBoostGameObjectProperty = new Property<GameObject>();

    public Property<GameObject> FreeBoostGameObjectProperty {
        get {
            return _privateFreeBoostGameObjectProperty;
        }
    }

    public GameObject FreeBoostGameObject {
        get {
            return FreeBoostGameObjectProperty.GetValue();
        }
        set {
            FreeBoostGameObjectProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Включен ли эффект нажатия
    /// </summary>
    private readonly Property<bool> _privateClickEffectEnableProperty = new Property<bool>();

    public Property<bool> ClickEffectEnableProperty {
        get {
            return _privateClickEffectEnableProperty;
        }
    }

    public bool ClickEffectEnable {
        get {
            return ClickEffectEnableProperty.GetValue();
        }
        set {
            ClickEffectEnableProperty.SetValue(value);
        }
    }

    /// <summary>
    /// The frame subscription made here stays active until Clean or Finish runs.
    /// </summary>
    public ProgressItem(TimerData timerData) {
        TimerData = timerData;
        PanelManager.Instance.FrameUpdate += FrameUpdateHandler;
    }

    /// <summary>
    /// Ускорять
    /// </summary>
    public virtual void Accelerate() { }
    /// <summary>
    /// Ускорить бесплатно
    /// </summary>
    public void FreeAccelerate() { 
        // The free speed-up runs only when the timer allows it; subclasses put the actual work in
        // FreeAccelerateInternal.
        if (!TimerData.FreeAccelerateDisabled()) { 
            FreeAccelerateInternal(); 
        } 
    }

    protected virtual void FreeAccelerateInternal() { }

    /// <summary>
    /// Клик по иконке
    /// </summary>
    public virtual void IconClick() { }
    /// <summary>
    /// Помощь по завершению
    /// </summary>
    public virtual void HelpProcess() { }
    /// <summary>
    /// Начало нажатия
    /// </summary>
    public virtual void PressStart() { 
        // Press start and end switch the click effect flag on and off for the bound view.
        ClickEffectEnable = true; 
    }
    /// <summary>
    /// Конец нажатия
    /// </summary>
    public virtual void PressEnd() { 
        ClickEffectEnable = false; 
    }
    /// <summary>
    /// Можно ли попросить о помощи
    /// </summary>
    protected virtual bool Helpable { get { return false; } }
    /// <summary>
    /// Завершение работы
    /// </summary>
    public virtual void Clean() {
        // Overrides should call this base version so the frame subscription is removed.
        PanelManager.Instance.FrameUpdate -= FrameUpdateHandler;
    }

    protected virtual void Finish() {
        // Cleaning before raising Finished means handlers see an item that no longer receives
        // frame updates.
        Clean();
        if(Finished != null) { Finished(this); }
    }
    /// <summary>
    /// Обновление игры
    /// </summary>
    protected virtual void FrameUpdateHandler() {
        // No updates happen until there is a timer and a started game with a user and dictionary.
        if(TimerData == null || CoreBase.Game == null || !CoreBase.Game.IsStarted) {
            return;
        }

        if(CoreBase.Game == null || CoreBase.Game.User == null || CoreBase.Game.Dictionary == null) {
            return;
        }

        // Free boost is offered only when the subclass enables checking and the remaining time is
        // below the free speed-up threshold.
        FreeBoostEnabled = _checkFreeAcceleration && TimerData.RemainingTime < DataHelper.GetFreeSpeedupSeconds();
        // Help shows only when free boost is off, the user is in an alliance with a positive id
        // and the subclass allows help.
        HelpEnabled = !FreeBoostEnabled && (CoreBase.Game.User.Alliance != null && CoreBase.Game.User.Alliance.Id > 0) && IsHelpAvailable;
        RemainingTime = Helper.SecondsToString(TimerData.RemainingTime, " ");
        // Fraction of time already elapsed; with a total of 100 and 25 remaining this is 0.75.
        Progress = (TimerData.TotalTime - TimerData.RemainingTime) / TimerData.TotalTime;

        // Finish unsubscribes from frame updates, so it runs once per item.
        if(TimerData.RemainingTime <= 0) {
            Finish();
        }
    }
    /// <summary>
    /// Доступна ли помощь
    /// </summary>
    public virtual bool IsHelpAvailable { get { return false; } }

    public virtual void Update() { }
}
