/*
 * Turns a lock report into the list of versionable locks to act on, asking the user only when no
 * earlier choice applies. A remembered action skips the dialog. Otherwise LocksHeldDialog asks,
 * and its Remember box can store the answer back into the caller's action. A Yes outcome is
 * flattened from stream, to component, to versionable lock, giving one LockWrapper for each
 * versionable lock. GetRepoURL supplies the repository URL per stream.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using com.ibm.team.scm.ui.dialogs;

using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.filesystem.common.wrappers;

namespace com.ibm.team.scm.ui.util
{
    public class AutoLockUtil
    {
        /// <summary>
        /// Prompt user with a 3-way dialog, and return a list of LockWrapper for desired operation if user
        /// has selected "yes". The action parameter specifies whether an action has already been specified,
        /// no user prompt will be needed in this case.
        /// </summary>
        /// <param name="action">"release"|"hold"</param>
        /// <returns>null: proceed with operation but no locks to release </returns>
        public static List<LockWrapper> PromptForLocks(DependencyObject parent,
                                                       StreamLockReportDTO[] locks,
                                                       Boolean toRelease,
                                                       string message,
                                                       ref string action)
        {
            MessageBoxResult result;

            // Maps a remembered action onto the dialog's answer. With toRelease true, "release"
            // means Yes and "hold" means No. With toRelease false, "hold" means Yes and "release"
            // means No.
            switch (action)
            {
                case "hold":
                    if (toRelease)
                    {
                        result = MessageBoxResult.No;
                    }
                    else
                    {
                        result = MessageBoxResult.Yes;
                    }
                    break;

                case "release":
                    if (toRelease)
                    {
                        result = MessageBoxResult.Yes;
                    }
                    else
                    {
                        result = MessageBoxResult.No;
                    }
                    break;

                default:
                    LocksHeldDialog dialog = new LocksHeldDialog(parent, locks, toRelease, message);
                    result = dialog.ShowLocksHeldDialog();
                    // Only Yes and No are remembered; any other result leaves action unchanged.
                    // Because action is passed by ref, later calls with the same variable skip the
                    // dialog.
                    if (dialog.Remember)
                    {
                        if (result == MessageBoxResult.Yes)
                        {
                            action = toRelease ? "release" : "hold";
                        }
                        else if (result == MessageBoxResult.No)
                        {
                            action = toRelease ? "hold" : "release";
                        }
                    }
                    break;
            }

            // Every result other than Yes, including one read from the remembered action, returns
            // null.
            if (result == MessageBoxResult.Yes)
            {
                List<LockWrapper> wrappers = new List<LockWrapper>(locks.Length);
                foreach (StreamLockReportDTO streamLock in locks)
                {
                    string streamItemId = streamLock.StreamItemId;
                    // locked streams do not have a repo URI, or compIds
                    if ((streamLock.ComponentLockReports != null))
                    {
                        // Streams with no mapped repository URL contribute no wrappers, even when
                        // they hold component locks.
                        string repoURI = GetRepoURL(streamItemId);
                        if (!String.IsNullOrEmpty(repoURI))
                        {
                            foreach (ComponentLockReportDTO compLock in streamLock.ComponentLockReports)
                            {
                                string compItemId = compLock.ComponentItemId;
                                // Components with a null VersionableLocks collection are skipped.
                                if ((compLock.VersionableLocks != null))
                                {
                                    foreach (VersionableLockDTO verLock in compLock.VersionableLocks)
                                    {
                                        string verItemId = verLock.VersionableItemId;
                                        wrappers.Add(new LockWrapper(repoURI, verItemId, null, compItemId, streamItemId));
                                    }
                                }
                            } // for each compLock
                        } // repoURI
                    } // compLocks
                } // for each lock

                return wrappers;
            }

            return null;
        }

        /// <summary>
        /// Looks the stream up in the stream-to-repository map. The result is null when the map is
        /// null or has no entry, because TryGetValue leaves repoURL at its default.
        /// </summary>
        private static string GetRepoURL(string streamItemId)
        {
            IDictionary<string, string> repositoryMappings = LockUnlockUtility.GetStreamId2RepositoryURL();
            string repoURL = null;
            if (repositoryMappings != null)
            {
                repositoryMappings.TryGetValue(streamItemId, out repoURL);
            }
            return repoURL;
        }
    }
}
