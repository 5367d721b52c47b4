namespace com.ibm.team.scm.ui.jazzproperties {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Drawing.Design;
    using System.IO;
    using System.Threading;
    using System.Windows;
    using System.Windows.Threading;
    using System.Xml.Serialization;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.filesystem.client.dilemma;
    using com.ibm.team.filesystem.client.rest.parameters;
    using com.ibm.team.filesystem.rest.client.resource;
    using com.ibm.team.scm.ui.dialogs;
    using com.ibm.team.scm.ui.itemssources;
    using com.ibm.team.scm.ui.resources;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.ui.client;
    using com.ibm.team.foundation.ui.dialogs;
    using com.ibm.team.foundation.ui.util;
    using com.ibm.team.foundation.ui.wpf;
    using com.ibm.team.RTC.NET.diagnostic;
    using Property = com.ibm.team.scm.Property;

    /// <summary>
    /// Methods that take a ResourcePropertyData object and set the properites of the file.
    /// It is still up to the window to refresh the props when it needs to,
    /// We do not want to do it here because it will take time to do so.
    /// </summary>
    public class PropertiesGetSetter
    {
        /// <summary>
        /// Static, so the remembered answer to the invalid content type prompt is shared by every
        /// caller in the process and lasts until a request with a different content type resets it.
        /// </summary>
        private static string previousInvalidMime = null;

        /// <summary>
        /// Set only after the user answers the invalid content type prompt; while true, that prompt
        /// is not shown again for the remembered content type.
        /// </summary>
        private static bool rememberMimePreference = false;

        /// <summary>
        /// Holds "continue" or "fail", which is passed to the client as the instruction for the
        /// invalid content type dilemma.
        /// </summary>
        private static string previousDecision = null;

        /// <summary>
        /// This sets the line delimiter giving status to the user with a popup dialog over the component box.
        /// </summary>
        /// <param name="dto">Data object representing a resource whose properties we would like to change</param>
        /// <param name="delimiter">The line delimiter to change to</param>
        ///  <returns>Return DTO containing informaitoni about the properties.</returns>
        public static ResourcePropertyChangeResultDTO ChangeLineDelimiterWithProgress(ResourcePropertyData dto, String delimiter)
        {
            ParmsResourcePropertyChange change = new ParmsResourcePropertyChange();
            change.lineDelimiter = delimiter;
            return SetPropertiesWithProgress(dto, change, SCMUILibraryResources.LINE_DELIMITER_PROGRESS);
        }

        /// <summary>
        /// This sets the mime time giving status to the user with a popup dialog over the component box.
        /// </summary>
        /// <param name="dto">Data object representing a resource whose properties we would like to change</param>
        /// <param name="mimeType">The file's type string to change to</param>
        ///  <returns>Return DTO containing informaitoni about the properties.</returns>
        public static ResourcePropertyChangeResultDTO ChangeMimeTypeWithProgress(ResourcePropertyData dto, String mimeType)
        {
            ParmsResourcePropertyChange change = new ParmsResourcePropertyChange();
            change.mimeType = mimeType;
            return SetPropertiesWithProgress(dto, change, SCMUILibraryResources.MIME_TYPE_PROGRESS);
        }

        /// <summary>
        /// This sets the executable giving status to the user with a popup dialog over the component box.
        /// </summary>
        /// <param name="dto">Data object representing a resource whose properties we would like to change</param>
        /// <param name="executable">True if file should be marked as executable, false otherwise.</param>
        ///  <returns>Return DTO containing informaitoni about the properties.</returns>
        public static ResourcePropertyChangeResultDTO ChangeExecutablePropertyWithProgress(ResourcePropertyData dto, Boolean executable)
        {
            ParmsResourcePropertyChange change = new ParmsResourcePropertyChange();
            change.executable = executable;
            return SetPropertiesWithProgress(dto, change, SCMUILibraryResources.EXECUTABLE_PROPERTY_PROGRESS);
        }

        /// <summary>
        /// This sets the symlink type giving status to the user with a popup dialog over the component box.
        /// </summary>
        /// <param name="dto">Data object representing a resource whose properties we would like to change</param>
        /// <param name="type">string representation of the new symlink type</param>
        ///  <returns>Return DTO containing informaitoni about the properties.</returns>
        public static ResourcePropertyChangeResultDTO ChangeSymlinkTypeWithProgress(ResourcePropertyData dto, String type)
        {
            ParmsResourcePropertyChange change = new ParmsResourcePropertyChange();
            change.linkType = type;
            return SetPropertiesWithProgress(dto, change, SCMUILibraryResources.SYMLINK_TYPE_CHANGE_PROGRESS);
        }

        /// <summary>
        /// This replaces user properites getting passed in from a component.
        /// It will tell the components properties to get changed.
        /// </summary>
        /// <param name="dto">Data object representing a resource whose properties we would like to change</param>
        /// <param name="dictionary">Dictionary of properties to store on the file.</param>
        ///  <returns>Return DTO containing informaitoni about the properties.</returns>
        public static ResourcePropertyChangeResultDTO ReplaceUserPropertiesWithProgress(ResourcePropertyData dto, PropertyDictionary dictionary)
        {
            ParmsResourcePropertyChange change = new ParmsResourcePropertyChange();

            // The array is sized from Count before the loop fills it, so each key lands in exactly
            // one slot; an empty dictionary sends an empty replacement set.
            ParmsProperty[] replacementProperties = new ParmsProperty[dictionary.Count];
            int iCounter = 0;
            // Dictionary keys are unique, so no duplicate property names reach the client from
            // this overload.
            foreach (string propertyName in dictionary.Keys)
            {
                ParmsProperty property = new ParmsProperty();
                property.propertyName = propertyName;
                property.propertyValue = dictionary[propertyName];
                replacementProperties[iCounter] = property;
                iCounter++;
            }

            change.replacementProperties = replacementProperties;
            return SetPropertiesWithProgress(dto, change, SCMUILibraryResources.USER_PROPERTIES_PROGRESS);
        }

        /// <summary>
        /// This replaces user properites getting passed in from a component.
        /// It will tell the components properties to get changed.
        /// </summary>
        /// <param name="dto">Data object representing a resource whose properties we would like to change</param>
        /// <param name="userProperties">Collection of properties to store on the file.</param>
        ///  <returns>Return DTO containing informaitoni about the properties.</returns>
        public static ResourcePropertyChangeResultDTO ReplaceUserPropertiesWithProgress(ResourcePropertyData dto, Property[] userProperties)
        {
            ParmsResourcePropertyChange change = new ParmsResourcePropertyChange();

            // Unlike the dictionary overload, duplicate keys in this array are passed through as
            // they are.
            ParmsProperty[] replacementProperties = new ParmsProperty[userProperties.Length];
            int iCounter = 0;
            foreach (Property propertyKeyPair in userProperties)
            {
                ParmsProperty property = new ParmsProperty();
                property.propertyName = propertyKeyPair.Key;
                property.propertyValue = propertyKeyPair.Value;
                replacementProperties[iCounter] = property;
                iCounter++;
            }

            change.replacementProperties = replacementProperties;
            return SetPropertiesWithProgress(dto, change, SCMUILibraryResources.USER_PROPERTIES_PROGRESS);
        }

        /// <summary>
        /// This sets the properties of the file to those specified in the change parameters.
        /// </summary>
        /// <param name="dto">Data object representing a resource whose properties we would like to change</param>
        /// <param name="change">Parameters signifying what properties to change and to what value</param>
        /// <param name="progressMessage">Message to display on the progress monitor</param>
        ///  <returns>Return DTO containing informaitoni about the properties.</returns>
        public static ResourcePropertyChangeResultDTO SetPropertiesWithProgress(ResourcePropertyData dto, ParmsResourcePropertyChange change, String progressMessage)
        {
            // Prompts are raised on the dispatcher of the calling thread, so this overload should
            // be called from the UI thread.
            return SetPropertiesWithProgress(dto, change, progressMessage, Dispatcher.CurrentDispatcher);
        }

        /// <summary>
        /// This sets the properties of the file to those specified in the change parameters.
        /// </summary>
        /// <param name="dto">Data object representing a resource whose properties we would like to change</param>
        /// <param name="change">Parameters signifying what properties to change and to what value</param>
        /// <param name="progressMessage">Message to display on the progress monitor</param>
        /// <param name="dispatcher">Dispatcher to be used to show prompts</param>
        ///  <returns>Return DTO containing informaitoni about the properties.</returns>
        private static ResourcePropertyChangeResultDTO SetPropertiesWithProgress(ResourcePropertyData dto, ParmsResourcePropertyChange change, String progressMessage, Dispatcher dispatcher)
        {
            ResourcePropertyChangeResultDTO resultDto = null;
            IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(dispatcher, CommonMessages.OPERATION_PROGRESS_MESSAGE);
            OperationRunner<object, ResourcePropertyChangeResultDTO> runner = new OperationRunner<object, ResourcePropertyChangeResultDTO>(viewer);
            // Blocking makes Run return only after the completion delegate has run, so resultDto
            // is set before it is returned below.
            runner.IsBlocking = true;
            // Without multithreaded UI support the error is thrown back to the caller instead of
            // being shown in a dialog by the completion delegate.
            if (!ClientUIEnvironment.CurrentClientUIProvider.SupportsMultiThreadedUI())
            {
                runner.ThrowExceptions = true;
            }

            runner.Run(delegate(object nullObject, IProgressMonitor monitor)
            {
                // The work total of 5 is handed entirely to the sub monitor for the client call.
                monitor = ProgressMonitorUtil.BeginWork(monitor, progressMessage, 5);
                try
                {
                    FilesystemClient client = FilesystemClient.DefaultInstance;
                    // Create a desicion for the auto-dilemma handling.
                    InvalidMimeTypeDilemma mimeDecision = new InvalidMimeTypeDilemma();
                    // A remembered decision is reused only when the new request carries the same
                    // content type that failed before; any other content type clears the memory so
                    // the user is asked again.
                    if (rememberMimePreference)
                    {
                        // If the change in mime preference still requires a MIME override, remember the preference.
                        if (!String.IsNullOrEmpty(previousInvalidMime) && previousInvalidMime.Equals(change.mimeType))
                        {
                            mimeDecision.InvalidMimeDilemmaGeneralInstruction = previousDecision;
                        }
                        else
                        {
                            rememberMimePreference = false;
                            previousInvalidMime = null;
                            // Resetting to "continue" here does not reach mimeDecision, so this
                            // request goes out with the dilemma's own default instruction.
                            previousDecision = "continue";
                        }
                    }

                    ResourcePropertyChangeResultDTO propResultDTO = client.SetResourceProperties(dto.SandboxPath, dto.LocalFullPath, change, mimeDecision, new SubProgressMonitor(monitor, 5));
                    return propResultDTO;
                }
                finally
                {
                    monitor.Done();
                }
            }, null, delegate(object nullObject, ResourcePropertyChangeResultDTO result, bool isCancelled, Exception error)
            {
                // On cancel resultDto stays null, so callers get null back for a cancelled change.
                if (isCancelled)
                {
                    // Do nothing
                    return;
                }

                if (error != null)
                {
                    if (ClientUIEnvironment.CurrentClientUIProvider.SupportsMultiThreadedUI())
                    {
                        dispatcher.Invoke(new ThreadStart(delegate
                        {
                            ExceptionHandler.Handle(SCMUILibraryResources.SET_PROPERTIES, SCMUILibraryResources.SET_PROPERTIES_ERROR, error);
                        }));
                        return;
                    }
                    else
                    {
                        // Reached only when ThrowExceptions was set above, so the error surfaces
                        // on the calling thread.
                        throw error;
                    }
                }
                else
                {
                    // The prompt is skipped once a decision is remembered, which keeps the retry
                    // below from asking again in a loop.
                    if ((result.MimeTypeFailures != null) && (result.MimeTypeFailures.Length > 0) && !rememberMimePreference)
                    {
                        dispatcher.Invoke(new ThreadStart(delegate
                        {
                            BasicMessageDialog dialog = new BasicMessageDialog(null, SCMUILibraryResources.InvalidMimeTitle,
                                                        string.Format(SCMUILibraryResources.InvalidMimeTypeMessage,
                                                                      result.MimeTypeFailures[0].MimeType),
                                                                      SystemIcons.Warning, BasicMessageDialog.OK_Cancel,
                                                                      MessageBoxResult.OK, new[] { SCMUILibraryResources.Continue,
                                                                      SCMUILibraryResources.Cancel });

                            WPFUtil.ShowModalDialog(dialog);
                            // Either answer retries the same change with the decision stored, so
                            // the second request carries "continue" or "fail" in its dilemma. The
                            // retry's result is discarded, and this call still returns the first
                            // result, which lists the failures.
                            if (dialog.Result == MessageBoxResult.OK)
                            {
                                rememberMimePreference = true;
                                previousInvalidMime = result.MimeTypeFailures[0].MimeType;
                                previousDecision = "continue";
                                // Recursive call on the same dispatcher; the retry runs its own
                                // blocking runner inside this completion delegate.
                                SetPropertiesWithProgress(dto, change, progressMessage, dispatcher);
                            }
                            else if (dialog.Result == MessageBoxResult.Cancel)
                            {
                                rememberMimePreference = true;
                                previousInvalidMime = result.MimeTypeFailures[0].MimeType;
                                previousDecision = "fail";
                                SetPropertiesWithProgress(dto, change, progressMessage, dispatcher);
                            }
                        }));
                    }
                }

                // Reached after an error only in multithreaded mode, where the branch above
                // returns first; otherwise it holds the first result, even when a retry was made.
                resultDto = result;

            });

            return resultDto;
        }

        /// <summary>
        /// Gets the property information in the form of a ResourcePropertyData object.
        /// </summary>
        /// <param name="strFullPath">File's absolute path</param>
        /// <param name="computeFully">Determines if the property information will be fully computed.</param>
        /// <param name="isException">out parameter signifying if an exception is thrown.</param>
        /// <returns>ResourcePropertyData object containing information on caching and properties information.</returns>
        public static ResourcePropertyData GetPropertiesWithProgress(string strFullPath, bool computeFully, out bool isException)
        {
            isException = false;
            FilesystemClient client = FilesystemClient.DefaultInstance;
            // A null result means the path is not in a loaded sandbox, so null is returned without
            // starting any work.
            string sandboxString = client.GetCopyFileArea(strFullPath);
            if (sandboxString != null)
            {
                FSServiceInterfaceManager interfaceManager = FSServiceInterfaceManager.DefaultInstance;

                // Properties are only queried while the daemon for this sandbox is running;
                // otherwise null comes back and isException stays false.
                if (interfaceManager.IsDaemonRunning(sandboxString))
                {
                    return GetPropertiesWithProgress(sandboxString, strFullPath, computeFully, out isException);
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the property information in the form of a ResourcePropertyData object.
        /// </summary>
        /// <param name="sandbox">string path to the sandbox root of file</param>
        /// <param name="strFullPath">File's absolute path</param>
        /// <param name="computeFully">Determines if the property information will be fully computed.</param>
        /// <param name="isException">out parameter signifying if an exception is thrown.</param>
        /// <returns>ResourcePropertyData object containing information on caching and properties information.</returns>
        public static ResourcePropertyData GetPropertiesWithProgress(string sandbox, string strFullPath, bool computeFully, out bool isException)
        {
            ResourcePropertyData propData = null;
            Exception exception = null;
            IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(Dispatcher.CurrentDispatcher, CommonMessages.OPERATION_PROGRESS_MESSAGE);
            OperationRunner<object, ResourcePropertyData> runner = new OperationRunner<object, ResourcePropertyData>(viewer);
            runner.IsBlocking = true;

            runner.Run(delegate(object nullObject, IProgressMonitor monitor)
            {
                // The fixed 30 step plus the 50 of the sub monitor make 80 of the 100, and Done
                // completes the rest.
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.PROPERTIES_PROGRESS, 100);
                try
                {
                    monitor.Worked(30);
                    // propData is also captured here, so the value is returned even though the
                    // completion delegate never assigns it.
                    propData = ResourcePropertyData.GetResourceProperties(strFullPath, sandbox, computeFully, new SubProgressMonitor(monitor, 50));
                    return propData;
                }
                finally
                {
                    monitor.Done();
                }
            }, null, delegate(object nulObject, ResourcePropertyData result, bool isCancelled, Exception error)
            {
                if (isCancelled)
                {
                    // Do nothing
                    return;
                }

                if (error != null)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, error);
                    // The error is only traced and reported through isException; the caller gets
                    // whatever propData holds, which is null if the fetch threw.
                    exception = error;
                }

            });

            // False on cancel as well as on success, so a null return with isException false can
            // mean cancelled.
            isException = !(exception == null);

            return propData;
        }
    }
}
