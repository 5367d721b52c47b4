/*
 * Code-behind for a XAML resource dictionary; the constructor loads its markup.
 */
using System.Windows;
using System.Windows.Controls;
namespace com.ibm.team.foundation.ui {
    public partial class CheckboxTreeItemResourceDictionary : ResourceDictionary{
        public CheckboxTreeItemResourceDictionary() {
            InitializeComponent();
        }
    }
}
