/*
 * Shows context help in a panel whose title text, brush, weight and size are properties that raise
 * change notifications, so the title text block, whose data context is the panel itself, refreshes
 * whenever one of them is set. Callers add help elements with SetHelpContent and listen to
 * HelpClosingEvent, which the close button raises. HelpPage chooses which page the online-help
 * link opens.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.resources;

namespace com.ibm.team.foundation.ui.help
{
    /// <summary>
    /// Interaction logic for ContextHelpPanel.xaml
    /// </summary>
    public partial class ContextHelpPanel : UserControl, INotifyPropertyChanged, IHelpPanel
    {
        public event PropertyChangedEventHandler PropertyChanged;
 
        /// <summary>
        /// With no subscribers this does nothing. Each setter below calls it after storing the
        /// field, so a binding that rereads the property gets the new value.
        /// </summary>
        protected void Notify(string propName)
        {
          if(this.PropertyChanged != null)
            {
              this.PropertyChanged (this, new PropertyChangedEventArgs (propName));
            }
        }

        private double titleSize;

        public double TitleSize
        {
            get { return titleSize; }
            set
            {
                this.titleSize = value;
                this.Notify("TitleSize");
            }
        }

        private string panelName;

        /// <summary>
        /// Marked as label text so localization tools pick up the panel name.
        /// </summary>
        [Localizability(LocalizationCategory.Label)]
        public string PanelName
        {
            get { return panelName; }
            set { 
                this.panelName = value;
                this.Notify("PanelName");
            }
        }

        private System.Windows.Media.Brush  titleColor;

        public System.Windows.Media.Brush  TitleColor
        {
            get { return titleColor; }
            set
            {
                this.titleColor = value;
                this.Notify("TitleColor");
            }
        }

        private FontWeight titleFontWeight;

        public FontWeight TitleFontWeight
        {
            get { return titleFontWeight; }
            set
            {
                this.titleFontWeight = value;
                this.Notify("TitleFontWeight");
            }
        }

        /// <summary>
        /// Defaults to the main page in the constructor. It has no change notification, and it is
        /// read only when the link is clicked.
        /// </summary>
        public ProductHelpUtil.HelpPage HelpPage { get; set; }

        public ContextHelpPanel()
        {
            InitializeComponent();
            this.HelpPage = ProductHelpUtil.HelpPage.MAIN_PAGE;
            // The title text block binds to this control's own properties, which the following
            // lines give their starting values.
            this._Text_Block_Related_Topics.DataContext = this;
            this.TitleColor = System.Windows.Media.Brushes.Black;
            this.TitleFontWeight = FontWeights.Normal;
            this.TitleSize = 16;
            this.PanelName = UiUtilsResources.RELATED_TOPICS_TITLE;
            this.GoToHelp_Link.ToolTip = UiUtilsResources.Online_Help_Tooltip;
        }

        private void Button_Close_OnClick(object sender, RoutedEventArgs e)
        {
            if (HelpClosingEvent != null)
            {
                HelpClosingEvent(this, new EventArgs());
            }
        }

        public event EventHandler<EventArgs> HelpClosingEvent;



        /// <summary>
        /// Each call appends a star-sized row and puts the element in it, so repeated calls stack
        /// content vertically. The new row is always the last one, at index Count-1. For example, a
        /// grid that already has two rows gets a third, and the element goes into row 2.
        /// </summary>
        public void SetHelpContent(UIElement helpContent)
        {
            this._Grid_HelpContent.RowDefinitions.Add(new RowDefinition() {Height = new GridLength(1, GridUnitType.Star)});
            Grid.SetRow(helpContent, this._Grid_HelpContent.RowDefinitions.Count-1);
            this._Grid_HelpContent.Children.Add(helpContent);
        }

        private void OnGoToHelp(object sender, RoutedEventArgs e)
        {
            ProductHelpUtil.ShowRTCHelp(this.HelpPage);
        }
    }
}
