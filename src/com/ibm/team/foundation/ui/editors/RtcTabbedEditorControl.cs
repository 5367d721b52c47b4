/*
 * A WPF editor surface that lays itself out either as a tabbed editor with toolbar and info panel
 * or as a simple single panel, chosen once in Initialize. It turns the controller's dirty and
 * undirty events into the Dirty flag, which in turn gates the Save button through EnableSave. The
 * Refresh and Save buttons and Close hand work to the controller. The default caption control lets
 * the user rename the item and reports each edit as a caption change and a dirty page.
 * InitializeComponent runs inside Initialize, not the constructor, so Initialize must run before
 * any named element or the Controller is used.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.editors.resources;
using com.ibm.team.foundation.ui.registry;
using System.ComponentModel;
using Point = System.Windows.Point;

namespace com.ibm.team.foundation.ui.editors
{
    /// <summary>
    /// Interaction logic for RtcTabbedEditorControl.xaml
    /// </summary>
    public partial class RtcTabbedEditorControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised by Notify for EnableSave, ItemIcon, ProgressIcon and EditHeader, so anything
        /// bound to these properties refreshes when they are set.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private Boolean enableSave = false;
        private Uri itemIcon;

        public bool EnableSave
        {
            get { return enableSave;}
            set
            {
                enableSave = value;
                Notify("EnableSave");
            }
        }
        public Uri ItemIcon
        {
            get { return itemIcon; }
            set 
            { 
                itemIcon = value;
                if (itemIcon != null)
                {
                    itsImage = itemIcon;
                    _Animated_Image.Hide();
                }
                Notify("ItemIcon");
            }
        }

        private Uri progressIcon;

        public Uri ProgressIcon
        {
            get { return progressIcon; }
            set 
            { 
                progressIcon = value;
                Notify("ProgressIcon");
            }
        }

        private String editHeader;
        public String EditHeader
        {
            get { return editHeader;}
            set
            {
                editHeader = value;
                Notify("EditHeader");
            }
        }

        /// <summary>
        /// Last real icon, kept aside while ItemIcon is null during progress so that Done can put
        /// it back.
        /// </summary>
        private Uri itsImage;

        /// <summary>
        /// Only the first tab ever added takes focus; the flag is cleared after that.
        /// </summary>
        private bool isTheFirstTab = true;

        public RtcEditViewController Controller { get; private set; }
        public RtcEditorPane ParentWindowPane { get; set; }
        public System.Windows.Forms.IWin32Window ParentWindow
        {
            get { return this.host; }
        }

        readonly ElementHost host;
        private DependencyObject Parent { get; set; }

        private Boolean isDirty = false;
        /// <summary>
        /// Setting false always disables Save; setting true enables Save only if
        /// Controller.CheckMandatoryFields() passes, so a dirty page with a missing mandatory field
        /// still has Save disabled.
        /// </summary>
        public Boolean Dirty
        {
            set
            {
                isDirty = value;
                if (!isDirty)
                {
                    EnableSave = isDirty;
                }
                else
                {
                    EnableSave = Controller.CheckMandatoryFields();
                }
            }
            get
            {
                return isDirty;
            }
        }

        private String documentId;

        internal String DocumentId { get { return documentId; } set { documentId = value; } }

        private Boolean isSimpleEditor = false;
 
        private Dictionary<String, TabItem> tabs = new Dictionary<String, TabItem>();
        private List<String> tabHeaders = new List<String>();

        /// <summary>
        /// Only the false branch of the Dirty setter runs here, so no Controller is needed yet.
        /// </summary>
        public RtcTabbedEditorControl()
        {
            this.Dirty = false;
        }
        
        /// <summary>
        /// Builds a one-item selection against Parent, so Initialize must have set Parent first.
        /// </summary>
        public void SetMenuContributionsFromWrapper(Wrapper wrapper)
        {
            List<Wrapper> selectedWrappers = new List<Wrapper>();
            selectedWrappers.Add(wrapper);
            ContextMenuHelper.ContributeItemsToMenuItem(Selection.Create(Parent, selectedWrappers), _Main_MenuItem);
        }

        internal void SetToolBarVisibility(Boolean isVisibletrue)
        {
            this._EditorControlToolBar.Visibility = isVisibletrue ? Visibility.Visible : Visibility.Collapsed;
        }
        internal void SetValidationError(String message)
        {
            _ValidationError.Text = message;
        }

        /// <summary>
        /// Sets up layout and the controller link; the parent is stored last, after the controller
        /// events are wired.
        /// </summary>
        internal void Initialize(Boolean simple, String header, Uri image, RtcEditViewController controller, DependencyObject parent)
        {
            // DataContext is set before InitializeComponent so the XAML resolves against this
            // control's own properties.
            this.DataContext = this;
            InitializeComponent();

            Dirty = false;
            // Simple mode hides the toolbar and both info panels and shows only the simple details
            // panel; AddTab and AddToEditWindow check the resulting flag.
            if (simple)
            {
                _EditorControlToolBar.Visibility = Visibility.Collapsed;
                _Info_Panel.Visibility = Visibility.Collapsed;
                _Custom_Info_Panel.Visibility = Visibility.Collapsed;
                _Details_Panel.Visibility = Visibility.Collapsed;
                _Simple_Details_Panel.Visibility = Visibility.Visible;
                isSimpleEditor = true;
            }
            else
            {
                // The icon is stored in itsImage but ItemIcon stays null and the progress
                // animation shows until Done is called.
                EditHeader = header;
                itsImage = image;
                ItemIcon = null;
                ProgressIcon = UiUtilsImageCollection.GetImageUri("progress.gif");
                _Animated_Image.Show();
                EnableWorkspaceTextBox(false);
            }
            Controller = controller;
            // The controller's dirty and undirty events are the path by which page edits reach the
            // Dirty flag and the Save button.
            Controller.PageDirtyEvent += new EventHandler<EventArgs>(controller_PageDirtyEvent);
            Controller.PageUndirtyEvent += new EventHandler<EventArgs>(controller_PageUndirtyEvent);
            _Info_Control.Controller = Controller;
            Parent = parent;
        }

        /// <summary>
        /// Clears the visible icon without losing itsImage, and shows the progress animation
        /// instead.
        /// </summary>
        internal void InProgress()
        {
            ItemIcon = null;
            ProgressIcon = UiUtilsImageCollection.GetImageUri("progress.gif");
            _Animated_Image.Show();
        }

        /// <summary>
        /// The animation is hidden only when itsImage is non-null, because the ItemIcon setter
        /// hides it only for a non-null value.
        /// </summary>
        internal void Done()
        {
            ItemIcon = itsImage;
            EnableWorkspaceTextBox(true);
        }

        private void controller_PageDirtyEvent(object sender, EventArgs e)
        {
            Dirty = true;
        }

        private void controller_PageUndirtyEvent(object sender, EventArgs e)
        {
            Dirty = false;
        }

        public void AddCustomButtonPanel(UserControl buttonPanel)
        {
            CustomButtonPanel.Children.Add(buttonPanel);
            this.CustomButtonPanelSeparator.Visibility = Visibility.Visible;
        }

        public void AddCustomContorlPanel(UserControl controlPanel)
        {
            CustomContorlPanel.Children.Add(controlPanel);
        }

        /// <summary>
        /// Does nothing in simple mode. Each tab page is wrapped in a stretching DockPanel inside a
        /// new TabItem.
        /// </summary>
        public void AddTab(String caption, FrameworkElement tabPage)
        {
            if (isSimpleEditor)
            {
                return;
            }

            TabItem newTab = new TabItem();
            DockPanel newDockPanel = new DockPanel();
            newTab.Content = newDockPanel;

            newTab.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Stretch;
            newTab.VerticalContentAlignment = System.Windows.VerticalAlignment.Stretch;

            newTab.Header = caption;
            newDockPanel.LastChildFill = true;
            newDockPanel.Children.Add(tabPage);
            newDockPanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            newDockPanel.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;

            this._Tabbed_Doc.Items.Add(newTab);
            this.tabHeaders.Add(caption);
            // Captions key the dictionary, so they must be unique: Dictionary.Add throws
            // ArgumentException for a caption already present.
            this.tabs.Add(caption, newTab);

            if(isTheFirstTab)
            {
                isTheFirstTab = false;
                newTab.Focus();
            }
        }

        /// <summary>
        /// The counterpart of AddTab; it does nothing unless the editor is in simple mode.
        /// </summary>
        public void AddToEditWindow(FrameworkElement element)
        {
            if (!isSimpleEditor)
            {
                return;
            }

            _Simple_Details_Panel.Children.Add(element);
        }

        /// <summary>
        /// An unknown caption is ignored.
        /// </summary>
        public void ChangeTabVisibility(String caption, Visibility visibility)
        {
            if (tabs.ContainsKey(caption))
            {
                TabItem tab = tabs[caption];
                tab.Visibility = visibility;
            }
        }

        /// <summary>
        /// Clears the tab control, the custom info panel and the caption lookup; the focus flag and
        /// tabHeaders keep their values.
        /// </summary>
        public void ClearTabs()
        {
            this._Tabbed_Doc.Items.Clear();
            this._Custom_Info_Panel.Children.Clear();
            tabs.Clear();
        }

        /// <summary>
        /// Marks the page dirty, which calls Controller.CheckMandatoryFields, so it needs an
        /// initialized Controller.
        /// </summary>
        public void ResetLayout(String header, Uri image)
        {
            this.Dirty = true;

            this.EditHeader = header;
            this.itsImage = image;
            this.ItemIcon = image;
            this.ClearTabs();
        }

        /// <summary>
        /// Returns the wrapping DockPanel built by AddTab, not the page that was passed in; an
        /// unknown caption gives null.
        /// </summary>
        public UIElement GetTabElement(String caption)
        {
            if (tabs.ContainsKey(caption))
            {
                TabItem tab = tabs[caption];
                return tab.Content as UIElement;
            }
            return null;
        }

        public TabItem GetTabItem(String caption)
        {
            if (tabs.ContainsKey(caption))
            {
                TabItem tab = tabs[caption];
                return tab;
            }
            return null;
        }

        /// <summary>
        /// JustLoaded is set before ItemName so the text box change that follows loading the name
        /// is not taken as a user edit.
        /// </summary>
        public TabbedEditorDefaultCaption AddDefaultInfoPanel(String label, String name)
        {
            this._Info_Control.JustLoaded = true;
            this._Info_Control.ItemLabel = label;
            this._Info_Control.ItemName = name;
            this._Info_Panel.Visibility = Visibility.Visible;

            return _Info_Control;
        }

        public void UpdateDefaultInfoPanel(String name)
        {
            this._Info_Control.ItemName = name;
        }

        /// <summary>
        /// The default info panel is hidden and the custom one docked to the top, so the two are
        /// not shown together.
        /// </summary>
        public void AddCustomInfoPanel(UserControl customInfo)
        {
            this._Info_Panel.Visibility = Visibility.Collapsed;
            this._Custom_Info_Panel.Visibility = Visibility.Visible;
            this._Custom_Info_Panel.Children.Add(customInfo);
            customInfo.SetValue(DockPanel.DockProperty, Dock.Top);
        }

        #region Method defines at XAML
        /// <summary>
        /// Invoked when someone clicks the Refresh button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClickRefreshButton(object sender, RoutedEventArgs e)
        {
            // With unsaved changes the user must confirm with OK; Cancel is the default, and any
            // other result leaves the page untouched.
            if (Dirty)
            {
                MessageBoxResult result = MessageDialog.OkCancel(Parent, EditorResources.Discard_Changes_Title, EditorResources.Discard_Changes_Message, System.Drawing.SystemIcons.Warning, MessageBoxResult.Cancel);
                if (result != MessageBoxResult.OK)
                {
                    return;
                }
            }

            // The name box and Refresh button stay disabled after Controller.Refresh; Done
            // re-enables the name box, and the Refresh button comes back only through
            // EnableRefreshButton.
            this.EnableWorkspaceTextBox(false);
            this.EnableRefreshButton(false);

            Controller.Refresh();
            // Cleared after the refresh, which also turns Save off.
            Dirty = false;
        }

        public void EnableRefreshButton(bool enable)
        {
            this._Button_Refresh.IsEnabled = enable;
        }

        public void EnableWorkspaceTextBox(bool enable)
        {
            this._Info_Control._Text_Box_Name.IsEnabled = enable;
        }

        
        /// <summary>
        /// Invoked when someone clicks the Save button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClickSaveButton(object sender, RoutedEventArgs e)
        {
            Controller.Save();
        }
        #endregion

        /// <summary>
        /// Reads the handler into no local, so it checks for subscribers and then invokes them on
        /// the field.
        /// </summary>
        protected void Notify(string propName)
        {
            if(this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        /// <summary>
        /// Passes closing on to the controller; this control holds no other resources to release.
        /// </summary>
        internal void Close()
        {
            Controller.Close();
        }
    }

    public partial class TabbedEditorDefaultCaption :UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// When true, the next TextChanged is treated as the load of the name and only resets the
        /// flag.
        /// </summary>
        public Boolean JustLoaded { get; set; }

        [Localizability(LocalizationCategory.Label)]
        public String ItemLabel
        {
            get { return itemLabel;}
            set
            {
                itemLabel = value;
                Notify("ItemLabel");
            }
        }


        [Localizability(LocalizationCategory.Text)]
        public String ItemName
        {
            get { return itemName; }
            set
            {
                // The stored name is the value passed through HtmlToStringConverter and then
                // HTML-decoded (for example "&amp;" becomes "&"), so it can differ from what was
                // assigned.
                itemName = System.Web.HttpUtility.HtmlDecode(com.ibm.team.foundation.ui.util.HtmlToStringConverter.Convert(value));
                Notify("ItemName");
            }
        }

        private String itemLabel;
        private String itemName;

        public RtcEditViewController Controller { get; set; }

        public TabbedEditorDefaultCaption()
        {
            InitializeComponent();
            this.JustLoaded = true;
            this.DataContext = this;
        }

        /// <summary>
        /// After the first change, each edit writes the text back through ItemName (which
        /// normalizes it), raises CaptionChangedEvent and, if a controller is set, reports a dirty
        /// page.
        /// </summary>
        private void _Text_Box_Name_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!JustLoaded)
            {
                this.ItemName = _Text_Box_Name.Text;
                RaiseCaptionChanged(sender, e);
                if (Controller != null)
                {
                    Controller.RaisePageDirty(sender, e);
                }
            }
            else
            {
                JustLoaded = false;
            }
        }

        public event EventHandler<EventArgs> CaptionChangedEvent;

        public void RaiseCaptionChanged(object sender, EventArgs e)
        {
            if (this.CaptionChangedEvent != null)
            {
                // Forwards the original sender, which for text edits is the text box rather than
                // this control.
                this.CaptionChangedEvent(sender, e);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void Notify(string propName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
    }

    /// <summary>
    /// Pairs a page-dirty event with a public method for raising it from outside the implementing
    /// type.
    /// </summary>
    public interface IRaiseEditEvents
    {
        event EventHandler<EventArgs> PageDirtyEvent;
        void RaisePageDirty(object sender, EventArgs e);
    }
}
