/*
 * Opens the wizard for connecting to project areas on the hub by building its controller around
 * the given parent control and then showing it.
 */
using System.Windows;

using com.ibm.team.process.ui.jazzhub.wizards.connecttoprojectarea;

namespace com.ibm.team.process.ui.jazzhub.wizards
{
    public class JazzHubProjectWizardLauncher
    {
        public static void ConnectToMyProjectAreas(DependencyObject parentControl)
        {
            ConnectToJazzHubProjectAreaWizardController wizardController = new ConnectToJazzHubProjectAreaWizardController(parentControl);
            wizardController.Show();
        }
    }
}
