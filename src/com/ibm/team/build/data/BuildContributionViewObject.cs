/*
 * Base view object for one build-result contribution row: it holds the contribution wrappers, a
 * display name and value, an icon URI chosen from a status, a type string and an optional click
 * callback. Name, Value and Icon notify bound views through PropertyChanged, while
 * ContributionType changes silently. Subclasses reuse the protected event, OnPropertyChanged and
 * the icon setters, for example to fill Name and Value after this constructor has run.
 */
using System.Collections.Generic;
using System.ComponentModel;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.util;

namespace com.ibm.team.build.data
{
    public class BuildContributionViewObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Protected, so a subclass can replace the wrapper list when its data is refreshed.
        /// </summary>
        protected List<BuildResultContributionWrapper> m_contributorWrappers;
        protected string _name;
        protected string _value;
        protected string _icon;
        protected string _contributionType;

        /// <summary>
        /// Readonly and set once in the constructor; it may be null, which Clicked tolerates.
        /// </summary>
        protected readonly ClickHandler Handler;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// Type of the Build result contribution.<br/>
        /// The setting is an icon URI.<br/>
        /// <seealso cref="BuildImageCollection"/>
        /// </summary>
        public string Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                _icon = value;
                OnPropertyChanged("Icon");
            }
        }
        /// <summary>
        /// Gets or sets the type of the contribution. BuildResultContributionType
        /// </summary>
        public string ContributionType
        {
            get
            {
                return _contributionType;
            }
            set
            {
                _contributionType = value;
            }
        }

        /// <summary>
        /// Chains to the full constructor with empty Name and Value, leaving them for the caller or
        /// subclass to set afterwards.
        /// </summary>
        public BuildContributionViewObject(List<BuildResultContributionWrapper> contribWrappers,
            ClickHandler handler, string type, BuildContributionViewObjectStatus status = BuildContributionViewObjectStatus.None)
            : this(string.Empty, string.Empty, contribWrappers, handler, type, status)
        {
        }

        public BuildContributionViewObject(string name, string value, List<BuildResultContributionWrapper> contribWrappers,
            ClickHandler handler, string type, BuildContributionViewObjectStatus status = BuildContributionViewObjectStatus.None)
        {
            m_contributorWrappers = contribWrappers;
            // These setters raise PropertyChanged, but no handler can be attached before
            // construction ends, so nothing is notified here.
            Name = name;
            Value = value;
            // set the build status
            switch (status)
            {
                // Only Error, Warning and Success pick an icon; None or any other status leaves
                // Icon null.
                case BuildContributionViewObjectStatus.Error:
                    SetBuildFailedIcon();
                    break;
                case BuildContributionViewObjectStatus.Warning:
                    SetBuildWarningIcon();
                    break;
                case BuildContributionViewObjectStatus.Success:
                    SetBuildSucceededIcon();
                    break;
            }
           
            // ContributionType has no change notification, so later changes to it are not
            // announced to bindings.
            ContributionType = type;
            Handler = handler;
        }
        /// <summary>
        /// Sets the build failed icon to the arrow failed icon.
        /// </summary>
        protected void SetBuildFailedIcon()
        {
            // Icon holds the absolute URI string of the image, not the image itself.
            Icon = BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_FAILED).AbsoluteUri;
        }
        /// <summary>
        /// Sets the build succeeded icon to the checkmark icon.
        /// </summary>
        protected void SetBuildSucceededIcon()
        {
            Icon = BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_SUCCEEDED).AbsoluteUri;
        }
        /// <summary>
        /// Sets the build warning icon to the exclamation icon.
        /// </summary>
        protected void SetBuildWarningIcon()
        {
            Icon = BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_WARNING).AbsoluteUri;
        }

        protected event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Explicit interface event forwarding to the protected one, so outside code reaches the
        /// event only through INotifyPropertyChanged while subclasses can still raise it.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }
        
        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Invokes the click handler when an item is clicked
        /// </summary>
        public void Clicked()
        {
            // A null handler makes a click a no-op.
            if (Handler != null)
                Handler();
        }
    }
}
