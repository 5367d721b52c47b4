using System;

using com.ibm.team.process.client;
using RepoProcessClient = com.ibm.team.process.client;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.common.expression;
using com.ibm.team.workitem.client;
using RepoWorkitemClient = com.ibm.team.workitem.client;
using com.ibm.team.workitem.query.rest.dto;

namespace com.ibm.team.workitem.ui.dialogs.lightweightworkitemcreator {
    /// <summary>
    /// "Context" for creating new Work Items.
    /// Users can (and SHOULD) set parameters (such as title, description, category) for a new work item in here
    /// </summary>
    public class LightweightWorkItemCreationContext {

        private readonly ProjectAreaWorkingCopy projectArea;
        /// <summary>
        /// Filled only on first read of TeamRepository; nothing else in this class assigns it.
        /// </summary>
        private ITeamRepository teamRepository;

        // work item fields
        private string summary;
        private string description;
        private UIItemDTO category;
        private UIItemDTO foundIn;
        private UIItemDTO severity;
        private UIItemDTO workItemType;
        private UIItemDTO ownedBy;
        private UIItemDTO target;
        private string tags;
 
        // fields to determine if the value was set by the user (or is still the default)
        private readonly bool isProjectAreaSet;
        /// <summary>
        /// Unlike the project-area flag this one is not readonly, because reading TeamRepository
        /// can raise it later.
        /// </summary>
        private bool isRepositorySet;
        private bool isSummarySet;
        private bool isDescriptionSet;
        private bool isCategorySet;
        private bool isSeveritySet;
        private bool isFoundInSet;
        private bool isWorkItemTypeSet;
        private bool isOwnedBySet;
        private bool isTargetSet;
        private bool isTagsSet;

        /// <summary>
        /// listener for changes in the context (will be notified by SetContextChanged)
        /// </summary>
        public event EventHandler ContextChangedEvent;

        /// <summary>
        /// Returns a new LightweightWorkItemCreationContext for the given project-area
        /// </summary>
        /// <param name="projectArea">must not be null</param>
        public LightweightWorkItemCreationContext(ProjectAreaWorkingCopy projectArea) {
            this.projectArea = projectArea;

            // Project area and repository count as set exactly when a project area is given; a
            // null project area leaves both flags false and TeamRepository returns null.
            bool hasProjectAreaBeenSet = projectArea != null;
            this.isProjectAreaSet = hasProjectAreaBeenSet;
            this.isRepositorySet = hasProjectAreaBeenSet;
        }

        /// <summary>
        /// returns the project-area for the context
        /// </summary>
        public ProjectAreaWorkingCopy ProjectArea {
            get {
                return this.projectArea;
            }
        }

        /// <summary>
        /// Returns the team-repository for the context.
        /// In case it was not explicitly set, this method will return the team-repository related to the current project area.
        /// </summary>
        public ITeamRepository TeamRepository { 
            get {
                // The repository is filled lazily from the project area's parent only while no
                // repository is held; once found it is cached and never looked up again.
                if (this.teamRepository == null && this.projectArea != null) {
                    this.teamRepository = this.projectArea.Parent;
                }

                // Reading this property marks the repository as set even when it came from the
                // project area or is still null, so IsRepositorySet turns true after the first
                // read.
                this.isRepositorySet = true;
                return this.teamRepository;
            }
        }

        /// <summary>
        /// Returns the title (= 'summary') for a new work item
        /// </summary>
        public string Summary {
            get {
                return this.summary;
            }

            set {
                // Assigning the same value again still marks the field as set and notifies
                // listeners; no equality check is made. A null value is stored and counts as set.
                this.summary = value;
                this.isSummarySet = true;
                this.SetContextChanged();
            }
        }

        /// <summary>
        /// Returns the description for a new work item
        /// </summary>
        public string Description {
            get {
                return this.description;
            }

            set {
                this.description = value;
                this.isDescriptionSet = true;
                this.SetContextChanged();
            }
        }

        /// <summary>
        /// The category (= context) of a new work item
        /// </summary>
        public UIItemDTO Category {
            get {
                return this.category;
            }
            set {
                // As with the other setters, a null category is stored, still counts as set, and
                // still raises the change event.
                this.category = value;
                this.isCategorySet = true;
                this.SetContextChanged();
            }
        }

        /// <summary>
        /// The foundIn for a new work item
        /// </summary>
        public UIItemDTO FoundIn {
            get {
                return this.foundIn;
            }

            set {
                this.foundIn = value;
                this.isFoundInSet = true;
                this.SetContextChanged();
            }
        }

        /// <summary>
        /// The severity of a new work item
        /// </summary>
        public UIItemDTO Severity {
            get {
                return this.severity;
            }

            set {
                this.severity = value;
                this.isSeveritySet = true;
                this.SetContextChanged();
            }
        }

        /// <summary>
        /// The type of a new work item
        /// </summary>
        public UIItemDTO WorkItemType {
            get {
                return this.workItemType;
            }

            set {
                this.workItemType = value;
                this.isWorkItemTypeSet = true;
                this.SetContextChanged();
            }
        }

        /// <summary>
        /// Get or set the work item tag to be assigned to the create work item
        /// </summary>
        public string Tags {
            get {
                return this.tags;
            }
            set {
                this.tags = value;
                this.isTagsSet = true;
                this.SetContextChanged();
            }
        }

        /// <summary>
        /// Get or set the ownedBy of the new work item
        /// </summary>
        public UIItemDTO OwnedBy {
            get {
                return this.ownedBy;
            }

            set {
                this.ownedBy = value;
                this.isOwnedBySet = true;
                this.SetContextChanged();
            }
        }

        /// <summary>
        /// Get or set the target of the new work item
        /// </summary>
        public UIItemDTO Target {
            get {
                return this.target;
            }

            set {
                this.target = value;
                this.isTargetSet = true;
                // The Set flag is raised first and then cleared when the value is the unassigned
                // option, so choosing "unassigned" counts as not set while listeners are still
                // notified. A null value throws here before any notification, although the field
                // has already been replaced.
                if (this.target.Id.Equals(WorkItemUIConstants.UNASSIGNED_OPTION.Id)) {
                    this.isTargetSet = false;
                }
                this.SetContextChanged();
            }
        }

        /// <summary>
        /// indicates if the project-area has been set
        /// </summary>
        public bool IsProjectAreaSet {
            get {
                return this.isProjectAreaSet;
            }
        }

        /// <summary>
        /// indicates if the repository has been set
        /// </summary>
        public bool IsRepositorySet {
            get {
                return this.isRepositorySet;
            }
        }

        /// <summary>
        /// indicates if the summary has been set
        /// </summary>
        public bool IsSummarySet {
            get {
                return this.isSummarySet;
            }
        }

        /// <summary>
        /// indicates if the description has been set
        /// </summary>
        public bool IsDescriptionSet {
            get {
                return this.isDescriptionSet;
            }
        }

        /// <summary>
        /// indicates if the category has been set
        /// </summary>
        public bool IsCategorySet {
            get {
                return this.isCategorySet;
            }
        }

        /// <summary>
        /// indicates if the severity has been set
        /// </summary>
        public bool IsSeveritySet {
            get {
                return this.isSeveritySet;
            }
        }

        /// <summary>
        /// indicates if the foundIn has been set
        /// </summary>
        public bool IsFoundInSet {
            get {
                return this.isFoundInSet;
            }
        }

        /// <summary>
        /// indicates if the WorkItemType has been set
        /// </summary>
        public bool IsWorkItemTypeSet {
            get {
                return this.isWorkItemTypeSet;
            }
        }

        /// <summary>
        /// indicates if the Tags have been set
        /// </summary>
        public bool IsTagsSet {
            get {
                return this.isTagsSet;
            }
        }

        /// <summary> 
        /// indicates if the OwnedBy has been set 
        /// </summary> 
        public bool IsOwnedBySet {
            get {
                return this.isOwnedBySet;
            }
        }

        /// <summary> 
        /// indicates if the Target has been set
        /// </summary>
        public bool IsTargetSet {
            get {
                return this.isTargetSet;
            }
        }

        /// <summary>
        /// notifies subscribers of the ContextChangedEvent that the context was modified.
        /// This method MUST be called to notify subscribers (ie. the wizard page registered to the context  )
        /// </summary>
        private void SetContextChanged() {
            // The event is raised synchronously on the caller's thread, so every setter returns
            // only after all listeners have run. With no subscribers nothing happens.
            if (this.ContextChangedEvent != null) {
                ContextChangedEvent(this, new EventArgs());
            }
        }
    }

}
