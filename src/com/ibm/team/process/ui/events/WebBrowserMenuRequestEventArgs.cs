using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using ComponentModel = System.ComponentModel;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.process.ui.events
{

    /// <summary>
    /// Shared by every menu-request subscriber in turn, so each sees and may extend the items added
    /// by earlier ones.
    /// </summary>
    public class WebBrowserMenuRequestEventArgs : EventArgs, ComponentModel.INotifyPropertyChanged
    {
        public List<ContributedMenuItem> ContributedMenu;
        public List<ContributedMenuItem> DisabledMenu;

        public string RepoUrl { get; private set; }
        public string HrefLink { get; set; }
        public string[] Links { get; private set; }
        public string LinkType { get; private set; }
        /**
         * A Reference to a DependencyObject that the Dispatcher may be aquired from.
         * This may be null during unitTest or when no Dispatcher is associated with this Event!
         * 
         * @see Dispatcher
         */
        public DependencyObject DependencyObject { get; set; }
        /**
         * Like intended in the WPF framework - a Dispatcher that may be used to switch towards the
         * UI thread.
         * 
         * This may be null during unitTest or when no Dispatcher is associated with this Event!
         */
        public Dispatcher Dispatcher
        {
            get
            {
                if (DependencyObject == null)
                {
                    return null;
                }
                return DependencyObject.Dispatcher;
            }
        }

        private bool handled = false;
        /// <summary>
        /// Setting Handled always raises PropertyChanged, even when the value does not change.
        /// </summary>
        public bool Handled {
            get {

                return handled;
            }
            set {
                handled = value;
                OnPropertyChanged("Handled");
            }
        }

        public WebBrowserMenuRequestEventArgs(String repoUrl, String[] links, String linkType, List<ContributedMenuItem> contributedMenu)
        {
            this.RepoUrl = repoUrl;
            this.Links = links;
            this.LinkType = linkType;
            // A null contributed menu becomes an empty list so subscribers can add items without a
            // null check.
            this.ContributedMenu = contributedMenu ?? new List<ContributedMenuItem>();
            this.DisabledMenu = new List<ContributedMenuItem>(2);
        }

        public event ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
