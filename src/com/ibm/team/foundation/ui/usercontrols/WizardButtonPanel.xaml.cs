/*
 * Shows Back, Next, Finish and Cancel buttons whose clicks go to a replaceable IWizardNavigation
 * handler. That handler is a no-op until SetNavigationHandler is called, for example with an
 * RTCPage, which implements the interface. Four Enable flags raise PropertyChanged, and each
 * button's DataContext is the panel itself, so bindings on the buttons can follow the flags. All
 * four flags start false.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.wizards;

namespace com.ibm.team.foundation.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for WizardButtonPanel.xaml
    /// </summary>
    public partial class WizardButtonPanel : UserControl, INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void Notify(string propName)
        {
            if (null != this.PropertyChanged)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        #region navigationHandler

        /// <summary>
        /// Target of all four click handlers.
        /// </summary>
        private IWizardNavigation navigationHandler;

        #endregion navigationHandler

        #region PROPERTIES

        private bool enableBackButton;
        public bool EnableBackButton
        {
            get
            {
                return enableBackButton;
            }
            set
            {
                enableBackButton = value;
                this.Notify("EnableBackButton");
            }
        }

        private bool enableNextButton;
        public bool EnableNextButton
        {
            get
            {
                return enableNextButton;
            }
            set
            {
                enableNextButton = value;
                this.Notify("EnableNextButton");
            }
        }

        private bool enableFinishButton;
        public bool EnableFinishButton
        {
            get
            {
                return enableFinishButton;
            }
            set
            {
                enableFinishButton = value;
                this.Notify("EnableFinishButton");
            }
        }

        private bool enableCancelButton;
        public bool EnableCancelButton
        {
            get
            {
                return enableCancelButton;
            }
            set
            {
                enableCancelButton = value;
                this.Notify("EnableCancelButton");
            }
        }

        #endregion PROPERTIES

        /// <summary>
        /// The named buttons exist only after InitializeComponent, so their DataContexts are set
        /// after it.
        /// </summary>
        public WizardButtonPanel()
        {
            InitializeComponent();

            this._Button_Back.DataContext = this;
            this._Button_Next.DataContext = this;
            this._Button_Finish.DataContext = this;
            this._Button_Cancel.DataContext = this;

            this.navigationHandler = new NoOpWizardButtonClickHandler();
        }

        /// <summary>
        /// Must be non-null, since the click handlers call it without a check; each call replaces
        /// the target of every later click.
        /// </summary>
        public void SetNavigationHandler(IWizardNavigation handler)
        {
            this.navigationHandler = handler;
        }

        /// <summary>
        /// Each click handler only forwards the click; any check on whether the move is allowed
        /// belongs to the handler.
        /// </summary>
        private void OnClickBackButton(object sender, RoutedEventArgs e)
        {
            this.navigationHandler.GoBack();
        }

        private void OnClickNextButton(object sender, RoutedEventArgs e)
        {
            this.navigationHandler.GoNext();
        }

        private void OnClickCancelButton(object sender, RoutedEventArgs e)
        {
            this.navigationHandler.Cancel();
        }

        private void OnClickFinishButton(object sender, RoutedEventArgs e)
        {
            this.navigationHandler.Finish();
        }
    }
}
