/*
 * Holds the editable state of a component editor and reports changes to bound views through
 * PropertyChanged. Assigning ComponentWorkingCopy copies its display name into both ComponentName
 * and ExistingName and its owner name into Owner. Assigning an owning project area, team area or
 * contributor sets the owner label and icon. Several change flags and ids, such as
 * IsComponentNameChanged, OwnerChanged, VisibilityChanged, OldOwnerId and NewOwnerId, are plain
 * storage and raise no notification. Handlers are added and removed with a lock-free
 * compare-and-swap loop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

using com.ibm.team.filesystem.client;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.common;
using com.ibm.team.scm.client;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.scm.ui.editors.component
{
    internal class ComponentEditorData : INotifyPropertyChanged
    {
        private ITeamRepository repository;
        private string componentName;
        private string existingName;
        private bool isComponentNameChanged;
        private ComponentWorkingCopy componentWorkingCopy;
        private string displayComponentVisibility;
        private string oldOwnerId;
        private string owner;
        private String ownerType;
        private Uri ownerIcon;
        private Uri ownerOverlay;
        private String newOwnerId;
        private ProjectAreaWorkingCopy owningProjectArea;
        private TeamAreaWorkingCopy owningTeamArea;
        private ContributorWorkingCopy owningContributor;

        public ITeamRepository Repository
        {
            get { return this.repository; }
            set { this.repository = value; }
        }
        public string ComponentName
        {
            get { return this.componentName; }
            set { this.componentName = value; Notify("ComponentName"); }
        }
        /// <summary>
        /// Set to the same value as ComponentName when a working copy is assigned; after that, only
        /// its own setter changes it.
        /// </summary>
        public string ExistingName
        {
            get { return this.existingName; }
            set { this.existingName = value; Notify("ExistingName"); }
        }
        public bool IsComponentNameChanged
        {
            get { return this.isComponentNameChanged; }
            set { this.isComponentNameChanged = value; }
        }
        public ComponentWorkingCopy ComponentWorkingCopy
        {
            get { return this.componentWorkingCopy; }
            // The value must not be null, because its DisplayName and Owner are read right away.
            // Notify fires before the name and owner are updated, so listeners to
            // ComponentWorkingCopy still see the old ComponentName and Owner at that moment.
            set {
                this.componentWorkingCopy = value;
                Notify("ComponentWorkingCopy"); 
                this.ComponentName = componentWorkingCopy.DisplayName;
                this.ExistingName = componentWorkingCopy.DisplayName;
                this.Owner = componentWorkingCopy.Owner.OwnerName;
            }
        }
        public string ComponentId { get; set; }

        public bool VisibilityChanged { get; set; }
        /// <summary>
        /// A public field rather than a property, so changes to it raise no notification.
        /// </summary>
        public List<VisibilityProcessArea> AvailableProcessAreasForVisibility = new List<VisibilityProcessArea>();
        public string DisplayComponentVisibility 
        { 
            get { return this.displayComponentVisibility; }
            set { this.displayComponentVisibility = value; Notify("DisplayComponentVisibility"); }
        }

        public string OldOwnerId {
            get { return this.oldOwnerId; }
            set { this.oldOwnerId = value; }
        }
        public String Owner
        {
            get { return this.owner; }
            set { this.owner = value; Notify("Owner"); }
        }
        public String OwnerType
        {
            get { return this.ownerType; }
            set { this.ownerType = value; Notify("OwnerType"); }
        }
        public bool OwnerChanged
        {
            get; set;
        }
        public Uri OwnerIcon
        {
            get { return this.ownerIcon; }
            set { this.ownerIcon = value; Notify("OwnerIcon"); }
        }
        public Uri OwnerOverlay
        {
            get { return this.ownerOverlay; }
            set { this.ownerOverlay = value; Notify("OwnerOverlay"); }
        }
        public String NewOwnerId
        {
            get { return this.newOwnerId; }
            set { this.newOwnerId = value; }
        }
        public ProjectAreaWorkingCopy OwningProjectArea
        {
            get { return this.owningProjectArea; }
            // A null value clears the stored area but leaves Owner, OwnerIcon and OwnerOverlay as
            // they were. A non-null value sets the icon before the name, so listeners to Owner
            // already see the new icon.
            set { 
                this.owningProjectArea = value;
                if (this.owningProjectArea != null)
                {
                    OwnerIcon = SCMImageCollection.GetImageUri("projectarea_obj.gif");
                    Owner = this.owningProjectArea.DTO.Name;
                }
            }
        }
        public TeamAreaWorkingCopy OwningTeamArea
        {
            get { return this.owningTeamArea; }
            set { 
                // Follows the same rules as OwningProjectArea. OwnerOverlay is not touched here,
                // so an overlay set earlier by OwningContributor stays.
                this.owningTeamArea = value;
                if (this.owningTeamArea != null)
                {
                    OwnerIcon = SCMImageCollection.GetImageUri("teamarea_obj.gif");
                    Owner = this.owningTeamArea.Name;
                }
            }
        }
        public ContributorWorkingCopy OwningContributor
        {
            get { return this.owningContributor; }
            set { 
                this.owningContributor = value;
                if (this.owningContributor != null)
                {
                    OwnerIcon = SCMImageCollection.GetImageUri("presence_offline.gif");
                    // This is the only owning setter that also sets OwnerOverlay as well as the
                    // icon.
                    OwnerOverlay = SCMImageCollection.GetImageUri("user_ovr.gif");
                    Owner = this.owningContributor.Name;
                }
            }
        }

        internal ComponentEditorData(ITeamRepository repository, String componentId, String componentName)
        {
            this.Repository = repository;
            this.ComponentId = componentId;
            this.ComponentName = componentName;

            // Owner starts as the no-owner resource text until a working copy or owning area is
            // assigned.
            this.Owner = ScmUILibrary_VSResources.OWNER_NONE;
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            // Combines the new handler with the current list and publishes the result with
            // CompareExchange. If another thread changed the field in the meantime, the loop
            // retries with the value it found, so no concurrent addition is lost.
            add
            {
                PropertyChangedEventHandler current = propertyChangedHandler;
                PropertyChangedEventHandler previous;
                do
                {
                    previous = current;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref propertyChangedHandler, combined, previous);
                } while (current != previous);
            }
            // Uses the same retry loop as add, but with Delegate.Remove; removing a handler that
            // is not in the list leaves the list unchanged.
            remove
            {
                PropertyChangedEventHandler current = propertyChangedHandler;
                PropertyChangedEventHandler previous;
                do
                {
                    previous = current;
                    PropertyChangedEventHandler reduced = (PropertyChangedEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref propertyChangedHandler, reduced, previous);
                } while (current != previous);
            }
        }
        private PropertyChangedEventHandler propertyChangedHandler;
        protected void Notify(string propName)
        {
            // With no handlers the field is null, and nothing is raised.
            if (this.propertyChangedHandler != null)
            {
                this.propertyChangedHandler(this, new PropertyChangedEventArgs(propName));
            }
        }
    }
}
