/*
 * Code-behind for a XAML resource dictionary; its constructor only loads the resources declared in
 * the markup.
 */
using System.Windows.Markup;
using System.Windows;

namespace com.ibm.team.foundation.ui.explorer.admin
{
    public partial class AdminConsoleUserResourceDictionary : ResourceDictionary
    {
        public AdminConsoleUserResourceDictionary()
        {
            InitializeComponent();
        }
    }
}
