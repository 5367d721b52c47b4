/*
 * Shows a wizard page's header: a title, a summary line, an optional hyperlink, and an error or
 * warning panel that takes the summary's place. Title and summary text and styling are properties
 * that raise PropertyChanged, and both text blocks use the control itself as their DataContext so
 * bindings in the markup can read them. SetPageTitle and SetPageSummary write the text blocks
 * directly instead. Hyperlink clicks go to a replaceable ITopPanelAction handler, which starts as
 * a no-op.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using com.ibm.team.foundation.ui.wizards;

namespace com.ibm.team.foundation.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for TopPanel.xaml
    /// </summary>
    public partial class TopPanel : UserControl, INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when someone has subscribed, such as a WPF binding. Each
        /// setter passes its own property name, so the string must match that name or the binding
        /// won't refresh.
        /// </summary>
        protected void Notify(string propName)
        {
            if (null != this.PropertyChanged)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        #region PROPERTIES

        private double titleSize;
        public double TitleSize
        {
            get
            {
                return this.titleSize;
            }
            set
            {
                this.titleSize = value;
                this.Notify("TitleSize");
            }
        }

        private string panelName;
        public string PanelName
        {
            get
            {
                return this.panelName;
            }
            set
            {
                this.panelName = value;
                this.Notify("PanelName");
            }
        }

        private string panelSummary;
        public string PanelSummary
        {
            get
            {
                return panelSummary;
            }
            set
            {
                this.panelSummary = value;
                this.Notify("PanelSummary");
            }
        }

        private Brush titleColor;
        public Brush TitleColor
        {
            get
            {
                return titleColor;
            }
            set
            {
                this.titleColor = value;
                this.Notify("TitleColor");
            }
        }

        private System.Windows.FontWeight titleFontWeight;
        public System.Windows.FontWeight TitleFontWeight
        {
            get
            {
                return titleFontWeight;
            }
            set
            {
                this.titleFontWeight = value;
                this.Notify("TitleFontWeight");
            }
        }

        private Brush summaryColor;
        public Brush SummaryColor
        {
            get
            {
                return summaryColor;
            }
            set
            {
                this.summaryColor = value;
                this.Notify("SummaryColor");
            }
        }

        private double summarySize;
        public double SummarySize
        {
            get
            {
                return summarySize;
            }
            set
            {
                this.summarySize = value;
                this.Notify("SummarySize");
            }
        }

        #endregion PROPERTIES

        private ITopPanelAction panelAction;

        /// <summary>
        /// Sets black text, normal weight, sizes 16 and 12, and starts with the summary shown and
        /// the message panel hidden. The DataContexts are set after InitializeComponent because the
        /// named elements exist only from then on.
        /// </summary>
        public TopPanel()
        {
            this.InitializeComponent();

            this._Text_Block_TopPanelName.DataContext = this;
            this._Text_Block_Summary.DataContext = this;

            this.TitleColor = Brushes.Black;
            this.SummaryColor = Brushes.Black;
            this.TitleFontWeight = FontWeights.Normal;
            this.TitleSize = 16;
            this.SummarySize = 12;

            ClearError();

            // A handler that does nothing gives an early click somewhere to go before
            // SetNavigationHandler is called.
            this.panelAction = new NoOpTopPanelActionHandler();
        }

        /// <summary>
        /// WizardPage builds its header with this constructor. Title and summary go through the
        /// notifying properties, so any bindings on them refresh.
        /// </summary>
        public TopPanel(string pageTitle, string summary)
        {
            this.InitializeComponent();

            this._Text_Block_TopPanelName.DataContext = this;
            this._Text_Block_Summary.DataContext = this;

            this.PanelName = pageTitle;
            this.PanelSummary = summary;
            this.TitleColor = Brushes.Black;
            this.SummaryColor = Brushes.Black;
            this.TitleFontWeight = FontWeights.Normal;

            this.panelAction = new NoOpTopPanelActionHandler();
        }

        public TopPanel(string pageTitle, string summary, string hyperLinkString)
            : this(pageTitle, summary)
        {
            SetPageHyperlinkText(hyperLinkString, string.Empty);
        }

        /// <summary>
        /// Must be non-null, since Hyperlink_Click calls it without a check.
        /// </summary>
        public void SetNavigationHandler(ITopPanelAction handler)
        {
            this.panelAction = handler;
        }

        /// <summary>
        /// Writes the text block directly rather than through PanelName, so PanelName keeps its old
        /// value.
        /// </summary>
        public void SetPageTitle(string pageTitle)
        {
            this._Text_Block_TopPanelName.Text = pageTitle;
        }

        public void SetPageSummary(string summary)
        {
            this._Text_Block_Summary.Text = summary;
        }

        public void SetPageHyperlinkText(string text)
        {
            SetPageHyperlinkText(text, string.Empty);
        }

        /// <summary>
        /// Replaces the link's content on each call. A null or empty text collapses the link's text
        /// block, so it takes no layout space, and disables the link; otherwise the link is shown
        /// and enabled. An empty toolTipText leaves any earlier tooltip in place, and the Run is
        /// added in either case.
        /// </summary>
        public void SetPageHyperlinkText(string text, string toolTipText)
        {
            this._HyperLink.Inlines.Clear();

            if (!string.IsNullOrEmpty(text))
            {
                this._Text_Block_Hyperlink.Visibility = Visibility.Visible;
                this._HyperLink.IsEnabled = true;
                if (!string.IsNullOrEmpty(toolTipText))
                {
                    this._HyperLink.ToolTip = toolTipText;
                }
            }
            else
            {
                this._Text_Block_Hyperlink.Visibility = Visibility.Collapsed;
                this._HyperLink.IsEnabled = false;
            }
            this._HyperLink.Inlines.Add(new System.Windows.Documents.Run(text));
        }

        /// <summary>
        /// Hidden, unlike Collapsed, keeps the summary's layout space reserved while the message
        /// shows; OnWarning does the same and ClearError reverses it.
        /// </summary>
        public void OnError(string error)
        {
            this._Text_Block_Summary.Visibility = Visibility.Hidden;
            this._StackPanel_Error_Panel.ErrorText = error;
            this._StackPanel_Error_Panel.Visibility = Visibility.Visible;
        }

        public void OnWarning(string warning)
        {
            this._Text_Block_Summary.Visibility = Visibility.Hidden;
            this._StackPanel_Error_Panel.ErrorText = warning;
            this._StackPanel_Error_Panel.Visibility = Visibility.Visible;
        }

        public void ClearError()
        {
            this._StackPanel_Error_Panel.Visibility = Visibility.Hidden;
            this._StackPanel_Error_Panel.ErrorText = string.Empty;
            this._Text_Block_Summary.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Forwards the click to the current handler; RTCPage implements ITopPanelAction, so a page
        /// can be passed in.
        /// </summary>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            this.panelAction.OnHyperLinkClick();
        }
    }
}
