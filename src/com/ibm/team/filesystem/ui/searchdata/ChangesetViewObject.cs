/*
 * A search result row for one change set, holding the data a results view binds to. The
 * constructor takes the change set's DTO, repository URL, item id and optional workspace id, and
 * turns an IconType into an image path. Comment, Icon and the planned-for properties raise
 * PropertyChanged when they are set, so bound views refresh. LastChangeDate, Component and Creator
 * are plain auto-properties that do not notify.
 */
namespace com.ibm.team.filesystem.ui.searchdata {
    
    
    /// <summary>
    /// Encapsulates all the obvious stuff that could be used in the common search engine
    /// </summary>
    public class ChangesetViewObject: com.ibm.team.foundation.ui.search.data.ISearchResultObject, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Can be replaced through the DTO property. This does not raise a change notification.
        /// </summary>
        private com.ibm.team.repository.dtos.Value dto;

        private string repoURL;
        
        private string changeSetID;

        private string icon;

        /// <summary>
        /// Null when the row was built with the four-argument constructor or when the search had no
        /// context handle.
        /// </summary>
        private string workspaceItemId;

        private string comment;

        private string plannedForName;
        
        private System.Uri plannedForNameImage;
        
        private string plannedForNameImageToolTip;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dto"></param>
        public ChangesetViewObject(com.ibm.team.repository.dtos.Value dto, string repoURL, string changeSetID, IconType type) : 
                this(dto, repoURL, changeSetID, null, type) {
        }
        
        /// <summary>
        /// SetIcon is called from the constructor. No handler can be attached yet, so the Icon
        /// change event reaches nobody.
        /// </summary>
        public ChangesetViewObject(com.ibm.team.repository.dtos.Value dto, string repoURL, string changeSetID, string workspaceItemId, IconType type) {
            this.dto = dto;
            this.repoURL = repoURL;
            this.changeSetID = changeSetID;
            this.SetIcon(type);
            this.workspaceItemId = workspaceItemId;
        }
        
        /// <summary>
        /// ONE and MANY map to their own images. NONE, and any value outside the enum, falls back
        /// to the plain change set image. Calling this after construction updates Icon and notifies
        /// bound views.
        /// </summary>
        public void SetIcon(IconType type) {
            switch (type) {
                case IconType.ONE:
                    this.Icon = "..\\images\\chng-plus_obj.gif";
                    break;
                case IconType.MANY:
                    this.Icon = "..\\images\\chng-plus-many_obj.gif";
                    break;
                default:
                    this.Icon = "..\\images\\change_obj.gif";
                    break;
            }
        }
        
        /// <summary>
        /// Every change set row reports the same fixed style and object type.
        /// </summary>
        public string FontStyle {
            get {
                return "Normal";
            }
        }
        
        public com.ibm.team.repository.dtos.Value DTO {
            get {
                return this.dto;
            }
            set {
                this.dto = value;
            }
        }
        
        public string RepositoryURL {
            get {
                return this.repoURL;
            }
        }
        
        public string WorkspaceItemId {
            get {
                return this.workspaceItemId;
            }
        }
        
        public string ObjectType {
            get {
                return "ChangeSet";
            }
        }
        
        public string ChangeSetID {
            get {
                return this.changeSetID;
            }
        }
        
        /// <summary>
        /// These auto-properties do not raise PropertyChanged, so a view does not see changes made
        /// after binding. ChangeSetSearchData sets them only in the row's initializer.
        /// </summary>
        public long LastChangeDate {
            get;
            set;
        }
        
        public string Component {
            get;
            set;
        }
        
        public string Creator {
            get;
            set;
        }
        
        public string Comment {
            get {
                return this.comment;
            }
            set {
                this.comment = value;
                this.OnPropertyChanged("Comment");
            }
        }
        
        public string Icon {
            get {
                return this.icon;
            }
            set {
                this.icon = value;
                this.OnPropertyChanged("Icon");
            }
        }

        public string PlannedForName
        {
            get
            {
                return this.plannedForName;
            }
            set
            {
                this.plannedForName = value;
                this.OnPropertyChanged("PlannedForName");
            }
        }

        public System.Uri PlannedForNameImage
        {
            get
            {
                return this.plannedForNameImage;
            }
            set
            {
                this.plannedForNameImage = value;
                this.OnPropertyChanged("PlannedForNameImage");
            }
        }

        public string PlannedForNameImageToolTip
        {
            get
            {
                return this.plannedForNameImageToolTip;
            }
            set
            {
                this.plannedForNameImageToolTip = value;
                this.OnPropertyChanged("PlannedForNameImageToolTip");
            }
        }

        /// <summary>
        /// Handlers can be attached only through the INotifyPropertyChanged interface below, which
        /// forwards to this protected event.
        /// </summary>
        protected event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged {
            add {
                this.PropertyChanged += value;
            }
            remove {
                this.PropertyChanged -= value;
            }
        }
        
        /// <summary>
        /// Does nothing when there are no handlers. Otherwise it passes the given property name to
        /// each handler.
        /// </summary>
        protected void OnPropertyChanged(string propertyName) {
            if ((this.PropertyChanged != null)) {
                this.PropertyChanged.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        
        /// <summary>
        /// ChangeSetSearchData.GetIconType picks these values from the number of work items: none,
        /// one, or several.
        /// </summary>
        public enum IconType {
            
            NONE = 0,
            
            ONE = 1,
            
            MANY = 2,
        }
    }
}
