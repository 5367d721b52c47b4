/*
 * A tree node for the advice view that is itself an observable collection of its child nodes.
 * CreateTreeItem builds a two-level tree: a root from an OperationData, with one child for each of
 * its SubOperationData entries, every node expanded. The root's title and overlay depend on its
 * severity, and each child's icon depends on its own severity. Name, Icon, Expanded and Selected
 * raise PropertyChanged when set, while Overlay, Parent and Handle do not.
 */
using com.ibm.team.foundation.ui;
using System;
using System.ComponentModel;
using System.Windows;
using com.ibm.team.foundation.core.data;
using System.Windows.Resources;
using com.ibm.team.process.ui.teamadvisor.util;
using com.ibm.team.process.ui.teamadvisor.resources;

namespace com.ibm.team.process.ui.teamadvisor.data
{
    /// <summary>
    /// Tree item object used to display the data in the tree
    /// </summary>
    public class TeamAdviceTreeItem : WorkerThreadObservableCollection<TeamAdviceTreeItem>, IComparable, INotifyPropertyChanged
    {
        #region Fields
        string name;
        Uri icon;
        Uri overlay; 
        TeamAdviceTreeItem parent;
        AdviseData handle;
        bool expanded;
        bool selected;
        #endregion Fields

        #region Constructors
        public TeamAdviceTreeItem()
            : this(String.Empty, null, null, null, null)
        {
        }

        public TeamAdviceTreeItem(string name, Uri icon, TeamAdviceTreeItem parent)
            : this(name, icon, null, parent, null)
        {
        }

        /// <summary>
        /// Values go through the property setters, so notifications fire, though nothing can have
        /// subscribed yet.
        /// </summary>
        public TeamAdviceTreeItem(string name, Uri icon, Uri overlay, TeamAdviceTreeItem parent, AdviseData handle)
        {
            Name = name;
            Icon = icon;
            Overlay = overlay; 
            Parent = parent;
            Handle = handle;
        }
        #endregion Constructors

        #region Properties
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public Uri Icon
        {
            get { return icon; }
            set
            {
                icon = value;
                OnPropertyChanged("Icon");
            }
        }

        /// <summary>
        /// Unlike Name and Icon, setting this raises no PropertyChanged; CreateTreeItem sets it
        /// once through the constructor.
        /// </summary>
        public Uri Overlay
        {
            get { return overlay; }
            set
            {
                overlay = value;
            }
        }

        /// <summary>
        /// A plain back-reference: adding a node to a parent's collection does not set it, so
        /// callers pass the parent in explicitly.
        /// </summary>
        public TeamAdviceTreeItem Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        public AdviseData Handle
        {
            get { return handle; }
            set { handle = value; }
        }

        public bool Expanded
        {
            get { return expanded; }
            set
            {
                expanded = value;
                OnPropertyChanged("Expanded");
            }
        }

        public bool Selected
        {
            get { return selected; }
            set
            {
                selected = value;
                OnPropertyChanged("Selected");
            }
        }
        #endregion Properties

        /// <summary>
        /// Every item compares equal to any object, so a sort using this comparison gives no order
        /// between items.
        /// </summary>
        public int CompareTo(object obj)
        {
            return 0;
        }

        #region Events
        protected override event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The explicit interface event routes INotifyPropertyChanged subscribers to the overridden
        /// event that OnPropertyChanged raises.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion Events

        /// <summary>
        /// A null operation gives null. Otherwise the root has no parent, keeps the operation as
        /// its Handle, and gets children from SubOperations.
        /// </summary>
        public static TeamAdviceTreeItem CreateTreeItem(OperationData operationData)
        {
            TeamAdviceTreeItem adviceItem = null; 
            if(operationData != null)
            {
                adviceItem = new TeamAdviceTreeItem(GetOperationTitle(operationData), GetURI(operationData), GetOverlay(operationData), null, operationData);
                adviceItem.Expanded = true;
                CreateTreeItem(operationData.SubOperations, adviceItem); 
            }
            return adviceItem; 
        }

        /// <summary>
        /// A null array adds no children, and an entry that builds a null node is skipped.
        /// </summary>
        private static void CreateTreeItem(SubOperationData[] subOperations, TeamAdviceTreeItem parent)
        {
            if (subOperations != null)
            {
                foreach (SubOperationData data in subOperations)
                {
                    TeamAdviceTreeItem child = CreateTreeItem(data, parent); 
                    if (child != null)
                        parent.Add(child); 
                }
            }
        }

        /// <summary>
        /// Builds the node but does not add it to the parent; the private overload above does the
        /// adding. The name is the sub-operation's message, there is no overlay, and the icon
        /// follows its severity.
        /// </summary>
        public static TeamAdviceTreeItem CreateTreeItem(SubOperationData subOperationData, TeamAdviceTreeItem parent)
        {
            TeamAdviceTreeItem adviceItem = null; 

            if(subOperationData != null)
            {
                adviceItem = new TeamAdviceTreeItem(subOperationData.Message, GetURI(subOperationData), null, parent, subOperationData);
                adviceItem.Expanded = true; 
            }

            return adviceItem; 
        }

        /// <summary>
        /// An ERROR operation gets the localized failure text in parentheses after its title, as
        /// "Title (failed text)"; every other severity keeps the plain title.
        /// </summary>
        private static string GetOperationTitle(OperationData operationData)
        {
            Severity severity = operationData.Severity;
            if (severity == Severity.ERROR)
            {
                return String.Format("{0} ({1})", operationData.OperationTitle, TeamAdvisorResources.Failed);
            }

            return operationData.OperationTitle;
        }

        /// <summary>
        /// The severity shows on the root as an overlay on the shared operation icon. Any severity
        /// other than ERROR, WARNING or SUCCESS gets no overlay.
        /// </summary>
        private static Uri GetOverlay(OperationData operationData)
        {
            switch(operationData.Severity)
            {
                case Severity.ERROR:
                    return ImageUtil.GetImageUri(ImageUtil.ERROR_OVR); 
                case Severity.WARNING:
                    return ImageUtil.GetImageUri(ImageUtil.WARN_OVR);
                case Severity.SUCCESS:
                    return ImageUtil.GetImageUri(ImageUtil.SUCCESS_OVR); 
            }
            return null; 
        }

        /// <summary>
        /// Every operation gets the same operation image, whatever its content; severity shows only
        /// through the overlay.
        /// </summary>
        private static Uri GetURI (OperationData operationData)
        {
            return ImageUtil.GetImageUri(ImageUtil.OPERATION_OBJ); 
        }

        /// <summary>
        /// A severity other than ERROR, WARNING or SUCCESS gives no icon.
        /// </summary>
        private static Uri GetURI (SubOperationData subOperationData)
        {
            switch(subOperationData.Severity)
            {
                case Severity.ERROR:
                    return ImageUtil.GetImageUri(ImageUtil.ERROR_OBJ); 
                case Severity.WARNING:
                    return ImageUtil.GetImageUri(ImageUtil.WARNING_OBJ); 
                case Severity.SUCCESS:
                    return ImageUtil.GetImageUri(ImageUtil.SUCCESS_OBJ); 
            }
            return null; 
        }

    }
}
