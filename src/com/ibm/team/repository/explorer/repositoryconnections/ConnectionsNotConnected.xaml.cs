using System.Windows.Controls;
using com.ibm.team.repository.explorer.repositoryconnections.resources;

namespace com.ibm.team.repository.explorer.repositoryconnections
{
    /// <summary>
    /// The page the connections view shows while no repository connection exists.
    /// </summary>
    public partial class ConnectionsNotConnected : UserControl
    {
        public ConnectionsNotConnected()
        {
            InitializeComponent();
            this.MessageText.Text = RepositoryConnectionsNamespaceResources.NOT_CONNECTED_MESSAGE;
        }
    }
}
