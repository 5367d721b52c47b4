/*
 * Records the edits made to one work item in a lightweight editor. Each editable attribute has a
 * backing field and a flag that its setter raises. Every attribute setter except StateId also
 * fires ContextChangedEvent so listeners can react. Callers read the flags, or ask
 * GetModifiedAttributeStringValues or GetModifiedAttributeValues for a dictionary, keyed by
 * attribute id, that holds only the flagged attributes. ResetContextChangedFlag clears those flags
 * so the next dictionary holds only later edits. The team repository is taken lazily from the
 * project area the first time it is read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.common.query;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;

namespace com.ibm.team.workitem.ui.dialogs.lightweightworkitemeditor
{
    /// <summary>
    /// Editor-side codes. OK, WARNING and ERROR hold the same values as the creator's constants of
    /// the same names, while DUPLICATE_ID is a string rather than an int.
    /// </summary>
    public class LightweightWorkItemEditorConstants
    {
        public static String DEFECT = "defect";
        public static int OK = 0;
        public static int WARNING = 2;
        public static int ERROR = 4;
        public static String DUPLICATE_ID = "2";
    }

    public class LightweightWorkItemEditorContext
    {
        /// <summary>
        /// Raised with an empty EventArgs and this context as sender. Handlers run synchronously
        /// inside the setter or reset call, before it returns.
        /// </summary>
        public event EventHandler ContextChangedEvent;

        /// <summary>
        /// The item id and project area are fixed at construction and never change afterwards.
        /// </summary>
        private readonly String itemId;
        private String stateId;
        private readonly ProjectAreaWorkingCopy projectArea;
        private ITeamRepository teamRepository;
        private ContentDTO summary;
        /// <summary>
        /// State is a StateAction rather than a DTO, and only GetModifiedAttributeValues reports
        /// it.
        /// </summary>
        private StateAction state;
        private UIItemDTO resolution;
        private ContentDTO description;
        private ContentDTO comments;
        private UIItemDTO workItemType;
        private UIItemDTO severity;
        private UIItemDTO foundIn;
        private UIItemDTO category;
        private ContentDTO tags;
        private UIItemDTO ownedBy;
        private UIItemDTO priority;
        private UIItemDTO target;
        private UIItemDTO duration;
        private UIItemDTO correctedEstimate;
        private UIItemDTO timeSpent;
        /// <summary>
        /// Each flag means the matching property was assigned since construction or since the last
        /// ResetContextChangedFlag. It stays true even if the value assigned was null or equal to
        /// the old one.
        /// </summary>
        private readonly Boolean isItemIdSet;
        private Boolean isStateIdSet;
        private readonly Boolean isProjectAreaSet;
        private Boolean isRepositorySet;
        private Boolean isSummarySet;
        private Boolean isStateSet;
        private Boolean isResolutionSet;
        private Boolean isDescriptionSet;
        private Boolean isCommentsSet;
        private Boolean isWorkItemTypeSet;
        private Boolean isSeveritySet;
        private Boolean isFoundInSet;
        private Boolean isCategorySet;
        private Boolean isTagsSet;
        private Boolean isOwnedBySet;
        private Boolean isPrioritySet;
        private Boolean isTargetSet;
        private Boolean isDurationSet;
        private Boolean isCorrectedEstimateSet;
        private Boolean isTimeSpentSet;

        /// <summary>
        /// isItemIdSet becomes true even when itemId is null. isRepositorySet starts true whenever
        /// a project area is given, although teamRepository stays null until TeamRepository is
        /// first read.
        /// </summary>
        public LightweightWorkItemEditorContext(String itemId, ProjectAreaWorkingCopy projectArea)
        {
            this.projectArea = projectArea;
            this.itemId = itemId;
            isItemIdSet = true;
            isProjectAreaSet = (projectArea != null);
            isRepositorySet = (projectArea != null);
        }

        public String ItemId
        {
            get
            {
                return itemId;
            }
        }

        public String StateId
        {
            get
            {
                return stateId;
            }
            // Unlike the attribute setters, this one fires no ContextChangedEvent.
            // ResetContextChangedFlag also leaves isStateIdSet untouched.
            set
            {
                isStateIdSet = true;
                this.stateId = value;
            }
        }

        public ProjectAreaWorkingCopy ProjectArea
        {
            get
            {
                return projectArea;
            }
        }

        public ITeamRepository TeamRepository
        {
            get
            {
                // The value is fetched from the project area's Parent on first read and cached.
                // With no project area it stays null on every read.
                if (teamRepository == null && projectArea != null)
                {
                    teamRepository = projectArea.Parent;
                }

                // Any read marks the repository as set, even when it returns null. This can turn
                // IsRepositorySet true again after ResetContextChangedFlag.
                isRepositorySet = true;
                return teamRepository;
            }
        }

        public ContentDTO Summary
        {
            get
            {
                return summary;
            }
            // The flag is raised before the event fires. A handler that reads IsSummarySet, or
            // either modified-value dictionary, therefore already sees this change; every
            // attribute setter below follows the same order.
            set
            {
                this.summary = value;
                isSummarySet = true;
                SetContextChanged();
            }
        }

        public StateAction State
        {
            get
            {
                return state;
            }
            set
            {
                this.state = value;
                isStateSet = true;
                SetContextChanged();
            }
        }

        public UIItemDTO Resolution
        {
            get
            {
                return resolution;
            }
            set
            {
                this.resolution = value;
                isResolutionSet = true;
                SetContextChanged();
            }
        }

        public ContentDTO Description
        {
            get
            {
                return description;
            }
            set
            {
                this.description = value;
                isDescriptionSet = true;
                SetContextChanged();
            }
        }

        public ContentDTO Comments
        {
            get
            {
                return comments;
            }
            set
            {
                this.comments = value;
                isCommentsSet = true;
                SetContextChanged();
            }
        }

        public UIItemDTO WorkItemType
        {
            get
            {
                return workItemType;
            }
            set
            {
                this.workItemType = value;
                isWorkItemTypeSet = true;
                SetContextChanged();
            }
        }

        public UIItemDTO Severity
        {
            get
            {
                return severity;
            }
            set
            {
                this.severity = value;
                isSeveritySet = true;
                SetContextChanged();
            }
        }

        public UIItemDTO FoundIn
        {
            get
            {
                return foundIn;
            }
            set
            {
                this.foundIn = value;
                isFoundInSet = true;
                SetContextChanged();
            }
        }

        public UIItemDTO Category
        {
            get
            {
                return category;
            }
            set
            {
                this.category = value;
                isCategorySet = true;
                SetContextChanged();
            }
        }

        public ContentDTO Tags
        {
            get
            {
                return tags;
            }
            set
            {
                this.tags = value;
                isTagsSet = true;
                SetContextChanged();
            }
        }

        public UIItemDTO OwnedBy
        {
            get
            {
                return ownedBy;
            }
            set
            {
                this.ownedBy = value;
                isOwnedBySet = true;
                SetContextChanged();
            }
        }

        public UIItemDTO Priority
        {
            get
            {
                return priority;
            }
            set
            {
                this.priority = value;
                isPrioritySet = true;
                SetContextChanged();
            }
        }
            
        public UIItemDTO Target
        {
            get
            {
                return target;
            }
            set
            {
                this.target = value;
                isTargetSet = true;
                SetContextChanged();
            }
        }

        public UIItemDTO Duration
        {
            get
            {
                return duration;
            }
            set
            {
                this.duration = value;
                isDurationSet = true;
                SetContextChanged();
            }
        }

        public UIItemDTO CorrectedEstimate
        {
            get
            {
                return correctedEstimate;
            }
            set
            {
                this.correctedEstimate = value;
                isCorrectedEstimateSet = true;
                SetContextChanged();
            }
        }

        public UIItemDTO TimeSpent
        {
            get
            {
                return timeSpent;
            }
            set
            {
                this.timeSpent = value;
                isTimeSpentSet = true;
                SetContextChanged();
            }
        }


        public Boolean IsItemIdSet
        {
	        get { return isItemIdSet; }
        }

        public Boolean IsStateIdSet
        {
            get { return isStateIdSet; }
        }

        public Boolean IsProjectAreaSet
        {
	        get { return isProjectAreaSet; }
        }

        /// <summary>
        /// This can be true before any repository has been fetched, since the constructor sets it
        /// from the project area alone.
        /// </summary>
        public Boolean IsRepositorySet
        {
            get { return isRepositorySet; }
        }

        public Boolean IsSummarySet
        {
            get { return isSummarySet; }
        }

        public Boolean IsStateSet
        {
            get { return isStateSet; }
        }

        public Boolean IsResolutionSet
        {
            get { return isResolutionSet; }
        }

        public Boolean IsDescriptionSet
        {
            get { return isDescriptionSet; }
        }

        public Boolean IsCommentsSet
        {
            get { return isCommentsSet; }
        }

        public Boolean IsWorkItemTypeSet
        {
            get { return isWorkItemTypeSet; }
        }

        public Boolean IsSeveritySet
        {
            get { return isSeveritySet; }
        }

        public Boolean IsFoundInSet
        {
            get { return isFoundInSet; }
        }

        public Boolean IsCategorySet
        {
            get { return isCategorySet; }
        }

            public Boolean IsTagsSet
        {
            get { return isTagsSet; }
        }

        public Boolean IsOwnedBySet
        {
            get { return isOwnedBySet; }
        }

        public Boolean IsPrioritySet
        {
            get { return isPrioritySet; }
        }
            
        public Boolean IsTargetSet
        {
            get { return isTargetSet; }
        }

        public Boolean IsDurationSet
        {
            get { return isDurationSet; }
        }

        /// <summary>
        /// Reports isCorrectedEstimateSet. Both dictionary methods read this property to decide
        /// whether to add the correctedEstimate entry.
        /// </summary>
        public Boolean IsCorrectedEsitmateSet
        {
            get { return isCorrectedEstimateSet; }
        }

        public Boolean IsTimeSpentSet
        {
            get { return isTimeSpentSet; }
        }

        private void SetContextChanged()
        {
            // The event fires only when at least one handler is attached.
            if (ContextChangedEvent != null)
            {
                ContextChangedEvent(this, new EventArgs());
            }
        }

        /// <summary>
        /// Clears every attribute flag plus isRepositorySet, but leaves isStateIdSet and the
        /// readonly flags as they are. Stored values are kept, so getters still return the last
        /// assigned values while both dictionaries come back empty until a setter runs again.
        /// </summary>
        public void ResetContextChangedFlag() 
        {
            this.isCategorySet = false;
            this.isCommentsSet = false;
            this.isCorrectedEstimateSet = false;
            this.isDescriptionSet = false;
            this.isDurationSet = false;
            this.isFoundInSet = false;
            this.isOwnedBySet = false;
            this.isPrioritySet = false;
            this.isRepositorySet = false;
            this.isResolutionSet = false;
            this.isSeveritySet = false;
            this.isStateSet = false;
            this.isSummarySet = false;
            this.isTagsSet = false;
            this.isTargetSet = false;
            this.isTimeSpentSet = false;
            this.isWorkItemTypeSet = false;

            // The event fires only after all flags are cleared, so a handler sees the fully reset
            // state.
            if (ContextChangedEvent != null)
            {
                ContextChangedEvent(this, new EventArgs());
            }
        }

        /// <summary>
        /// Builds an attribute-id-to-string map from the flagged attributes only. Text fields give
        /// Content, choice fields give Id, and Duration, CorrectedEstimate and TimeSpent give
        /// Label; State is not included. Example: after Summary and Priority are set, the map holds
        /// exactly two entries, summary to Summary.Content and internalPriority to Priority.Id.
        /// </summary>
        public Dictionary<String, String> GetModifiedAttributeStringValues()
        {
            Dictionary<String, String> modifiedAttributeValues = new Dictionary<String, String>();

            if (IsSummarySet)
            {
                // Each key is added at most once per call, so Add never collides. A fresh
                // dictionary is built on every call, so callers may alter it without affecting
                // this context.
                modifiedAttributeValues.Add("summary", Summary.Content);
            }
            if (IsDescriptionSet)
            {
                modifiedAttributeValues.Add("description", Description.Content);
            }
            if (IsResolutionSet)
                {
                    // A null Resolution becomes the string "0". The other entries dereference
                    // their value directly, so those values must be non-null once flagged.
                    modifiedAttributeValues.Add("internalResolution", ((Resolution != null) ? Resolution.Id : "0"));
                }
            if (IsWorkItemTypeSet)
            {
                modifiedAttributeValues.Add("workItemType", WorkItemType.Id);
            }
            if (IsSeveritySet)
            {
                modifiedAttributeValues.Add("internalSeverity", Severity.Id);
            }
            if (IsFoundInSet)
            {
                modifiedAttributeValues.Add("foundIn", FoundIn.Id);
            }
            if (IsCategorySet)
            {
                modifiedAttributeValues.Add("category", Category.Id);
            }
            if (IsTagsSet)
            {
                modifiedAttributeValues.Add("internalTags", Tags.Content);
            }
            if (IsOwnedBySet)
            {
                modifiedAttributeValues.Add("owner", OwnedBy.Id);
            }
            if (IsPrioritySet)
            {
                modifiedAttributeValues.Add("internalPriority", Priority.Id);
            }
            if (IsTargetSet)
            {
                modifiedAttributeValues.Add("target", Target.Id);
            }
            if (IsDurationSet)
            {
                // Duration uses Label rather than Id, as do CorrectedEstimate and TimeSpent below.
                modifiedAttributeValues.Add("duration", Duration.Label);
            }
            if (IsCorrectedEsitmateSet)
            {
                modifiedAttributeValues.Add("correctedEstimate", CorrectedEstimate.Label);
            }
            if (IsTimeSpentSet)
            {
                modifiedAttributeValues.Add("timeSpent", TimeSpent.Label);
            }
            if (IsCommentsSet)
            {
                modifiedAttributeValues.Add("internalComments", Comments.Content);
            }

            return modifiedAttributeValues;
        }


        /// <summary>
        /// Uses the same keys and flags as the string map but stores the property values
        /// themselves, and adds State under internalState. Values are stored without being
        /// dereferenced, so a null assignment appears as a null entry.
        /// </summary>
        public Dictionary<String, Object> GetModifiedAttributeValues()
        {
            Dictionary<String, Object> modifiedAttributeValues = new Dictionary<String, Object>();

            if (IsSummarySet)
            {
                modifiedAttributeValues.Add("summary", Summary);
            }
            if (IsDescriptionSet)
            {
                modifiedAttributeValues.Add("description", Description);
            }
            if (IsStateSet)
            {
                modifiedAttributeValues.Add("internalState", State);
            }
            if (IsResolutionSet)
            {
                modifiedAttributeValues.Add("internalResolution", Resolution);
            }
            if (IsWorkItemTypeSet)
            {
                modifiedAttributeValues.Add("workItemType", WorkItemType);
            }
            if (IsSeveritySet)
            {
                modifiedAttributeValues.Add("internalSeverity", Severity);
            }
            if (IsFoundInSet)
            {
                modifiedAttributeValues.Add("foundIn", FoundIn);
            }
            if (IsCategorySet)
            {
                modifiedAttributeValues.Add("category", Category);
            }
            if (IsTagsSet)
            {
                modifiedAttributeValues.Add("internalTags", Tags);
            }
            if (IsOwnedBySet)
            {
                modifiedAttributeValues.Add("owner", OwnedBy);
            }
            if (IsPrioritySet)
            {
                modifiedAttributeValues.Add("internalPriority", Priority);
            }
            if (IsTargetSet)
            {
                modifiedAttributeValues.Add("target", Target);
            }
            if (IsDurationSet)
            {
                modifiedAttributeValues.Add("duration", Duration);
            }
            if (IsCorrectedEsitmateSet)
            {
                modifiedAttributeValues.Add("correctedEstimate", CorrectedEstimate);
            }
            if (IsTimeSpentSet)
            {
                modifiedAttributeValues.Add("timeSpent", TimeSpent);
            }
            if (IsCommentsSet)
            {
                modifiedAttributeValues.Add("internalComments", Comments);
            }

            return modifiedAttributeValues;
        }

    }
}
