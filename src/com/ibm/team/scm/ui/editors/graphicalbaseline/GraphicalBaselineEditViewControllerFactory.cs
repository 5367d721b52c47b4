using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.repository.client;
using com.ibm.team.scm.ui.graphicalbaseline;
using com.ibm.team.scm.ui.resources;
using System;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.editors.graphicalbaseline
{
    /// <summary>
    /// Factory for graphical baseline controllers; one shared instance is created lazily under a
    /// lock.
    /// </summary>
    public class GraphicalBaselineEditViewControllerFactory : IRtcEditViewControllerFactory
    {
        private static GraphicalBaselineEditViewControllerFactory instance;
        public static GraphicalBaselineEditViewControllerFactory DefaultInstance
        {
            get
            {
                lock (lockClass)
                {
                    if (instance == null)
                    {
                        instance = new GraphicalBaselineEditViewControllerFactory();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Creates Controller Object for Graphical Baselines.
        /// </summary>
        /// <param name="parent">Parent DependencyObject of returned UI element.</param>
        /// <param name="uniqueFileName">String with file name before increment</param> 
        /// <param name="uniqueDocumentId">Unique Object Id</param>
        /// <param name="newArtifact">Flag to indicate a new artifact</param>
        public RtcEditViewController CreateController(DependencyObject parent, string uniqueFileName, uint uniqueDocumentId, bool newArtifact)
        {
            // The new-artifact flag is ignored because the graph editor always opens an existing
            // component.
            RtcEditViewController controller = new GraphicalBaselineEditViewController(parent, uniqueFileName, uniqueDocumentId);
            return controller;
        }

        private static object lockClass = new object();
    }
}
