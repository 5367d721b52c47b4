/*
 * Command handler that refreshes an embedded expander control. It is enabled exactly when a
 * control was supplied to the constructor, and execution just calls that control's Refresh.
 */
using com.ibm.team.foundation.ui.usercontrols.expander;


namespace com.ibm.team.feeds.handlers
{
    public class RefreshSectionCommandHandler
    {
        private readonly IExpanderEmbeddedControl control;

        public RefreshSectionCommandHandler(IExpanderEmbeddedControl control)
        {
            this.control = control;
        }

        public void CmdExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (control != null)
            {
                control.Refresh();
            }
        }
        
        public void CmdCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (control != null);
        }
    }
}
