/*
 * Keeps one process-wide registry of change sets whose comments are being edited, keyed by
 * change-set item id and holding the text typed so far. Callers reach it through DefaultInstance.
 * They record or refresh an edit with AddChangesetForCommentBeingEdited, drop it with
 * RemoveChangesetForCommentBeingEdited when the edit ends, and query it with the remaining
 * methods. Adds and removes lock the dictionary itself, while the lookups read it without taking
 * that lock.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.ui.data;
using System.Windows;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.dialogs.preferences;
using com.ibm.team.scm.common.preferences;

namespace com.ibm.team.filesystem.ui.uiutil
{
    public class ChangeSetCommentEditManager
    {
        /// <summary>
        /// Created lazily by DefaultInstance and null until the first access.
        /// </summary>
        private static ChangeSetCommentEditManager instance = null;
        /// <summary>
        /// Guards the creation of instance so that concurrent first calls build only one manager.
        /// </summary>
        private static object lockInstance = new Object();

        /// <summary>
        /// Maps a change-set item id to its in-progress comment text, with at most one entry per
        /// id.
        /// </summary>
        Dictionary<string, string> ChangeSetsForCommentsBeingEdited = new Dictionary<string, string>();

        /// <summary>
        /// Private, so DefaultInstance is the only way to obtain a manager.
        /// </summary>
        private ChangeSetCommentEditManager()
        {
        }

        public static ChangeSetCommentEditManager DefaultInstance
        {
            get
            {
                lock (ChangeSetCommentEditManager.lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new ChangeSetCommentEditManager();
                    }

                }
                return instance;
            }
        }

        /// <summary>
        /// Inserts a new entry or overwrites the text of an existing one, so repeated calls for the
        /// same id keep only the latest comment.
        /// </summary>
        public void AddChangesetForCommentBeingEdited(string changesetItemId, string comment)
        {
            lock (ChangeSetsForCommentsBeingEdited)
            {
                if (!ChangeSetsForCommentsBeingEdited.ContainsKey(changesetItemId))
                {
                    ChangeSetsForCommentsBeingEdited.Add(changesetItemId, comment);
                }
                else
                {
                    ChangeSetsForCommentsBeingEdited[changesetItemId] = comment;
                }
            }
        }

        /// <summary>
        /// Removing an id that is not present does nothing.
        /// </summary>
        public void RemoveChangesetForCommentBeingEdited(string changesetItemId)
        {
            lock (ChangeSetsForCommentsBeingEdited)
            {
                if (ChangeSetsForCommentsBeingEdited.ContainsKey(changesetItemId))
                {
                    ChangeSetsForCommentsBeingEdited.Remove(changesetItemId);
                }
            }

        }

        public bool AreThereChangeSetsForCommentsBeingEdited()
        {
            return ChangeSetsForCommentsBeingEdited.Keys.Count > 0;
        }

        public bool IsCommentBeingEdited(string changesetItemId)
        {
            return ChangeSetsForCommentsBeingEdited.ContainsKey(changesetItemId);
        }

        /// <summary>
        /// Returns an empty string for an id that is not being edited, which looks the same as an
        /// id whose stored comment is empty; IsCommentBeingEdited tells the two apart.
        /// </summary>
        internal string GetCommentBeingEdited(string changesetItemId)
        {
            if (ChangeSetsForCommentsBeingEdited.ContainsKey(changesetItemId))
            {
                return ChangeSetsForCommentsBeingEdited[changesetItemId];
            }
            return string.Empty;
        }
    }
}
