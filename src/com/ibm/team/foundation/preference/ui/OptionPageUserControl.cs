/*
 * Base WPF control for option pages. It runs InitializeUIOnOpen each time Loaded is raised, and
 * its default SetOptionPage and OnSave do nothing and allow the save. Subclasses override them,
 * and returning false from OnSave cancels the apply.
 */
using System.Windows.Controls;
using System.Windows;
using com.ibm.team.foundation.preference.pages;

namespace com.ibm.team.foundation.preference.ui
{
    public class OptionPageUserControl : UserControl
    {
        public OptionPageUserControl()
        {
            this.Loaded += new RoutedEventHandler(OptionPageUserControl_Loaded);
        }

        void OptionPageUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            InitializeUIOnOpen();
        }

        public virtual void InitializeUIOnOpen() { }

        public virtual void SetOptionPage(TeamConcertOptionPage optionPage) { }

        public virtual bool OnSave()
        {
            return true;
        }
    }
}
