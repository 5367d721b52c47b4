using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.events;

namespace com.ibm.team.foundation.ui.usercontrols.expander
{
    /// <summary>
    /// Expander section that embeds a user control implementing
    /// <code>IExpanderEmbeddedControl</code> to provide dynamic settings.
    /// </summary>
    public class  DynamicContentExpanderItem : AbstractExpanderItem
    {
        public delegate void SetEmbeddedControlStatus(bool isBusy);

        /// <summary>
        /// Constructs an instance of <code>DynamicExpanderItem</code> section.
        /// </summary>
        /// <param name="headerName">Label of the section.</param>
        /// <param name="userControlToEmbed">User control to embed.</param>
        /// <param name="isExpanded">Whether to expand or collapse the section for initial state.</param>
        /// <param name="placementPriority">Priority of the section.</param>
        public DynamicContentExpanderItem(string headerName, List<Control> menuItemsToContribute,
            IExpanderEmbeddedControl userControlToEmbed, bool isExpanded, int placementPriority)
            : base(headerName, menuItemsToContribute, isExpanded, placementPriority)

        {
            this.Control = userControlToEmbed;
            // userControlToEmbed must not be null. The control gets ChangeStyle so it can mark the
            // section busy.
            this.Control.SetControlStatusChangeDelegate(new SetEmbeddedControlStatus(ChangeStyle));
        }



        /// <summary>
        /// An empty menu list leaves MenuVisible as Hidden.
        /// </summary>
        public DynamicContentExpanderItem(string headerName, IExpanderEmbeddedControl userControlToEmbed, bool isExpanded, int placementPriority)
            :this(headerName,new List<Control>(),userControlToEmbed, isExpanded, placementPriority)
        {
        }

        public DynamicContentExpanderItem(string headerName, List<Control> menuItemsToContribute,
            IExpanderEmbeddedControl userControlToEmbed, int placementPriority)     
            : this (headerName, menuItemsToContribute, userControlToEmbed, true, placementPriority)
        {

        }

        public DynamicContentExpanderItem(string headerName, IExpanderEmbeddedControl userControlToEmbed, int placementPriority)
            : this(headerName, userControlToEmbed, true, placementPriority)
        {

        }    

        /// <summary>
        /// Without a priority, the section is expanded and gets priority -1.
        /// </summary>
        public DynamicContentExpanderItem(string headerName, List<Control> menuItemsToContribute,
            IExpanderEmbeddedControl userControlToEmbed)
            : this(headerName, menuItemsToContribute, userControlToEmbed, true,-1)
        {

        }

        public DynamicContentExpanderItem(string headerName, IExpanderEmbeddedControl userControlToEmbed)
            : this(headerName, userControlToEmbed, true, -1)
        {
        }
        

        /// <summary>
        /// Property to set and get the dynamic settings control.
        /// </summary>
        public IExpanderEmbeddedControl Control
        {
            get { return this.control; }
            set
            {
                this.control = value;
                OnPropertyChanged("Control");
            }
        }

        /// <summary>
        /// Property that gets or sets whether the
        /// section is expanded or collpased.
        /// </summary>
        public new bool Expanded
        {
            get { return base.Expanded; }
            set
            {
                base.Expanded = value;
                // LoadData runs only on the first expansion made through this setter. Expanding
                // from the constructor goes through the base setter, so it does not load.
                if (base.Expanded && !ExpandedEarlier)
                {
                    ExpandedEarlier = true;
                    this.Control.LoadData();
                }
                var args = new EventArgs();

                // The mediator is notified on every set, whether the section is expanding,
                // collapsing or keeping its value.
                CoreEventsMediator.DefaultInstance.OnExpanderItemExpandCollapse(args);
           
                // The base setter has already raised "Expanded", so listeners receive it twice per
                // set.
                OnPropertyChanged("Expanded");
            }
        }

        /// <summary>
        /// Refresh the embedded section user control.
        /// </summary>
        public void Refresh()
        {
            this.Control.Refresh();
        }

        /// <summary>
        /// Changes the height of the embedded user control in the section.
        /// </summary>
        /// <param name="height">Height param.</param>
        public void ChangeExpanderHeight (double height)
        {
            // Only UserControl implementations get resized. For any other kind, this call does
            // nothing.
            if (this.control is UserControl)
            {
                (control as UserControl).Height = height;
                this.control.RefreshFromCachedData();

            }
        }

        private void ChangeStyle(bool isBusy)
        {
            // The header text is italic while the embedded control is busy and normal otherwise.
            this.ExpanderStyle.FontStyle = isBusy ? System.Windows.FontStyles.Italic : System.Windows.FontStyles.Normal;

            // The change is raised here because ExpanderItemStyle does not notify when its
            // FontStyle changes.
            OnPropertyChanged("ExpanderStyle");
        }

        #region private

        private IExpanderEmbeddedControl control;
       
        public bool ExpandedEarlier { get; private set; }

        public string ExpanderToolTip { get; set; }
        #endregion

    }
}
