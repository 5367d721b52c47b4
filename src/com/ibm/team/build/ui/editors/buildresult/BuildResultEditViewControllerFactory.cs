namespace com.ibm.team.build.ui.editors.buildresult
{
    using System.Windows;
    using com.ibm.team.foundation.ui.editors;

    /// <summary>
    /// The factory holds no state; it only creates a new controller for each opened build result
    /// editor.
    /// </summary>
    internal sealed class BuildResultEditViewControllerFactory : IRtcEditViewControllerFactory
    {

        private static BuildResultEditViewControllerFactory instance;
        private static object lockClass = new object();
                
        /// <summary>
        /// Default singleton constructor of the BuildResultEditViewControllerFactory,
        /// will he used from the OpenEditor-Extension implicitly
        /// </summary>
        public static BuildResultEditViewControllerFactory DefaultInstance
        {
            get
            {
                // Creation happens under a lock so that concurrent first accesses share a single
                // instance.
                lock (lockClass)
                {
                    if (instance == null)
                    {
                        instance = new BuildResultEditViewControllerFactory();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// creates controller for edited item
        /// </summary>
        /// <param name="parent">parent widget</param>
        /// <param name="uniqueFileName">unique editor file name</param>
        /// <param name="uniqueDocumentId">unique editor document identifier</param>
        /// <param name="newArtifact">true iff a new artifact is edited</param>
        /// <returns>edit view controller</returns>
        public RtcEditViewController CreateController(DependencyObject parent, string uniqueFileName, uint uniqueDocumentId, bool newArtifact)
        {
            BuildResultEditViewController bControler = new BuildResultEditViewController(parent, uniqueFileName, uniqueDocumentId, newArtifact);
            return bControler;
        }
    }
}
