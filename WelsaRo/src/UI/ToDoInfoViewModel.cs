using Fusion;
using System.Collections.Generic;

namespace WelsaRo.UI
{
  public class ToDoInfoViewModel: ViewModel
  {
    private readonly List<InfoItem> data;

    public ToDoInfoViewModel()
    {
      this.data = new List<InfoItem>();
      this.Items = new ItemsSource<InfoItem>(this.GetItems());
    }

    public ItemsSource<InfoItem> Items { get; set; }

    [PublishedMethod(InvokeIn.UIThread, Documentation = "Set info items")]
    public void ToDoInfoViewModel_SetInfo(List<InfoItem> newItems)
    {
      // Replaces rather than merges; a null argument leaves the list empty.
      this.data.Clear();
      if (newItems != null)
      {
        data.AddRange(newItems);
      }
      // Without this the bound view keeps showing the old items.
      this.Items.Refresh();
    }

    /// <summary>
    /// Lazy iterator over the live list, so each Refresh shows the current contents.
    /// </summary>
    private IEnumerable<InfoItem> GetItems()
    {
      foreach (InfoItem infoItem in data)
        yield return infoItem;
    }

    public enum InfoStatus
    {
      Ok,
      Warning,
      Alarm,
      Error,
      Question,
      Info,
    }

    public class InfoItem
    {
      public InfoStatus Status { get; set; }

      public string Value { get; set; }
    }
  }
}
