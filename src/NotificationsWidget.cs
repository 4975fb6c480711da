using Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EZData;
using Server;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Класс, где происходит вызов панели, наполнение ее информацией и обработка очереди оповещений
/// </summary>
public class NotificationsWidget : WidgetControl {

    #region Constants

    #endregion Constants

    #region Public Fields

    /// <summary>
    /// Панель нотификаций
    /// </summary>
    private NotificationPanel _notificationPanel;

    #endregion Public Fields

    #region Private Fields

    /// <summary>
    /// Список элементов очереди
    /// </summary>
    private readonly Collection<NotificatonItem> _privateItems = new Collection<NotificatonItem>();

    private readonly Property<bool> _privatePanelOpenedProperty = new Property<bool>();
    private readonly Property<bool> _privateIsVisibleProperty = new Property<bool>();

    #endregion Private Fields

    #region Properties

    /// <summary>
    /// Список элементов очереди
    /// </summary>
    public Collection<NotificatonItem> Items {
        get {
            return _privateItems;
        }
    }

    /// <summary>
    /// Окно открыто????
    /// </summary>
    public Property<bool> PanelOpenedProperty {
        get {
            return _privatePanelOpenedProperty;
        }
    }

    public bool PanelOpened {
        get {
            return PanelOpenedProperty.GetValue();
        }
        set {
            PanelOpenedProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Виджет виден
    /// </summary>
    public Property<bool> IsVisibleProperty {
        get {
            return _privateIsVisibleProperty;
        }
    }

    public bool IsVisible {
        get {
            return IsVisibleProperty.GetValue();
        }
        set {
            IsVisibleProperty.SetValue(value);
        }
    }

    private readonly Property<GameObject> _privateGameObjectProperty = new Property<GameObject>();

    public Property<GameObject> GameObjectProperty {
        get {
            return _privateGameObjectProperty;
        }
    }

    public GameObject GameObject {
        get {
            return GameObjectProperty.GetValue();
        }
        set {
            GameObjectProperty.SetValue(value);
        }
    }
    #endregion Properties

    #region Methods

    /// <summary>
    /// Метод инициализатор
    /// </summary>
    public override void Init() {
        base.Init();

        //Слушаем событие о приходе ивента нотификации
        CoreBase.Server.Popup.Popup += PopupHandler;

        CoreBase.Game.GameStopped += GameStoppedHandler;

        //обработка окон
        PanelManager.Instance.PanelOpened += OnPanel;
        PanelManager.Instance.PanelClosed += OnPanel;
        Ngui.gui.NewHeroLevel.VisibleChanged += NewHeroLevelOnVisibleChanged;
        Ngui.gui.InputBlockerPanel.TutorialDialogVisibleChanged += NewHeroLevelOnVisibleChanged;
        Ngui.gui.BottomPanel.VisibleChanged += NewHeroLevelOnVisibleChanged;

        //кутсцена
        Ngui.gui.Common.ChangeScreenStateProperty.OnChange += ChangeScreenStatePropertyHandler;

        //экран загрузки
        Ngui.gui.LoadScreenPanel.VisibleChanged += ChangeScreenStatePropertyHandler;

        Visible = true;
        UpdateVisibility();
    }

    private void ChangeScreenStatePropertyHandler() {
        //Сделать невидимой панель, если идет кат-сцена
        UpdateVisibility();
    }

    protected override void Showed() {
        base.Showed();
        UpdateVisibility();
    }

    protected override void Hided() {
        base.Hided();
        UpdateVisibility();
    }

    private void UpdateVisibility() {

        var prev = IsVisible;

        IsVisible = Visible
                    && Ngui.gui.Common.ChangeScreenState == CloudsState.None
                    && !Ngui.gui.LoadScreenPanel.Visible;

        if(!_notificationPanel && GameObject) {
            _notificationPanel = GameObject.GetComponentInChildren<NotificationPanel>();
        }

        if(prev || !IsVisible || !_notificationPanel) {
            return;
        }

        _notificationPanel.PresentsTable.repositionNow = true;
        _notificationPanel.PresentsTable.Reposition();
    }

    public int CurrentNotificationId { get; private set; }

    #region AddNotificationFromQueue
    /// <summary>
    /// добавляет нотификацию в очередь по типу нотификации
    /// </summary>
    private void AddItem() {
        if(Items.Count > 0) {return;}
        if(!_queue.ContainsKey(CurrentNotificationId)) {
            if(_queue.Count == 0) { return; }
            CurrentNotificationId = GetPreviousQueue();
        }
        var item = _queue[CurrentNotificationId][0];

        Items.Add(new NotificatonItem {
            Text = item.NotificationText,
            IsPresent = item.isPresentsInclude,
            PresentsList = item.NotificationPresents,
            Id = item.NotificationTypeID,
            Sound = item.sound,
        });
        Items.GetItem(0).Expired += RemoveItem;
    }

    /// <summary>
    /// добавляет нотификацию из очереди в панель и удаляет обработанный ивент из очереди
    /// при пустом списке Items добавляет элемент от CurrentNotificationId
    /// </summary>
    private void RemoveItem() {
        if(Items.Count > 0) {
            Items.GetItem(0).Expired -= RemoveItem;
            RemoveItemFromQueue(Items.GetItem(0).Id);
            Items.Remove(0);
        }
        AddItem();
    }
    #endregion

    #region Управланеи Queue
    /// <summary>
    /// добавляет в очередь первую нотификацию
    /// </summary>
    private void AddQueue(PopupEventData data) {
        _queue[CurrentNotificationId] = new List<PopupEventData> {data};
    }
    /// <summary>
    /// если такой тип нотификации есть в очереди, удаляет его очередь
    /// </summary>
    private void RemoveQueue(int notificationTypeId) {
        if(!_queue.ContainsKey(notificationTypeId)) {
            return;
        }
        _queue.Remove(notificationTypeId);
    }
    /// <summary>
    /// добавляет нотификацию в очередь по типу нотификации
    /// </summary>
    private void AddItemToQueue(PopupEventData data) {
        if(CurrentNotificationId != data.NotificationTypeID) {
            RemoveQueue(CurrentNotificationId);
            CurrentNotificationId = data.NotificationTypeID;
        }

        if(_queue.ContainsKey(CurrentNotificationId)) {
            SplitQueue(CurrentNotificationId);
            _queue[CurrentNotificationId].Add(data);
        } else {
            AddQueue(data);
        }
        AddItem();
    }

    /// <summary>
    /// удаление нотификации из конкретного элемента очереди
    /// </summary>
    private void RemoveItemFromQueue(int notificationTypeId, int index = 0) {
        if(!_queue.ContainsKey(notificationTypeId)) {
            return;
        }
        if(_queue[notificationTypeId][index] != null) {
            _queue[notificationTypeId].RemoveAt(index);
        }
        if(_queue[notificationTypeId].Count == 0) {
            RemoveQueue(notificationTypeId);
        }
    }
    /// <summary>
    /// если нотификаций больше лимита (по умолчанию двух), оставляет в очереди только первую,
    /// чтобы спамом не наплодить нотификаторов без меры
    /// </summary>
    private void SplitQueue(int notificationTypeId, int limit = 2) {
        if(!_queue.ContainsKey(notificationTypeId)) {
            return;
        }
        if(_queue[notificationTypeId].Count <= limit) {
            return;
        }

        _queue[notificationTypeId].RemoveRange(1, _queue[notificationTypeId].Count - 1);
    }

    /// <summary>
    /// возвращает идентификатор первой очереди
    /// но не асболютную, потому что последовательность может быть в любой последовательности, поэтому итератором берем первую
    /// </summary>
    private int GetPreviousQueue() {
        foreach(var key in _queue.Keys) {
            return key;
        }
        return 0;
    }

    /// <summary>
    /// здесь хранятся элементы, ожидающие добавления в очередь
    /// </summary>
    private readonly Dictionary<int, List<PopupEventData>> _queue = new Dictionary<int, List<PopupEventData>>();
    #endregion

    protected override Vector3 GetHidePosition() {
        return new Vector3(0, 100, 0);
    }

    protected override Vector3 GetShowPosition() {
        return new Vector3(0, PanelManager.Instance.IsSceneVisible && PanelManager.Instance.PanelCount == 0 ? 270 : 100, 0);
    }

    protected override GameObject GetGameObject() {
        return GameObject;
    }

    private void NewHeroLevelOnVisibleChanged() {
        TogglePanelOpened();
    }

    private void OnPanel(DynamicControl v) {
        TogglePanelOpened();
    }

    private void TogglePanelOpened() {
        //обрабатываем любое открытие окна, в том числе и достижение уровня игрока
        PanelOpened = PanelManager.Instance.ActivePanel != null
            || Ngui.gui.NewHeroLevel.Visible
            || Ngui.gui.InputBlockerPanel.TutorialDialogVisible
            || !Ngui.gui.BottomPanel.Visible;
    }

    /// <summary>
    /// обработчик приема информации о нотификации
    /// </summary>
    private void PopupHandler(PopupEventData eventData) {
        if(!TutorialManager.Instance.ForceTutorialFinished) {
            return;
        }

        AddItemToQueue(eventData);
    }

    /// <summary>
    /// Обработчик остановки игры
    /// </summary>
    private void GameStoppedHandler() {
        //очищаем панель
        RemoveItem();

        //очищаем очередь
        _queue.Clear();
    }
    #endregion Methods
}
