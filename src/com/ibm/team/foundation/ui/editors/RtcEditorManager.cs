using System;
using System.Collections.Generic;
using System.Windows;

namespace com.ibm.team.foundation.ui.editors
{
    /// <summary>
    /// Process-wide registry of controllers, indexed both by file name and by numeric document id;
    /// both maps are changed together under lockControllers.
    /// </summary>
    public class RtcEditorManager
    {
        // instance code
        private static object lockClass = new object();
        private static RtcEditorManager instance;
        /// <summary>
        /// Lazy creation under lockClass, so concurrent first calls still share one instance.
        /// </summary>
        public static RtcEditorManager DefaultInstance
        {
            get
            {
                lock (lockClass)
                {
                    if (instance == null)
                    {
                        instance = new RtcEditorManager();
                    }
                }
                return instance;
            }
        }


        private Dictionary<string, RtcEditViewController> controllersByFileName = new Dictionary<String, RtcEditViewController>();
        private Dictionary<uint, RtcEditViewController> controllersById = new Dictionary<uint, RtcEditViewController>();
        private object lockControllers = new object();
        /// <summary>
        /// Static and starting at 1, so no controller ever gets id 0; DeleteController relies on
        /// that by treating 0 as not found.
        /// </summary>
        private static uint runningEditorCounter = 1;

        private RtcEditorManager()
        {
        }

        /// <summary>
        /// Returns a new controller for artifact that has not been saved yet.
        /// The editor manager gives the new controller a temporal document id,
        /// which later have to be modified by the controller when the artifact created on the
        /// server. (see UpdateEditor)
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="factory"></param>
        /// <returns></returns>
        public RtcEditViewController GetControllerForNew(DependencyObject parent, IRtcEditViewControllerFactory factory)
        {
            RtcEditViewController controller = null; ;

            lock (lockControllers)
            {
                // Second resolution key: two new items created within the same second produce the
                // same key and Add throws.
                string datetimepart = DateTime.Now.ToString(@"yyyyMMdd-HHmmss");
                // The last argument marks the controller as one for an artifact not yet on the
                // server.
                controller = factory.CreateController(parent, datetimepart, runningEditorCounter, true);
                controllersByFileName.Add(datetimepart, controller);
                controllersById.Add(runningEditorCounter, controller);
                runningEditorCounter++;
            }

            return controller;
        }

        /// <summary>
        /// Returns a controller for the passed Artifact URI.
        /// The out boolean indicates, whether there was already a document.
        /// When there's no document the new one is created and added.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="uniqueFileName"></param>
        /// <param name="exists"></param>
        /// <param name="factory"></param>
        /// <returns></returns>
        public RtcEditViewController GetController(DependencyObject parent, string uniqueFileName, out bool exists, IRtcEditViewControllerFactory factory)
        {
            RtcEditViewController controller = null;

            lock (lockControllers)
            {
                // A controller whose Editor is null belongs to a closed document; it is cleaned up
                // and replaced rather than handed back.
                if (controllersByFileName.ContainsKey(uniqueFileName))
                {
                    // we found a existing controller for that file, we check if the
                    // controller/document still exists within VS.
                    RtcEditViewController existingController = controllersByFileName[uniqueFileName];
                    // there can be controllers, that does not have an editor instance anymore.
                    // e.g. the user closes the document, the isDirty() callback will be canceld
                    // (null expection) in the RtcEditorPane._rdt_EditorDirtyChanged method.
                    if (existingController.Editor != null)
                    {
                        exists = true;
                        return existingController;
                    }
                    else
                    {
                        // The old entries are not removed from either map here, so the Add calls
                        // below throw if the stale file name key is still present.
                        existingController.CleanupController();
                    }
                }

                // in all other cases we create a new controllers that will subsequently
                // create a new document.
                controller = factory.CreateController(parent, uniqueFileName, runningEditorCounter, false);
                controllersByFileName.Add(uniqueFileName, controller);
                controllersById.Add(runningEditorCounter, controller);
                runningEditorCounter++;
                exists = false;
            }
            return controller;
        }

        public RtcEditViewController GetController(string uniqueFileName)
        {
            lock (lockControllers)
            {
                if (controllersByFileName.ContainsKey(uniqueFileName))
                {
                    return controllersByFileName[uniqueFileName];
                }
            }

            return null;
        }

        /// <summary>
        /// Reads controllersById without taking lockControllers, unlike the other accessors.
        /// </summary>
        public RtcEditViewController GetControllerById(uint documentId)
        {
            if (controllersById.ContainsKey(documentId))
            {
                return controllersById[documentId];
            }
            return null;
        }

        internal void DeleteController(String uniqueFileName)
        {
            lock (lockControllers)
            {
                RtcEditViewController controller = null;
                if (!String.IsNullOrEmpty(uniqueFileName))
                {
                    if (controllersByFileName.ContainsKey(uniqueFileName))
                    {
                        controller = controllersByFileName[uniqueFileName];
                        controllersByFileName.Remove(uniqueFileName);
                    }
                    // If the name was absent, controller is null here and ContainsValue(null)
                    // looks for a null value.
                    if (controllersById.ContainsValue(controller))
                    {
                        uint id = 0;
                        // Linear search by reference, since the map is keyed by id and not by
                        // controller.
                        foreach (KeyValuePair<uint, RtcEditViewController> pair in controllersById)
                        {
                            if (pair.Value == controller)
                            {
                                id = pair.Key;
                                break;
                            }
                        }

                        if (id != 0)
                        {
                            controllersById.Remove(id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Swaps the temporary timestamp key for the server artifact id; the numeric id stays the
        /// same.
        /// </summary>
        internal void UpdateEditor(uint documentId, string artifactId)
        {
            lock (lockControllers)
            {
                if (controllersById.ContainsKey(documentId))
                {
                    RtcEditViewController controller = controllersById[documentId];
                    if (controller != null)
                    {
                        string keyToRemove = String.Empty;
                        foreach (KeyValuePair<string, RtcEditViewController> pair in controllersByFileName)
                        {
                            if (pair.Value == controller)
                            {
                                keyToRemove = pair.Key;
                                break;
                            }
                        }
                        // keyToRemove starts as an empty string, never null, so Remove always
                        // runs, harmlessly for a missing key. Add throws if artifactId is already
                        // a key.
                        if (keyToRemove != null)
                        {
                            controllersByFileName.Remove(keyToRemove);
                        }
                        controllersByFileName.Add(artifactId, controller);
                    }
                }
            }
        }

    }
}
