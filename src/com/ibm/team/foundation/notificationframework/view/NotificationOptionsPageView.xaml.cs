/*
 * Option-page view with nothing to prepare on open; when the page is saved, it writes its child
 * control's cached changes.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.notificationframework.internalimpl;
using com.ibm.team.foundation.preference.ui;
using com.ibm.team.foundation.preference.pages;

namespace com.ibm.team.foundation.notificationframework.view
{
    /// <summary>
    /// Interaction logic for NotificationOptionsPageView.xaml
    /// </summary>
    public partial class NotificationOptionsPageView : OptionPageUserControl
    {
        /// <summary>
        /// Holds the page passed to SetOptionPage.
        /// </summary>
        private TeamConcertOptionPage TeamConcertOptionPage;

        public NotificationOptionsPageView()
        {
            this.InitializeComponent();
        }

        public override void InitializeUIOnOpen()
        {
            // nothing to initialize before opening option page
        }

        public override void SetOptionPage(TeamConcertOptionPage optionPage)
        {
            this.TeamConcertOptionPage = optionPage;
        }

        /// <summary>
        /// Saves cached changes only when the child control exists and always reports success, so
        /// saving this page never returns false.
        /// </summary>
        public override bool OnSave()
        {
            if (this.childControl != null)
            {
                this.childControl.SaveCachedChanges();
            }
            return true;
        }

    }
}
