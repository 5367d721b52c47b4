/*
 * Message dialog that adds a list of detail strings to the basic dialog. The list is built after
 * the base constructor has set up the title, message, icon and buttons, and is then handed to
 * SetDialogContent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Drawing;

namespace com.ibm.team.foundation.ui.dialogs {

    /// <summary>
    /// Shows a message dialog with a list of details.
    /// </summary>
    public class DetailedMultipleMessageDialog : BasicMessageDialog {

        #region Constructors

        public DetailedMultipleMessageDialog(DependencyObject parent, string dialogTitle, string message,
                                               string[] details, Icon icon, MessageBoxResult[] buttons,
                                               MessageBoxResult defaultButton)
            : base(parent, dialogTitle, message, icon, buttons, defaultButton) {

            FrameworkElement detailList = CreateDialogContent(details);
            SetDialogContent(detailList);
        }
        #endregion

        #region Helper methods

        private FrameworkElement CreateDialogContent(string[] details) {
            ListBox list = new ListBox();
            list.Visibility = Visibility.Visible;
            list.Margin = new Thickness(2);
            // The fixed height of 150 keeps a long list of details from growing the dialog; rows
            // beyond it scroll inside the list box.
            list.Height = 150;

            // Each string becomes one row, in array order. An empty array gives an empty list, and
            // a null array throws here.
            foreach (string str in details) {
                list.Items.Add(str);
            }

            return list;
        }

        #endregion
    }
}
