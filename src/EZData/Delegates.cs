/*
 * Delegate types for data-context notifications, covering property and context changes, selection,
 * and list insert, remove, clear and reorder, plus commands taking zero, one or two object
 * arguments.
 */
namespace EZData
{
  public delegate void NotifyPropertyChanged();

  public delegate void VariableContextChangeDelegate();

  public delegate void SelectionChangeDelegate();

  public delegate void ItemInsertDelegate(int position, Context insertedItem);

  public delegate void ItemRemoveDelegate(int position);

  public delegate void ItemsClearDelegate();

  public delegate void ItemsReorderDelegate();

  public delegate void Command();

  public delegate void Command1(object arg);

  public delegate void Command2(object arg1, object arg2);
}
