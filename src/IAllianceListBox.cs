/// <summary>
/// List box of alliance items that raises ItemSelected with an index.
/// </summary>
public interface IAllianceListBox
{
    event ParameterHandler<int> ItemSelected;
    void SelectItem(int i);
    void Clean();
    DynamicControl AddChild(DynamicControl child);
}
