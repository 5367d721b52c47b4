/*
 * Wraps a component as a list-box row with a display name, a base icon and one overlay icon, each
 * raising PropertyChanged when set so bound views refresh. Constructors chain to the parameterless
 * one, so every item starts with the unloaded component icon before any name, id or overlay is
 * applied. Items built from a ComponentWorkingCopy take their id from it and derive the overlay or
 * icon from the component's owner through SetOwnerOverlays. The other constructors take ownership
 * as two flags instead.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.repository.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.scm.ui.itemssources
{
    public class ListBox_ComponentDetailItem: INotifyPropertyChanged
    {
       
        private String name;
        private Uri icon;
        private ComponentWorkingCopy handle;
        private Uri overlay1;

        /// <summary>
        /// These image URIs are resolved once, when the type initializes, and are shared by every
        /// item.
        /// </summary>
        private static Uri componentIcon = SCMImageCollection.GetImageUri("compont_unld_obj.gif");
        private static Uri userOverlay = SCMImageCollection.GetImageUri("mycompnt_ovr.gif");
        private static Uri anotherUserOverlay = SCMImageCollection.GetImageUri("personal_comp_ovr.gif");
        private static Uri projectAreaOverlay = SCMImageCollection.GetImageUri("projcompnt_ovr.gif");
        private static Uri teamAreaOwnedIcon = SCMImageCollection.GetImageUri("teamcompnt_unld_obj.gif");
        
        public ListBox_ComponentDetailItem()
        {
            this.Icon = componentIcon;
        }

        public ListBox_ComponentDetailItem(String name) : this()
        {
            this.Name = name;
        }

        public ListBox_ComponentDetailItem(String name, String id): this(name)
        {
            ComponentId = id;
        }

        /// <summary>
        /// Overlay choice: contributorOwned with mine gives userOverlay, contributorOwned without
        /// mine gives anotherUserOverlay, and contributorOwned false leaves Overlay1 null.
        /// </summary>
        public ListBox_ComponentDetailItem(String name, String id, bool contributorOwned, bool mine) : this(name)
        {
            ComponentId = id;
            if (contributorOwned)
            {
                if (mine)
                {
                    Overlay1 = userOverlay;
                }
                else
                {
                    Overlay1 = anotherUserOverlay;
                }
            }
        }

        public ListBox_ComponentDetailItem(ComponentWorkingCopy handle): this(handle.DisplayName)
        {
            // ComponentWorkingCopy must be set before SetOwnerOverlays runs, because
            // SetOwnerOverlays reads the owner and repository from that property.
            this.ComponentWorkingCopy = handle;
            SetOwnerOverlays();
        }

        public ListBox_ComponentDetailItem(ComponentWorkingCopy handle, String longDisplayName) : this(longDisplayName)
        {
            this.ComponentWorkingCopy = handle;
            SetOwnerOverlays();
        }

        public void SetOwnerOverlays()
        { // checks the owner of the component and updated the component icon in the selection wizard list box
            // Needs ComponentWorkingCopy to be set. A null owner leaves the default icon and no
            // overlay, and owner types other than team area or project area also leave both
            // unchanged.
            ComponentOwnerWorkingCopy owner = ComponentWorkingCopy.Owner;
            if (owner != null)
            {
                if (owner.ContributorOwned)
                {
                    // userOverlay is set first and then replaced when the logged-in contributor of
                    // the component's repository has an ItemId different from the owner's id, so
                    // in that case Overlay1 raises PropertyChanged twice.
                    Overlay1 = userOverlay;
                    // test to see if it is the current user or another user
                    if (!TeamRepositoryClient.DefaultInstance.GetCurrentLoggedInContributor(ComponentWorkingCopy.Repository).ItemId.Equals(ComponentWorkingCopy.Owner.OwnerId))
                    {
                        Overlay1 = anotherUserOverlay;
                    }
                }
                else
                {
                    if (FilesystemClient.TEAM_AREA.Equals(owner.OwnerType))
                    {
                        // Team-area ownership swaps the base icon instead of adding an overlay.
                        Icon = teamAreaOwnedIcon;
                    }
                    else
                    {
                        if (FilesystemClient.PROJECT_AREA.Equals(owner.OwnerType))
                        {
                            Overlay1 = projectAreaOverlay;
                        }
                    }
                }
            }
        }


        #region Properties

        public String Name
        {
            get
            {
                return name;
            }
            set
            {
                this.name = value;
                this.OnPropertyChanged("Name");
            }
        }

        public Uri Icon
        {
            get
            {
                return icon;
            }
            private set
            {
                this.icon = value;
                this.OnPropertyChanged("Icon");
            }
        }
        public Uri Overlay1
        {
            get
            {
                return overlay1;
            }
            set
            {
                this.overlay1 = value;
                this.OnPropertyChanged("Overlay1");
            }
        }
        public ComponentWorkingCopy ComponentWorkingCopy
        {
            get
            {
                return handle;
            }
            set
            {
                // Setting the working copy also copies its ItemId into ComponentId; neither change
                // raises PropertyChanged.
                this.handle = value;
                this.ComponentId = handle.ItemId;
            }
        }
        public String ComponentId
        {
            get;
            private set;
        }
        #endregion

        public void Rename(String newName)
        {
            this.Name = newName;
        }

        #region PropertyChanged NotifyingProcess

        protected event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The explicit interface event forwards add and remove to the protected event, so handlers
        /// attached through INotifyPropertyChanged land on the same delegate that OnPropertyChanged
        /// invokes.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add{
                this.PropertyChanged += value;
            }
            remove{
                this.PropertyChanged -= value;
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null and the notification is skipped.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
