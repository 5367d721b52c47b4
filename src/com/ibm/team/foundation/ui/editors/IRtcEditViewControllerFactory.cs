using System.Windows;

namespace com.ibm.team.foundation.ui.editors
{
    /// <summary>
    /// A factory for creating controllers of the appropriate type
    /// </summary>
    public interface IRtcEditViewControllerFactory
    {
        /// <summary>
        /// Create a controller of the appropriate type
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="uniqueFileName">The unique (readable) file name of the editor</param>
        /// <param name="uniqueDocumentId">The unique (non readable) document identifier</param>
        /// <param name="newArtifact">Whether or not the editor is creating a new artifact or editing an existing one</param>
        /// <returns>The controller of the appropriate type</returns>
        RtcEditViewController CreateController(DependencyObject parent, string uniqueFileName, uint uniqueDocumentId, bool newArtifact);
    }
}
