/*
 * Password-box dialog for a hidden property value; when an existing value is assumed, a
 * placeholder is shown and cleared on first focus, and any change enables OK.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.build.ui
{
    public partial class InputHiddenPropValue : System.Windows.Window
    {
        private bool firstTimeFocus = true;

        public InputHiddenPropValue(
            DependencyObject parent, bool startEmpty)
            : base() {
            InitializeComponent();

            WPFUtil.ParentToWin32Window(parent, this);
            
            // only if it is not starting empty then do stuff with the initial value
            if (!startEmpty)
            {
              // Set before PasswordChanged is hooked, so the placeholder alone does not enable OK.
              HiddenPropValue.Password = "*****";

              // add this event to clear the input if not being altered
              HiddenPropValue.GotFocus += new RoutedEventHandler(HiddenPropValue_GotFocus);
            }
            HiddenPropValue.PasswordChanged += new RoutedEventHandler(HiddenPropValue_PasswordChanged);
        }

       void HiddenPropValue_PasswordChanged(object sender, RoutedEventArgs e)
        {
           SetDirty();
        }
         
       /// <summary>
       /// Runs once: it clears the placeholder so it is not returned as the value, enables OK, then
       /// unhooks itself.
       /// </summary>
       void HiddenPropValue_GotFocus(object sender, RoutedEventArgs e)
       {
         if(firstTimeFocus)
         {
           firstTimeFocus = false;
           HiddenPropValue.Password = "";
           SetDirty();
           HiddenPropValue.GotFocus -= HiddenPropValue_GotFocus;
         }
       }

       private void SetDirty()
       {
           okButton.IsEnabled = true;
       }


        /// <summary>
        /// If the box never gets focus, this still returns the placeholder.
        /// </summary>
        public string GetHiddenPropertyValue()
        {
            return HiddenPropValue.Password;
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
