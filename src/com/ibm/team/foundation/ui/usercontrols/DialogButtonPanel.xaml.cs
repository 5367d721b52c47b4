using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.util;

namespace com.ibm.team.foundation.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for DialogButtonPanel.xaml
    /// </summary>
    public partial class DialogButtonPanel : UserControl, INotifyPropertyChanged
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

        #region Data members of DialogButtonPanel
        /// <summary>
        /// Dialog action as specific by the interface.
        /// 
        /// Does not raise any NPC event.
        /// </summary>
        private IDialogAction dialogActionHandler;

        /// <summary>
        /// Is the accept button enabled by default.
        /// </summary>
        private Boolean enableActionButton;

        /// <summary>
        /// Is the close button enabled by default.
        /// </summary>
        private Boolean enableCancelButton;

        ///<summary>
        ///Text of Perform button
        ///</summary>
        private String performActionLabel;

        ///<summary>
        ///Text of cancel button
        ///</summary>
        private String cancelActionLabel;
        #endregion


        /// <summary>
        /// Enables or disables the Action button
        /// </summary>
        public Boolean EnableActionButton
        {
            get { return this.enableActionButton; }
            // The enabled flags are never set in the constructor, so both buttons start disabled
            // until a caller sets them to true.
            set { this.enableActionButton = value; Notify("EnableActionButton"); }
        }

        /// <summary>
        /// Enables or disables the Cancel button
        /// </summary>
        public Boolean EnableCancelButton
        {
            get { return enableCancelButton; }
            set { enableCancelButton = value; Notify("EnableCancelButton"); }
        }

        ///<summary>
        /// Label for the Perform action button
        ///</summary>
        public String PerformActionLabel
        {
            get { return performActionLabel; }
            set
            {
                performActionLabel =value;
                Notify("PerformActionLabel");
            }
        }

        ///<summary>
        /// Label of Cancel button
        ///</summary>
        public String CancelActionLabel
        {
            set { cancelActionLabel = value; Notify("CancelActionLabel"); }
            get { return cancelActionLabel; }
        }

        /// <summary>
        /// Constructor for the DialogButtonPanel
        /// </summary>
        public DialogButtonPanel()
        {
            this.InitializeComponent();
            // The button bindings for label and enabled state resolve against this panel, so both
            // DataContexts must be set.
            _Button_OK.DataContext = this;
            _Button_Cancel.DataContext = this;
            // This default keeps clicks harmless before SetActionHandler is called. Without it,
            // the click handlers would dereference null.
            this.dialogActionHandler = new NoOpPerformActionHandler();
        }


        /// <summary>
        /// Sets the handler for the Dialog Actions
        /// </summary>
        /// <param name="handler"></param>
        public void SetActionHandler( IDialogAction handler )
        {
            // The handler must not be null: both click methods call it without a check.
            dialogActionHandler = handler;
        }

        /// <summary>
        /// Perform action when OK button is clicked.
        /// </summary>
        /// <param name="sender">event the sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void OnClickOKButton(object sender, RoutedEventArgs e)
        {
            // The panel only forwards the click. Closing the dialog or validating input is up to
            // the handler.
            dialogActionHandler.PerformAction();
        }
        
        /// <summary>
        /// Perform action when Cancel button is clicked.
        /// </summary>
        /// <param name="sender">event the sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void OnClickCancelButton(object sender, RoutedEventArgs e)
        {
            this.dialogActionHandler.CancelAction();
        }

    }
}
