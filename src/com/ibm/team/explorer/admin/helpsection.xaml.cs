/*
 * Keeps one help string and sets the control as its own DataContext, so its XAML can bind to
 * HelpText.
 */
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.explorer.admin
{
  /// <summary>
  /// Interaction logic for HelpSection.xaml
  /// </summary>
  public partial class HelpSection : UserControl
  {
    public string HelpText { get; set; }

    public HelpSection(string helpText)
    {
      InitializeComponent();
      HelpText = helpText;
      DataContext = this;
    }
  }
}
