using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.ui.util;

namespace com.ibm.team.foundation.ui.help
{
    /// <summary>
    /// Interaction logic for ContextHelpPanel.xaml
    /// </summary>
    public partial class ContextHelpPanel : UserControl, INotifyPropertyChanged, IHelpPanel
    {
        /// <summary>
        /// PropertyChanged event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notify any GUI bindings about the property change
        /// </summary>
        protected void Notify(string propName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }


        /// <summary>The size of the title as defined in the XAML file.</summary>
        private Double titleSize;

        /// <summary>Gets or sets the size of the title as defined in the XAML file.</summary>
        public double TitleSize
        {
            get { return titleSize; }
            set { titleSize = value; Notify("TitleSize"); }
        }

        /// <summary>The name of the Panel.</summary>
        private String panelName;

        /// <summary>Gets or sets the name of the Panel.</summary>
        public String PanelName
        {
            get { return panelName; }
            set { panelName = value; Notify("PanelName"); }
        }


        /// <summary>The color of the Panel title.</summary>
        private Brush titleColor;

        /// <summary>Gets or sets the color of the Panel title.</summary>
        public Brush TitleColor
        {
            get { return titleColor; }
            set { titleColor = value; Notify("TitleColor"); }
        }

        /// <summary>The weight of the Panel title font.</summary>
        private FontWeight titleFontWeight;

        /// <summary>Gets or sets the font weight of the Panel title.</summary>
        public FontWeight TitleFontWeight
        {
            get { return titleFontWeight; }
            set { titleFontWeight = value; Notify("TitleFontWeight"); }
        }

        /// <summary>
        /// The context help to show when the help panel first appears.
        /// </summary>
        public ProductHelpUtil.HelpPage HelpPage { get; set; }


        /// <summary>
        /// Constructs an instance of <code>ContextHelpPanel</code>
        /// </summary>
        public ContextHelpPanel()
        {
            // InitializeComponent must run first, because the named elements used below only exist
            // after it.
            this.InitializeComponent();
            // This is the page shown if the caller never sets HelpPage. The link reads HelpPage at
            // click time, so it can be changed later.
            this.HelpPage = ProductHelpUtil.HelpPage.MAIN_PAGE;
            // Only the title TextBlock binds to this panel. Its bindings then resolve against
            // PanelName, TitleSize, TitleColor and TitleFontWeight.
            _Text_Block_Related_Topics.DataContext = this;
            TitleColor = Brushes.Black;
            TitleFontWeight = FontWeights.Normal;
            // This value overrides any size the title would otherwise get. It is expressed in
            // device-independent units.
            TitleSize = 16;
            PanelName = UiUtilsResources.RELATED_TOPICS_TITLE;
            GoToHelp_Link.ToolTip = UiUtilsResources.Online_Help_Tooltip;
        }

        /// <summary>
        /// Raised only by the close button. The panel does not hide or remove itself, so listeners
        /// must do that.
        /// </summary>
        public event EventHandler<EventArgs> HelpClosingEvent;

        /// <summary>
        /// Notify the listener that the close button was clicked.
        /// </summary>
        /// <param name="sender">
        /// The button clicked.
        /// </param>
        /// <param name="e">
        /// Any relevant event data.
        /// </param>
        private void Button_Close_OnClick(object sender, RoutedEventArgs e)
        {
            if (this.HelpClosingEvent != null)
            {
                this.HelpClosingEvent(this, new EventArgs());
            }
        }
        
        /// <summary>
        /// This sets the current view of the panel.
        /// It adds the given UIElement to a new row
        /// (of the maximum height).
        /// </summary>
        /// <param name="helpContent">
        /// The new content for the help panel.
        /// </param>
        public void SetHelpContent(UIElement helpContent)
        {
            // Add a new row (of the full height).
            RowDefinition row = new RowDefinition();
            // Each call appends another star row and leaves earlier content in place. After two
            // calls, the two pieces of content share the height equally.
            row.Height = new GridLength(1, GridUnitType.Star);
            this._Grid_HelpContent.RowDefinitions.Add(row);

            // Set the new content in the new row.
            Grid.SetRow(helpContent, this._Grid_HelpContent.RowDefinitions.Count-1);

            // Actually add the new content.
            this._Grid_HelpContent.Children.Add(helpContent);
        }
        
        private void OnGoToHelp(object sender, RoutedEventArgs e)
		{
		   // HelpPage is read here rather than in the constructor, so assignments made after
		   // construction take effect.
		   ProductHelpUtil.ShowRTCHelp(HelpPage);
		}
    }
}
