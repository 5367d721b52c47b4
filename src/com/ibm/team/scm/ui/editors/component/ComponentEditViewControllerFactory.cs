using com.ibm.team.foundation.ui.editors;
using System.Windows;
using System;

namespace com.ibm.team.scm.ui.editors.component
{
    /// <summary>
    /// Factory that hands out component edit controllers; one shared instance is created lazily
    /// under a lock.
    /// </summary>
    class ComponentEditViewControllerFactory : IRtcEditViewControllerFactory
    {
        private static ComponentEditViewControllerFactory instance;
        public static ComponentEditViewControllerFactory DefaultInstance
        {
            get
            {
                // The lock keeps two threads from each building an instance on first access;
                // lockClass is a static field initialized before any static member use, so it is
                // never null here.
                lock (lockClass)
                {
                    if (instance == null)
                    {
                        instance = new ComponentEditViewControllerFactory();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Creates Controller Object for Component.
        /// </summary>
        /// <param name="parent">Parent DependencyObject of returned UI element.</param>
        /// <param name="uniqueFileName">String with file name before increment</param> 
        /// <param name="documentId">Unique Object Id</param>
        /// <param name="newArtifact">Flag to indicate new components</param>
        public RtcEditViewController CreateController(DependencyObject parent, string uniqueFileName, uint documentId, bool newArtifact)
        {
            // The new-artifact flag is passed through, so the same factory serves both opening and
            // creating a component.
            RtcEditViewController controller = new ComponentEditViewController(parent, uniqueFileName, documentId, newArtifact);
            return controller;
        }

        private static object lockClass = new object();
    }
}
