/*
 * Shows operation progress in a status bar strip. Start clears the text, resets the bar and makes
 * the strip visible, ProgressChanged writes the task name and value, and Finish hides the strip
 * again. Each of these runs its work on the control's own thread through a synchronous
 * Dispatcher.Invoke, so a caller on a worker thread waits until the update has been applied.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.foundation.ui.operationrunner
{
  /// <summary>
  /// Interaction logic for StatusBarProgressViewer.xaml
  /// </summary>
  public partial class StatusBarProgressViewer : UserControl, IProgressViewer
  {
    public StatusBarProgressViewer()
    {
      InitializeComponent();
    }

    public void Show(bool blocking, EventHandler cancelHandler)
    {
    }

    public void Start()
    {
      // Invoke blocks the calling thread until the lambda has run on the UI thread, because WPF
      // controls may only be touched from the thread that owns them.
      this.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
      {
        statusText.Text = string.Empty;
        progressBar.Value = 0;
        statusBar.Visibility = Visibility.Visible;
      }));
    }

    public void ProgressChanged(double progressPercentage, string task, string subTask)
    {
      this.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
      {
        statusText.Text = task;
        // The percentage is assigned to Value unchanged, so it is read against whatever Minimum
        // and Maximum the bar has.
        progressBar.Value = progressPercentage;
      }));
    }

    public void Finish(bool cancelled)
    {
      this.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
      {
        // Hidden keeps the strip's layout space reserved, unlike Collapsed, so surrounding content
        // does not shift when progress starts and stops.
        statusBar.Visibility = Visibility.Hidden;
      }));
    }

    public void ShowUnhandledException(string exceptionMessage, Exception e)
    {
    }
  }
}
