using com.ibm.team.filesystem.ui.uiutil;
using com.ibm.team.RTC.NET.diagnostic;
using System;

namespace com.ibm.team.filesystem.ui
{
  /// <summary>
  /// Determines the filter operation on a outgoing change item
  /// </summary>
  public class FilterItem
  {
    private string workspaceItemId;
    private string componentItemId;
    private string dtoItemId;
    private string path;

    /// <summary>
    /// An event which identifies an object that can be searched
    /// </summary>
    public static event EventHandler<EventArgs> CompareItem;

    /// <summary>
    /// One flag serves every handler in the process. A CompareItem handler calls SetItemMatched to
    /// report a match, and DoesFilterMatchItem reads the flag after each handler.
    /// </summary>
    private static Boolean ItemMatched = false;

    /// <summary>
    /// Sets the target of the filter
    /// </summary>
    public static void SetItemMatched()
    {
      ItemMatched = true;
    }

    /// <summary>
    /// Total number of items filtered over all components.
    /// </summary>
    public static int FilteredItemsCount { get; set; }

    private static bool filter = false;
    /// <summary>
    /// Indicates whether the filter is currently active for a view or not
    /// </summary>
    public static bool isFilterOn
    {
      get { return filter; }
      set { filter = value; }
    }

    /// <summary>
    /// The type of filter that will be applied to a view
    /// </summary>
    private static BaseFilterType currentBaseFilterType;
    public static BaseFilterType CurrentBaseType
    {
      get { return currentBaseFilterType; }
      set { currentBaseFilterType = value; }
    }

    /// <summary>
    /// The type of filter that will be applied to a view
    /// </summary>
    private static SubFilterType currentFilterType;
    public static SubFilterType CurrentFilterType
    {
      get { return currentFilterType; }
    }

    /// <summary>
    /// Set the filter type for a filter
    /// </summary>
    /// <param name="type"> new filter type which will be added to the </param>
    public static void SetFilter(SubFilterType type)
    {
      // This adds the bits of type to the mask, and setting a bit that is already set changes
      // nothing. It does not turn isFilterOn on.
      currentFilterType |= type;
    }

    /// <summary>
    /// Resets a specific filter type in the current filter
    /// </summary>
    /// <param name="type">This is the filter type which was to be removed from the current filter type mask</param>
    public static void ClearFilter(SubFilterType type)
    {
      // The mask is cleared only when every bit of type is set, and XOR then removes exactly those
      // bits. Example: with mask A|B, clearing A gives B; clearing A|C while C is unset leaves
      // A|B.
      if ((currentFilterType & type) == type)
      {
        currentFilterType ^= type;
        // Clearing the last bit also turns the filter off.
        if (CurrentFilterType == SubFilterType.NONE)
        {
          isFilterOn = false;
        }
      }
    }

    /// <summary>
    /// Creats a new filter item with the configured values
    /// </summary>
    /// <param name="workspaceItemId">This is the itemId of the workspace</param>
    /// <param name="componentItemId">This is the itemId of of the component</param>
    /// <param name="dtoItemId">This is the itemId of the DTO</param>
    /// <param name="path">This is the path in which the filter is currently working</param>
    public FilterItem(string workspaceItemId, string componentItemId, string dtoItemId, string path)
    {
      this.workspaceItemId = workspaceItemId;
      this.componentItemId = componentItemId;
      this.dtoItemId = dtoItemId;
      this.path = path;
    }

    /// <summary>
    /// Compares a DTO item (object) with the search criteria by invoking all registered compare handlers
    /// </summary>
    /// <param name="dtoItem">This is the object instance (DTO) which should be compared with the search criteria.</param>
    /// <returns>Returns true as soon as one handler reports a match, false otherwise</returns>
    internal static bool DoesFilterMatchItem(object dtoItem)
    {
      // The flag is reset first so a match reported for an earlier item is not counted for this
      // one.
      ItemMatched = false;
      if (CompareItem == null)
      {
        return false;
      }

      // Handlers run in subscription order, with the DTO passed as sender. The first handler to
      // report a match ends the loop, so later handlers are not called for this item.
      foreach (Delegate aDelegate in CompareItem.GetInvocationList())
      {
        try
        {
          aDelegate.DynamicInvoke(new object[] { dtoItem, new System.EventArgs() });
          if (ItemMatched)
          {
            return true;
          }
        }
        catch (Exception ex)
        {
          // A failing handler is logged and skipped, and the remaining handlers still run.
          RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error Invoking delegate: " + ex.Message);
        }
      }
      return false;
    }

    /// <summary>
    /// Determines the current filter type based on its active status
    /// </summary>
    /// <returns>BaseFilterType.NONE (No filter is active), BaseFilterType.FILTER (Filter is active)</returns>
    public static BaseFilterType GetCurrentBaseFilterType()
    {
      // While the filter is off, the stored base type is ignored and NONE is returned.
      if (isFilterOn)
      {
        return currentBaseFilterType;
      }
      return BaseFilterType.NONE;
    }
  }
}
