/*
 * Shows one notification at a time in a panel that slides up, drains a progress bar and slides
 * back down, then takes the next entry from the Items collection. A companion binding links Items
 * to a data collection and asks the panel to show each inserted entry, which only happens while
 * the panel is idle. Showing an entry resets the present slots and labels, fills them from the
 * entry, trims or wraps content that would overflow, and starts the slide-up tween. Timed steps
 * share one coroutine slot on CoreBase.Instance, so starting a new delay cancels the pending one.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Server;
using Data;
using Braredex.Vikings.Server.API;
using PresentType = Braredex.Vikings.Server.API.Dictionary.PresentType;


/// <summary>
/// NotificationPanel widget widget
/// </summary>
public class NotificationPanel : MonoBehaviour {
    #region Speed Up Constant

    #endregion Capacity Up Constant

    #region Inspector Settings

    /// <summary>
    /// Гамбургер скрытия панели
    /// </summary>
    public GameObject HideArrow;

    /// <summary>
    /// Счечик оставшихся нотификаторов
    /// </summary>
    public GameObject ItemsCounter;

    /// <summary>
    /// Стрелка отображения дополнительной информации
    /// </summary>
    public GameObject DetailArrow;

    /// <summary>
    /// простая нотификация
    /// </summary>
    public GameObject SimpleNotification;
    /// <summary>
    /// нотификация  пресентами
    /// </summary>
    public GameObject PresentsNotification;

    /// <summary>
    /// Простое текстовое поле для вывода информации
    /// </summary>
    public UILabel SimpleTextContainer;

    /// <summary>
    /// Стандартное текстовое поле для вывода информации для материалов и прочей фигПени
    /// </summary>
    public UILabel UnitsLabel;

    /// <summary>
    /// Спрайт, отображающий прогресс бар
    /// </summary>
    public UISprite ProgresSprite;

    /// <summary>
    /// Панель артефактов
    /// </summary>
    public List<NotificationPresentItem> PresentsList;

    /// <summary>
    /// Таблица пресентов
    /// </summary>
    public UITable PresentsTable;

    /// <summary>
    /// Лейбл с названием пресентов
    /// </summary>
    public UILabel PresentsLabel;

    /// <summary>
    /// Панель родитель для обрезания пресентов
    /// </summary>
    public UIPanel PresentsTrimPanel;

    /// <summary>
    /// тоточки-обрезалки лишних пресентов
    /// </summary>
    public UILabel UnitsDotsLabel;
    /// <summary>
    /// тоточки-обрезалки лишних пресентов
    /// </summary>
    public UILabel PresentsDotsLabel;


    /// <summary>
    /// Width of the trimming panel, read once in Awake; the overflow checks in the clipping methods
    /// compare content size plus a margin of 15 against it.
    /// </summary>
    private float _clipPanelWidth;

    #endregion Inspector Settings
    #region Private Fields


    /// <summary>
    /// Состояние панели
    /// </summary>
    private enum State {
        /// <summary>
        /// Скрыта
        /// </summary>
        Hidden,

        /// <summary>
        /// Развернута
        /// </summary>
        Expanded,

        /// <summary>
        /// Готова к приему следующей
        /// </summary>
        Free,
    }
    /// <summary>
    /// Moves Free to Expanded in Expand, Expanded to Hidden in OnCollapseComplete, then back to
    /// Expanded or Free in TryToShowNextNotification; only Free lets TryToShowNotification show a
    /// new entry right away.
    /// </summary>
    private State _state;
    /// <summary>
    /// Set by ForceCollapse and cleared only when Collapse finds the panel not expanded;
    /// OnCollapseComplete uses it to choose between AfterForceCloseDuration and DefaultWaitDuration
    /// before showing the next entry.
    /// </summary>
    private bool _isLastCollapseForce;


    /// <summary>
    /// Both default curves run from 0 to 1 over the tween and are passed to each TweenPosition that
    /// Tween creates.
    /// </summary>
    public AnimationCurve ExpandCurve = new AnimationCurve(
            new Keyframe(0, 0, 0, 1),
            new Keyframe(1, 1, 1, 0));

    public AnimationCurve CollapseCurve = new AnimationCurve(
            new Keyframe(0, 0, 0, 1),
            new Keyframe(1, 1, 1, 0));

    /// <summary>
    /// Seconds each slide-in or slide-out takes.
    /// </summary>
    public float TweenDuration = .5f;

    /// <summary>
    /// Время отображения окна
    /// </summary>
    public float ShowDuration = 3f;
    /// <summary>
    /// Pause after a timed collapse before the next entry is shown; AfterForceCloseDuration
    /// replaces it after a drag or ForceCollapse.
    /// </summary>
    public float DefaultWaitDuration = .5f;
    public float AfterForceCloseDuration = 1f;

    #endregion Private Fields

    #region Properties

    /// <summary>
    /// Private field of Items property
    /// </summary>
    private EZData.Collection<NotificatonItem> _privateItems = new EZData.Collection<NotificatonItem>();

    /// <summary>
    /// Replaced by NotificationPanelItemsBinding with the bound collection, so the panel reads
    /// whatever that collection currently holds.
    /// </summary>
    public EZData.Collection<NotificatonItem> Items {
        get {
            return _privateItems;
        }
        set {
            _privateItems = value;
        }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Starting in Free lets the first inserted entry show at once, and the trim panel width must
    /// be captured before any clipping check runs.
    /// </summary>
    protected void Awake() {
        _state = State.Free;
        _isLastCollapseForce = false;
        _clipPanelWidth = PresentsTrimPanel.width;
    }

    /// <summary>
    /// While Expanded this slides to y -115 and calls OnCollapseComplete when the tween ends; the
    /// state stays Expanded until then.
    /// </summary>
    private void Collapse() {
        if(_state != State.Expanded) {
            _isLastCollapseForce = false; //для нормально скрывающейся через таймер панели, чтобы не плодить семантических ошибок - false
            return;
        }
        Tween(new Vector3(0, -115, 0), CollapseCurve, OnCollapseComplete);
    }

    /// <summary>
    /// Stopping the pending action first cancels the ShowDuration timer, so the timer cannot call
    /// Collapse a second time after this one.
    /// </summary>
    public void ForceCollapse() {
        _isLastCollapseForce = true; //для не нормальной принудительной панели, чтобы не очищался текущий нотификатор
        StopSuspendedAction();
        Collapse();
    }

    /// <summary>
    /// Reports the shown entry as expired, marks the panel Hidden, then schedules the next entry
    /// after the pause chosen by _isLastCollapseForce.
    /// </summary>
    private void OnCollapseComplete() {
        if(CurrentItem != null) {
            CurrentItem.DoExpired();
        }
        _state = State.Hidden;
        DoSuspendedAction(_isLastCollapseForce? AfterForceCloseDuration : DefaultWaitDuration, TryToShowNextNotification);
    }

    /// <summary>
    /// Выбор нужного элемента из коллекции и отображение его на панели
    /// </summary>
    /// <param name="item">Элемент, который нужно отобразить</param>
    private void ShowNotification(NotificatonItem item = null) {

        // A passed entry wins; otherwise the first entry in Items is used, or null when Items is
        // empty. TryToShowNotification passes the inserted entry, while TryToShowNextNotification
        // passes nothing and gets Items[0].
        CurrentItem = item != null
            ? item
            : Items.Count > 0
                ? CurrentItem = Items.GetItem(0) //item at staert index
                : null;

        if(CurrentItem != null) {
            // Clears the previous entry's slots, labels and column count before filling them
            // again.
            HideAllPresents();
            ShowPresentsFromItem(CurrentItem);
        }

        if(SimpleTextContainer != null) {
            SimpleTextContainer.text = (CurrentItem != null) ? CurrentItem.Text : string.Empty;
        }

        // Must run after the labels and slots are filled, because it measures their final sizes.
        ClipNotificationContent();

        Expand();
    }

    #region Clipping
    /// <summary>
    /// Обрезает префаб, если он не входит в панель
    /// </summary>
    private void ClipNotificationContent() {
        // Measures the table in its own local space; the check uses the distance between the
        // bounds' corners, not just their width.
        var bounds = NGUIMath.CalculateRelativeWidgetBounds(PresentsTable.transform);

        // Example: with a captured width of 600 and a measured size of 590, 590 + 15 = 605 > 600,
        // so the ellipsis is shown.
        var clipPresents = Vector3.Distance(bounds.min, bounds.max) + 15 > _clipPanelWidth;
        PresentsDotsLabel.text = clipPresents ? "[ffe49c]...[-]" : string.Empty;

        var clipUnits = UnitsLabel.width + 15 > _clipPanelWidth;
        UnitsDotsLabel.text = clipUnits ? "[ffe49c]...[-]" : string.Empty;

        // Soft clipping is switched on when either row overflows, so the overflowing part is cut
        // at the panel edge behind the ellipsis.
        PresentsTrimPanel.clipping = (clipPresents || clipUnits) ? UIDrawCall.Clipping.SoftClip : UIDrawCall.Clipping.None;

        // With presents overflowing and no unit text, the icons are wrapped into more rows instead
        // of being cut.
        if(clipPresents && (UnitsLabel.text.Length == 0)) {
            RepositionPresents(clipPresents);
        }

        // Forces the table layout to update with the current column count.
        PresentsTable.repositionNow = true;
        PresentsTable.Reposition();
    }

    /// <summary>
    /// коррекция пресентов, если вместе с юнитами не помещаются в панель
    /// удаляет многоточие и начинает обрезать с начала
    /// </summary>
    private void RepositionPresents(bool clipPresents) {
        // Wrapping replaces trimming here, so the ellipsis and clipping set by the caller are
        // removed.
        PresentsDotsLabel.text = string.Empty;
        PresentsTrimPanel.clipping = UIDrawCall.Clipping.None;

        // Drops one column at a time from the 10 set by HideAllPresents, re-laying out and
        // re-measuring after each step, and stops once the table fits or reaches a single column.
        while(clipPresents && PresentsTable.columns > 1) {
            PresentsTable.columns--;
            PresentsTable.repositionNow = true;
            PresentsTable.Reposition();
            var bounds = NGUIMath.CalculateRelativeWidgetBounds(PresentsTable.transform);
            clipPresents = Vector3.Distance(bounds.min, bounds.max) + 15 > _clipPanelWidth;
        }
    }
    #endregion

    /// <summary>
    /// Marking Free on an empty list lets the next inserted entry show at once through
    /// TryToShowNotification.
    /// </summary>
    private void TryToShowNextNotification() {
        if(Items.Count == 0) {
            _state = State.Free;
            return;
        }
        ShowNotification();
    }

    /// <summary>
    /// While the panel is busy the entry stays in Items and is shown later by
    /// TryToShowNextNotification.
    /// </summary>
    public void TryToShowNotification(NotificatonItem notificatonItem) {

        if(_state == State.Free) {
            ShowNotification(notificatonItem);
        }
    }

    /// <summary>
    /// Выключение всех ивент-холдеров
    /// </summary>
    private void HideAllPresents() {
        // Resetting columns to 10 undoes any reduction made by RepositionPresents for the previous
        // entry.
        foreach(var item in PresentsList) {
            item.gameObject.SetActive(false);
        }
        PresentsTable.columns = 10;
        PresentsTable.Reposition();
        if(UnitsLabel) {
            UnitsLabel.text = string.Empty;
        }
        if(PresentsLabel) {
            PresentsLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// Отобразить пресенты если они есть
    /// </summary>
    private void ShowPresentsFromItem(NotificatonItem item) {
        // Needs both layout objects assigned; IsPresent then picks the presents layout or the
        // plain text layout, and entries without presents stop there.
        if(item == null){ return;}
        if(!SimpleNotification || !PresentsNotification) {return;}

        if(PresentsLabel) {
            PresentsLabel.text = Language.Tasks_Dialog.Reward;
        }

        SimpleNotification.SetActive(!item.IsPresent);
        PresentsNotification.SetActive(item.IsPresent);

        if(!item.IsPresent) {return;}

        // Set when any icon slot is filled; it decides where the text row of units, materials,
        // stones and items is placed.
        bool isResources = false;
        // Sums entries that share an ItemId, so presents with ItemId 5 and values 2 and 3 give one
        // text entry with count 5.
        var itemCounts = new Dictionary<int, int>();

        // Icon slots are fixed by position: 0 gems, 1 gold, 1 plus the resource enum value for
        // resources, 7 influence, 8 energy, 9 war gold. A later present of the same type
        // overwrites the slot value instead of adding to it.
        foreach(var present in item.PresentsList) {
            switch(present.Type) {
                case PresentType.Gems:
                    PresentsList[0].gameObject.SetActive(true);
                    PresentsList[0].SetValue(Helper.FormatAwardValueWithSeparator(present.Value));
                    isResources = true;
                    break;
                case PresentType.Gold:
                    PresentsList[1].gameObject.SetActive(true);
                    PresentsList[1].SetValue(Helper.FormatAwardValueWithSeparator(present.Value));
                    isResources = true;
                    break;
                case PresentType.Item:
                    if(!itemCounts.ContainsKey(present.ItemId)) {
                        itemCounts[present.ItemId] = 0;
                    }
                    itemCounts[present.ItemId] += present.Value;
                    break;
                case PresentType.Resource:
                    PresentsList[1 + (int)present.Resource].SetValue(Helper.FormatAwardValueWithSeparator(present.Value));
                    PresentsList[1 + (int)present.Resource].gameObject.SetActive(true);
                    isResources = true;
                    break;
                case PresentType.Unit:
                    // Units, materials and stones are appended as text in NGUI colour markup;
                    // materials and stones also show their class name in the colour from
                    // GetColorByItemClass.
                    UnitsLabel.text += "[dca563]" + Language.Units.Name[(int)present.UnitId].Value + "[-] [ffe49c]" + Helper.FormatAwardCountWithSeparator(present.Value) +"[-]  ";
                    break;
                case PresentType.Material:
                    UnitsLabel.text += "[dca563]" + Language.Materials.Name[present.MaterialId].Value + "[-] [" + GetColorByItemClass(present.MaterialClassType) + "](" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")[-] [ffe49c]" + Helper.FormatAwardCountWithSeparator(present.Value) +"[-]  ";
                    break;
                case PresentType.Stone:
                    UnitsLabel.text += "[dca563]" + Language.Jewellery_Dialog.StoneName[present.JewelryId].Value + "[-] [" + GetColorByItemClass(present.MaterialClassType) + "](" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")[-] [ffe49c]" + Helper.FormatAwardCountWithSeparator(present.Value) +"[-]  ";
                    break;
                case PresentType.Influence:
                    PresentsList[7].gameObject.SetActive(true);
                    PresentsList[7].SetValue(Helper.FormatAwardValueWithSeparator(present.Value));
                    isResources = true;
                    break;
                case PresentType.Energy:
                    PresentsList[8].gameObject.SetActive(true);
                    PresentsList[8].SetValue(Helper.FormatAwardValueWithSeparator(present.Value));
                    isResources = true;
                    break;
                case PresentType.WarGold:
                    PresentsList[9].gameObject.SetActive(true);
                    PresentsList[9].SetValue(Helper.FormatAwardValueWithSeparator(present.Value));
                    isResources = true;
                    break;
                default:
                    break;
            }
        }

        // Items are written after the loop, so each ItemId appears once with its summed count.
        foreach(var key in itemCounts.Keys) {
            var itemText = "[dca563]" + Language.Items.Name[key].Value + "[-] [ffe49c]" + Helper.FormatAwardCountWithSeparator(itemCounts[key]) + "[-]  ";
            UnitsLabel.text += itemText;
        }

        // With icons present, the text becomes one 29-high row at y -79 under them; without icons
        // it becomes a 58-high block at y -42. The ellipsis label follows the same y.
        UnitsLabel.transform.localPosition = new Vector3(-270, isResources ? -79 : -42);
        UnitsLabel.height = isResources ? 29 : 58;
        UnitsDotsLabel.transform.localPosition = new Vector3(352, isResources ? -79 : -42);

        PresentsTable.repositionNow = true;
        PresentsTable.Reposition();
    }

    /// <summary>
    /// Gives the hex colour used inside NGUI markup for a material class; any class not listed
    /// falls back to ffffff.
    /// </summary>
    private string GetColorByItemClass(MaterialClassType classType) {
        switch(classType) {
            case MaterialClassType.Legendary:
                return "efba00";
            case MaterialClassType.Epic:
                return "84268f";
            case MaterialClassType.Magic:
                return "1860aa";
            case MaterialClassType.Unusual:
                return "46870d";
            case MaterialClassType.Usual:
                return "ffffff";
            case MaterialClassType.Simple:
                return "7d7d7d";
        }
        return "ffffff";
    }

    /// <summary>
    /// Entry currently or most recently shown; OnCollapseComplete reports its expiry.
    /// </summary>
    public NotificatonItem CurrentItem;

    /// <summary>
    /// Single pending delayed action, run on CoreBase.Instance rather than on this component.
    /// </summary>
    private Coroutine myCoroutine;

    /// <summary>
    /// The state becomes Expanded before the slide finishes, so inserts during the slide wait in
    /// Items. The fill is reset to full because Update stops changing it once the previous
    /// countdown has passed.
    /// </summary>
    private void Expand() {
        if(_state == State.Expanded) {return;}
        ProgresSprite.fillAmount = 1;
        Tween(new Vector3(0, 10f, 0), ExpandCurve, OnExpandComplete);
        _state = State.Expanded;
    }

    /// <summary>
    /// Starts the countdown shown by Update and schedules Collapse after ShowDuration seconds.
    /// </summary>
    private void OnExpandComplete() {

        _lastTimer = Time.realtimeSinceStartup;
        DoSuspendedAction(ShowDuration, Collapse);
    }

    private float _lastTimer;
    /// <summary>
    /// Update is unilaterally called once per frame
    /// </summary>
    protected void Update() {
        var newTimer = Time.realtimeSinceStartup;
        var delta = newTimer - _lastTimer;

        if(delta > ShowDuration) { return; }

        if(ProgresSprite != null) {
            ProgresSprite.fillAmount = 1 - delta / ShowDuration;
        }

    }

    /// <summary>
    /// Adds a new TweenPosition for each call and removes it after the finish callback runs.
    /// </summary>
    private void Tween(Vector3 from, Vector3 to, AnimationCurve curve, System.Action finished = null) {
        #region
        var tweener = gameObject.AddComponent<TweenPosition>();
        tweener.duration = TweenDuration;
        tweener.animationCurve = curve;
        tweener.from = from;
        tweener.to = to;
        tweener.onFinished.Add(new EventDelegate(() => {
            if(finished != null) {
                finished();
            }
            Destroy(tweener);
        }));

        #endregion
    }

    /// <summary>
    /// Starts from the current local position, so a slide that interrupts another begins where the
    /// panel is.
    /// </summary>
    private void Tween(Vector3 to, AnimationCurve curve, System.Action finished = null) {
        Tween(transform.localPosition, to, curve, finished);
    }

    #region drag & drop

    /// <summary>
    /// Drag offsets summed since OnDragStart.
    /// </summary>
    float _dx;
    float _dy;

    public void OnDragStart() {
        _dx = _dy = 0;
    }

    public void OnDrag(Vector2 delta) {
        _dx += delta.x;
        _dy += delta.y;
    }

    /// <summary>
    /// A mostly vertical downward swipe closes an expanded panel. For example, dx 30 and dy -40
    /// collapse it, while dx 150 or dy -5 does nothing.
    /// </summary>
    public void OnDragEnd() {
        if(_state == State.Expanded
            && Math.Abs(_dx) < 100
            && _dy < -10) {
            ForceCollapse();
        }
    }
    #endregion

    /// <summary>
    /// полная проверка - как удаляешь окно, должен все остановить
    /// </summary>
    public virtual void Clean() {
        // Cancels the pending delayed action so no collapse or next-entry step runs after the
        // panel is removed.
        StopSuspendedAction();
    }

    #region TimerIncapsulation
    /// <summary>
    /// Stops any pending action first, so only the latest scheduled step ever runs.
    /// </summary>
    private void DoSuspendedAction(float timer, System.Action action) {
        if(myCoroutine != null) {
            CoreBase.Instance.StopCoroutine(myCoroutine);
        }
        myCoroutine = CoreBase.Instance.StartCoroutine(TimerCoroutine(timer, action));
    }
    private void StopSuspendedAction() {
        if(myCoroutine != null) {
            CoreBase.Instance.StopCoroutine(myCoroutine);
        }
        myCoroutine = null;
    }
    /// <summary>
    /// WaitForSeconds uses scaled game time, unlike the realtimeSinceStartup countdown in Update.
    /// </summary>
    private IEnumerator TimerCoroutine(float timer, System.Action doAfterAction) {
        yield return new WaitForSeconds(timer);
        doAfterAction();
    }
    #endregion

    #endregion Methods
}

/// <summary>
/// Items source binding
/// </summary>
[AddComponentMenu("NGUI/NData/ItemsSource Binding")]
[System.Serializable]
public class NotificationPanelItemsBinding : NguiBinding
{
    /// <summary>
    /// Target object
    /// </summary>
    private NotificationPanel _notificationPanel;

    /// <summary>
    /// Binding data source
    /// </summary>
    protected EZData.Collection _collection;

    /// <summary>
    /// Flag indicating whether collection is being set
    /// </summary>
    protected bool _isCollectionSelecting;
    #region Methods

    /// <summary>
    /// Intialization method
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        // The binding only works on an object that also has a NotificationPanel, so its absence is
        // treated as an error.
        _notificationPanel = GetComponent<NotificationPanel>();

        if (_notificationPanel == null)
        {
            throw new MissingComponentException(string.Format("ProgressPanel component is missing in {0}", name));
        }
    }   


    /// <summary>
    /// Binds object to specified datasource
    /// </summary>
    protected override void Bind()
    {
        base.Bind();

        // With no context or no collection at Path, binding stops and the panel keeps its current
        // Items.
        var context = GetContext(Path);

        if (context == null)
        {
            return;
        }

        _collection = context.FindCollection(Path, this);

        if (_collection == null)
            return;

        // Each insert into the bound collection is forwarded to the panel through OnItemInsert.
        _collection.OnItemInsert += OnItemInsert;
        // The as cast gives null when the bound collection has another element type.
        _notificationPanel.Items = _collection as EZData.Collection<NotificatonItem>;
    }


    /// <summary>
    /// Unbinds object from current datasource
    /// </summary>
    protected override void Unbind()
    {
        base.Unbind();

        if (_collection != null)
        {
            // Unsubscribing stops inserts into the old collection from reaching the panel.
            _collection.OnItemInsert -= OnItemInsert;
            _collection = null;
        }
    }

    /// <summary>
    /// Handler of items insert event
    /// </summary>
    private void OnItemInsert(int position, EZData.Context inserteditem) {
        // The panel ignores this call unless it is Free; otherwise the entry waits in Items.
        _notificationPanel.TryToShowNotification(inserteditem as NotificatonItem);
    }

    #endregion
}
