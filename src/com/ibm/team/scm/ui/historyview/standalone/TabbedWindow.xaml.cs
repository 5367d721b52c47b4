/*
 * Hosts the history view, sets the window icon when the image is found, and hides the window
 * instead of closing it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;
using com.ibm.team.scm.ui.historyview.view;

namespace com.ibm.team.scm.ui.historyview.standalone
{
    /// <summary>
    /// Interaction logic for TabbedWindow.xaml
    /// </summary>
    public partial class TabbedWindow : Window
    {
        public TabbedWindow()
        {
            InitializeComponent();

            // app icon
            Uri iconUri = ImagePool.GetImageUri("historyview.gif", "EnabledIcons/");
            if (iconUri != null)
            {
                this.Icon = BitmapFrame.Create(iconUri);
            }
        }

        void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling the close keeps this window and its dispatcher thread alive, so the
            // shared instance can be shown again later.
            e.Cancel = true;
            this.Hide();
        }
    }
}
