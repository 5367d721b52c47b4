/*
 * Command binding base that can also be asked directly, as a bool, whether its command may
 * execute.
 */
using System.Windows;
using System.Windows.Input;

namespace com.ibm.team.workitem.ui.bindings
{
    public abstract class AbstractWICommandBinding : CommandBinding
    {
        public abstract bool CanExecuteCommand(object sender, CanExecuteRoutedEventArgs e);
    }
}
