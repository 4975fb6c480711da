/// <summary>
/// Hosts a horizontal "GroupTab" Tabs strip created in the constructor and re-raises its clicks as
/// SelectedTabChanged with the clicked index. The strip's SelectedTab is never set here, so
/// highlighting is left to whoever handles the event.
/// </summary>
public class TabsContainer : DynamicControl
{
    #region Вложенные типы

    #region Делегаты

    public event ParameterHandler<int> SelectedTabChanged;

    #endregion Делегаты

    #endregion Вложенные типы

    #region Конструкторы

    public TabsContainer()
        : this("CommonTabControl")
    { }

    public TabsContainer(string prefabName)
        : base(prefabName)
    {
        GroupTabs = IoCSetup.Resolve<Tabs>("GroupTab");

        GroupTabs.IsHorizontal = true;
        GroupTabs.TabClicked += GroupTabClickedHandler;
        AddChild(GroupTabs);
    }

    #endregion Конструкторы

    #region Свойства

    public Tabs GroupTabs { get; private set; }

    #endregion Свойства

    #region Методы

    protected void GroupTabClickedHandler(int v)
    {
        if (SelectedTabChanged == null)
        {
            return;
        }

        // The click sound plays only when SelectedTabChanged has a subscriber.
        SoundManager.Instance.PlaySoundByName("click_base");
        SelectedTabChanged(v);
    }

    #endregion Методы
}
