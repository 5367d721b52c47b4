/*
 * Holds the options for producing a change log, loaded from and written back to the shared
 * ChangeLogPreferences instance. The constructor copies the stored values into settable
 * properties, so those properties can change without affecting the preferences until Save pushes
 * the differing values back. Save also maintains a list of previously used area locations, with
 * newly added ones placed at the front. getSavedReRootDepth re-reads the depth from the
 * preferences, and the two tooltip properties expose fixed resource strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.changeset.persistence;
using com.ibm.team.filesystem.changeset.resources;

namespace com.ibm.team.filesystem.changeset.ui.menu.ChangeLog
{
    public class ChangeLogParms
    {

        /// <summary>
        /// Stored through ShowTargets and round-tripped through the preferences like the other
        /// settings.
        /// </summary>
        public enum FlowDirection  { Incoming, Outgoing, Both };

        public bool SaveToClipboard { get; set; }
        public bool SaveToFile { get; set; }
        public string AreaLocation { get; set; }
        /// <summary>
        /// Never null once the constructor has run, because a missing stored list is replaced by an
        /// empty one; Save relies on this when it calls Contains and Insert.
        /// </summary>
        public List<String> SavedAreaLocations { get; set; }
        public bool IncludeComponents { get; set; }
        public bool IncludeBaselines { get; set; }
        public bool IncludeBaselinesCreator { get; set; }
        public bool IncludeBaselinesCreationDate { get; set; }
        public bool IncludeChangeSets { get; set; }
        public bool IncludeChangeSetsCreator { get; set; }
        public bool IncludeChangeSetsCreationDate { get; set; }
        public bool ShowChildWorkItems { get; set; }
        public bool IncludeWorkItems { get; set; }
        public bool IncludeFSChanges { get; set; }
        public bool IncludeVersionIds { get; set; }
        public bool IncludeItemIds { get; set; }
        public bool HideEmptyDirections { get; set; }
        public bool FilePathResolution { get; set; }

        /// <summary>
        /// Overwrites this object's ReRootDepth with the stored value before returning it, so any
        /// unsaved change to the property is lost. The result is the enum's underlying integer
        /// value.
        /// </summary>
        internal int getSavedReRootDepth(){
            ReRootDepth = ChangeLogPreferences.Instance.ReRootDepth;
            return (int)ReRootDepth;
        }
        public bool HideUnchangedComps { get; set; }
        public bool OutputInCSV { get; set; }
        /// <summary>
        /// ContributorName and Date are kept as plain strings, and Save compares them by string
        /// value, so an equal string is never written back.
        /// </summary>
        public String ContributorName { get; set; }
        public string Date { get; set; }
        public Depth ReRootDepth { get; set; }
        public FlowDirection ShowTargets { get; set; }
        public bool EnableGroupingWorkItems { get; set; }

        /// <summary>
        /// Field initializers run before the constructor body, so each instance reads these
        /// resource strings once and the tooltips never change afterwards.
        /// </summary>
        private string possibleDateFormats = ChangeSetExplorerResources.DATE_VALIDATION;
        public string DateTemplateToolTip { get { return possibleDateFormats; } }

        private string possibleNameFormats = ChangeSetExplorerResources.NAME_VALIDATION;
        public string NameTemplateToolTip { get { return possibleNameFormats; } }

        /// <summary>
        /// Every loaded setting comes from the same singleton, so two instances created without an
        /// intervening Save start with identical values. IncludeVersionIds and IncludeItemIds read
        /// from the preference members spelled with "IDs".
        /// </summary>
        public ChangeLogParms()
        {
            SaveToClipboard = ChangeLogPreferences.Instance.SaveToClipboard;
            SaveToFile = ChangeLogPreferences.Instance.SaveToFile;
            AreaLocation = ChangeLogPreferences.Instance.AreaLocation;
            IncludeComponents = ChangeLogPreferences.Instance.IncludeComponents;
            IncludeBaselines = ChangeLogPreferences.Instance.IncludeBaselines;
            IncludeBaselinesCreator = ChangeLogPreferences.Instance.IncludeBaselinesCreator;
            IncludeBaselinesCreationDate = ChangeLogPreferences.Instance.IncludeBaselinesCreationDate;
            IncludeChangeSets = ChangeLogPreferences.Instance.IncludeChangeSets;
            IncludeChangeSetsCreator = ChangeLogPreferences.Instance.IncludeChangeSetsCreator;
            IncludeChangeSetsCreationDate = ChangeLogPreferences.Instance.IncludeChangeSetsCreationDate;
            ShowChildWorkItems = ChangeLogPreferences.Instance.ShowChildWorkItems;
            IncludeWorkItems = ChangeLogPreferences.Instance.IncludeWorkItems;
            IncludeFSChanges = ChangeLogPreferences.Instance.IncludeFSChanges;
            IncludeVersionIds = ChangeLogPreferences.Instance.IncludeVersionIDs;
            IncludeItemIds = ChangeLogPreferences.Instance.IncludeItemIDs;
            HideEmptyDirections = ChangeLogPreferences.Instance.HideEmptyDirections;
            HideUnchangedComps = ChangeLogPreferences.Instance.HideUnchangedComps;
            OutputInCSV = ChangeLogPreferences.Instance.OutputInCSV;
            ContributorName = ChangeLogPreferences.Instance.ContributorName;
            Date = ChangeLogPreferences.Instance.Date;
            ReRootDepth = ChangeLogPreferences.Instance.ReRootDepth;
            ShowTargets = ChangeLogPreferences.Instance.ShowTargets;
            SavedAreaLocations = ChangeLogPreferences.Instance.SavedAreaLocations;
            // A stored list may be absent; an empty list here keeps the later Contains and Insert
            // calls in Save valid.
            if (SavedAreaLocations == null)
                SavedAreaLocations = new List<String>();
        }

        /// <summary>
        /// Each setting is written back only when it differs from the stored value, so unchanged
        /// preferences are not reassigned. The area-location history is updated last, after the
        /// single AreaLocation value has been handled.
        /// </summary>
        internal void Save()
        {
            if (ChangeLogPreferences.Instance.SaveToClipboard != SaveToClipboard)
                ChangeLogPreferences.Instance.SaveToClipboard = SaveToClipboard;
            if (ChangeLogPreferences.Instance.SaveToFile != SaveToFile)
                ChangeLogPreferences.Instance.SaveToFile = SaveToFile;
            // Unlike the other settings, a null AreaLocation never overwrites the stored location,
            // so the previous value stays in place.
            if (AreaLocation != null && ChangeLogPreferences.Instance.AreaLocation != AreaLocation)
                ChangeLogPreferences.Instance.AreaLocation = AreaLocation;
            if (ChangeLogPreferences.Instance.IncludeComponents != IncludeComponents)
                ChangeLogPreferences.Instance.IncludeComponents = IncludeComponents;
            if (ChangeLogPreferences.Instance.IncludeBaselines != IncludeBaselines)
                ChangeLogPreferences.Instance.IncludeBaselines = IncludeBaselines;
            if (ChangeLogPreferences.Instance.IncludeBaselinesCreator != IncludeBaselinesCreator)
                ChangeLogPreferences.Instance.IncludeBaselinesCreator = IncludeBaselinesCreator;
            if (ChangeLogPreferences.Instance.IncludeBaselinesCreationDate != IncludeBaselinesCreationDate)
                ChangeLogPreferences.Instance.IncludeBaselinesCreationDate = IncludeBaselinesCreationDate;
            if (ChangeLogPreferences.Instance.IncludeChangeSets != IncludeChangeSets)
                ChangeLogPreferences.Instance.IncludeChangeSets = IncludeChangeSets;
            if (ChangeLogPreferences.Instance.IncludeChangeSetsCreator != IncludeChangeSetsCreator)
                ChangeLogPreferences.Instance.IncludeChangeSetsCreator = IncludeChangeSetsCreator;
            if (ChangeLogPreferences.Instance.IncludeChangeSetsCreationDate != IncludeChangeSetsCreationDate)
                ChangeLogPreferences.Instance.IncludeChangeSetsCreationDate = IncludeChangeSetsCreationDate;
            if (ChangeLogPreferences.Instance.ShowChildWorkItems != ShowChildWorkItems)
                ChangeLogPreferences.Instance.ShowChildWorkItems = ShowChildWorkItems;
            if (ChangeLogPreferences.Instance.IncludeWorkItems != IncludeWorkItems)
                ChangeLogPreferences.Instance.IncludeWorkItems = IncludeWorkItems;
            if (ChangeLogPreferences.Instance.IncludeFSChanges != IncludeFSChanges)
                ChangeLogPreferences.Instance.IncludeFSChanges = IncludeFSChanges;
            if (ChangeLogPreferences.Instance.IncludeVersionIDs != IncludeVersionIds)
                ChangeLogPreferences.Instance.IncludeVersionIDs = IncludeVersionIds;
            if (ChangeLogPreferences.Instance.IncludeItemIDs != IncludeItemIds)
                ChangeLogPreferences.Instance.IncludeItemIDs = IncludeItemIds;
            if (ChangeLogPreferences.Instance.HideEmptyDirections != HideEmptyDirections)
                ChangeLogPreferences.Instance.HideEmptyDirections = HideEmptyDirections;
            if (ChangeLogPreferences.Instance.HideUnchangedComps != HideUnchangedComps)
                ChangeLogPreferences.Instance.HideUnchangedComps = HideUnchangedComps;
            if (ChangeLogPreferences.Instance.OutputInCSV != OutputInCSV)
                ChangeLogPreferences.Instance.OutputInCSV = OutputInCSV;
            if (ChangeLogPreferences.Instance.ContributorName != ContributorName)
                ChangeLogPreferences.Instance.ContributorName = ContributorName;
            if (ChangeLogPreferences.Instance.Date != Date)
                ChangeLogPreferences.Instance.Date = Date;
            // ReRootDepth and ShowTargets are enums, so these comparisons are by value, and only a
            // real change is stored.
            if (ChangeLogPreferences.Instance.ReRootDepth != ReRootDepth)
                ChangeLogPreferences.Instance.ReRootDepth = ReRootDepth;
            if (ChangeLogPreferences.Instance.ShowTargets != ShowTargets)
                ChangeLogPreferences.Instance.ShowTargets = ShowTargets;
            // Adds the current location at the front only if it is new: with a history of ["a",
            // "b"], a location of "c" gives ["c", "a", "b"], while "b" leaves the order unchanged.
            if (!SavedAreaLocations.Contains(AreaLocation))
                    SavedAreaLocations.Insert(0, AreaLocation);
            // For lists, != compares references, so the assignment happens only when this object
            // holds a different list instance from the one the preferences currently return.
            if (ChangeLogPreferences.Instance.SavedAreaLocations != SavedAreaLocations)
                ChangeLogPreferences.Instance.SavedAreaLocations = SavedAreaLocations;
        }
    }
}
