using System.Windows;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.resources;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
    /// <summary>
    /// stores  trees treeitems
    /// </summary>
    public class LoadRepoWSTreeItems : ObservableCollection<TreeItem>
    {
        /// <summary>
        /// constructor of the class.
        /// </summary>
        public LoadRepoWSTreeItems() 
            : base()
        {

        }
    }
}
