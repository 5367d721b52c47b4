using System.Windows.Controls;

using com.ibm.team.foundation.ui.usercontrols;
using System.Windows;

namespace com.ibm.team.foundation.ui.wizards
{
    // UI util ? a page that shows a top panel, custom content in the middle, and some buttons
    public class WizardPage
    {
        // builds the wizard page with a title, summary and the content control
        public static Page CreateWizardPage(string windowTitle, string pageTitle, string summary, UserControl centerControl)
        {
            // windowTitle is not used; the result is a plain Page, not an RTCPage.
            Page page = new Page { Content = CreatePageContent(pageTitle, summary, centerControl) };
            return page;
        }

        #region Private methods

        // stacks the top panel (title, summary, error panel),
        // the content control and the button panel vertically
        private static FrameworkElement CreatePageContent(string pageTitle, string summary, UserControl centerControl)
        {
            // Order matters: header on top, custom content in the middle, buttons at the bottom.
            StackPanel stackPanel = new StackPanel();
            stackPanel.Orientation = Orientation.Vertical;

            TopPanel topPanel = new TopPanel(pageTitle, summary);
            stackPanel.Children.Add(topPanel);

            stackPanel.Children.Add(centerControl);

            // The panel keeps its default handler and disabled buttons until the caller wires it.
            WizardButtonPanel buttonPanel = new WizardButtonPanel();
            stackPanel.Children.Add(buttonPanel);

            return stackPanel;
        }

        #endregion
    }
}
