using System;
using System.Windows;
using System.Windows.Threading;
using ComponentModel = System.ComponentModel;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.process.ui.events
{
    /// <summary>
    /// One instance is passed to every menu-click subscriber, so Handled and Href set by one
    /// subscriber are seen by the later ones.
    /// </summary>
    public class WebBrowserMenuClickedEventArgs : EventArgs, ComponentModel.INotifyPropertyChanged
    {
        public String RepoUrl { get; private set; }
        public String[] Links { get; private set; }
        public String Href { get; set; }
        public string CommandName { get; private set; }
        public string LinkType { get; private set; }

        public Type OwnerType { get; private set; }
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
        public bool Handled
        {
            get
            {

                return this.handled;
            }
            set
            {
                this.handled = value;
                this.OnPropertyChanged("Handled");
            }
        }

        /// <summary>
        /// Starts false; subscribers may set it while the click is being dispatched.
        /// </summary>
        public Boolean forceRefresh = false;

        public WebBrowserMenuClickedEventArgs(String repoUrl, String[] links, String commandName, Type ownerType, String linkType)
        {
            this.RepoUrl = repoUrl;
            this.Links = links;
            this.CommandName = commandName;
            this.OwnerType = ownerType;
            this.LinkType = linkType;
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
