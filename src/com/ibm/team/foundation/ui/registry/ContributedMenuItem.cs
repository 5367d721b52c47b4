using System.Windows.Controls;
using System.Windows;

namespace com.ibm.team.foundation.ui.registry
{
  /// <summary>
  /// This class represents a single menu item contribution to the context sensitive menue items
  /// </summary>
  public class ContributedMenuItem : MenuItem
  {
    /// <summary>
    /// The group of the team's own source control commands.
    /// </summary>
    public const MenuGroup GROUP_JAZZ = MenuGroup.Scm;

    public ContributedMenuItem()
    {
      // Defaults put an item in the Other group with relevance 100 when a contributor sets
      // neither.
      MenuGroup = MenuGroup.Other;
      Relevance = 100;
    }

    /// <summary>
    /// Gets or sets the menu group into which the contribution is to be placed.
    /// If no group is specified, a default group will be used
    /// </summary>
    public MenuGroup MenuGroup { get; set; }

    /// <summary>
    /// The relevance tells the registry how important this contribution is.
    /// </summary>
    public int Relevance { get; set; }

  }
}
