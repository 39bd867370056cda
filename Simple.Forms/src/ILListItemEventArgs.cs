/*
 * Passes a list item to handlers; only this assembly can set it.
 */
namespace Simple.Forms
{
  public class ILListItemEventArgs
  {
    public ILListItem Item
    {
      get { return _item; }
    }
    internal void SetItem(ILListItem item)
    {
      _item = item;
    }

    /// <summary>
    /// Item returns null until SetItem runs.
    /// </summary>
    private ILListItem _item = null;
  }
}
