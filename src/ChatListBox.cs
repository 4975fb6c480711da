/// <summary>
/// Chat message list that fills from the bottom up with no left margin. It adds a TabsUIDragListBox
/// component to its object and raises Clicked from OnClick when there are subscribers.
/// </summary>
public class ChatListBox : ListBox
{
  public delegate void ClickDelegate();

  public event ClickDelegate Clicked;

  protected override void CreateControls()
  {
    base.CreateControls();
    ListDirection = UIListBox.ListDirection.BottomToTop;
    LeftMargin = 0;
    DisableInvisibleItemsOffset = 0.01f;
    Instance.AddComponent<TabsUIDragListBox>();
  }

  public void OnClick()
  {
    if( Clicked != null )
      Clicked();
  }
}
