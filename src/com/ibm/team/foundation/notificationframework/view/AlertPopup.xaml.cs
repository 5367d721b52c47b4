/*
 * Shows the events held by an InfoPop model one at a time in a popup anchored to the bottom-right
 * of the primary screen's working area. The window registers itself as the model's change
 * listener, keeps an index into the model's event list, and derives the header, the arrow icons
 * and the button states from that index. Notification raises no change event of its own, so every
 * path that moves the index or replaces the shown event then calls FirePropertyChangedEvents to
 * refresh the bindings. Opening a notification hands its Detail to that notification's handler,
 * removes it from the model, and then shows a neighbouring event or closes the window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.ComponentModel;
using com.ibm.team.foundation.notificationframework;
using com.ibm.team.foundation.notificationframework.alerts;
using com.ibm.team.foundation.notificationframework.utils;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.foundation.notificationframework.view
{
    /// <summary>
    /// Interaction logic for AlertPopup.xaml
    /// </summary>
    public partial class AlertPopup : Window, System.ComponentModel.INotifyPropertyChanged, IInfoPopChangeListener
    {
        public event EventHandler Hidden;

        public event EventHandler OpenNotificationEvent;

        private InfoPop infoPop;

        private NotificationInfo notification;

        /// <summary>
        /// Index of the shown event in infoPop.GetEvents(); the navigation handlers and
        /// GetNotificationToShow keep it between 0 and Count - 1.
        /// </summary>
        private int currentNotificationIndex;

        /// <summary>
        /// Serializes the index update and refresh in the previous and next handlers.
        /// </summary>
        private readonly object lockinstance = new object();

        private readonly double MARGIN = 5;

        // construct from model
        public AlertPopup(InfoPop infoPop)
        {
            // With no events the constructor returns before storing the model, registering as
            // listener or calling InitializeComponent, so the popup should be built only for a
            // model that has events.
            if (!infoPop.HasEvents)
            {
                return;
            }
            this.infoPop = infoPop;
            this.infoPop.RegisterEventChangeListener(this);
            // set first event
            this.Notification = infoPop.GetEvents()[0];
            this.InitializeComponent();
            System.Drawing.Rectangle workingArea = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
            // Places the popup MARGIN units above the bottom and left of the right edge of the
            // working area. Example: a working area 1040 high with its right edge at 1920 and a
            // popup 200 high and 300 wide give offsets 835 and 1615.
            this.popup.VerticalOffset = workingArea.Height - this.popup.Height - MARGIN;
            this.popup.HorizontalOffset = workingArea.Right - this.popup.Width - MARGIN;
        }

        private bool isopen;

        public bool IsOpen
        {
            get
            {
                return this.isopen;
            }
            set
            {
                this.isopen = value;
                this.OnPropertyChanged("IsOpen");
            }
        }

        public string Header
        {
            get
            {
                // One-based position over the current event count; for example, index 0 of 3
                // events shows 1/3.
                return Convert.ToString(this.currentNotificationIndex + 1)
                        + "/" + Convert.ToString(this.infoPop.GetEvents().Count);
            }
        }

        /// <summary>
        /// Plain auto-property that raises no change event, so callers of ShowNotification follow
        /// it with FirePropertyChangedEvents.
        /// </summary>
        public NotificationInfo Notification
        {
            get;
            set;
        }

        private void ShowNotification(NotificationInfo currentNotification)
        {
            this.Notification  = currentNotification;
        }

        public Uri PreviousIcon
        {
            get
            {
                // The enabled arrow appears only when an earlier event exists; both URIs are
                // cached in the pool after their first use.
                if (this.currentNotificationIndex > 0)
                {
                    return ImagePool.Instance.GetImageUri(ImagePool.EnabledPreviousIcon, true);
                }
                else
                {
                    return ImagePool.Instance.GetImageUri(ImagePool.DisabledPreviousIcon, true);
                }
            }
        }

        public Uri NextIcon
        {
            get
            {
                if (this.currentNotificationIndex < this.infoPop.GetEvents().Count - 1)
                {
                    return ImagePool.Instance.GetImageUri(ImagePool.EnabledNextIcon, true);
                }
                else
                {
                    return ImagePool.Instance.GetImageUri(ImagePool.DisabledNextIcon, true);
                }
            }
        }

        private void OnClickPrevious(Object sender, RoutedEventArgs args)
        {
            // Steps back no further than index 0, then reads the event at that index from the
            // model again.
            lock (lockinstance)
            {
                if (this.currentNotificationIndex > 0)
                {
                    this.currentNotificationIndex--;
                }
                this.ShowNotification(this.infoPop.GetEvents()[this.currentNotificationIndex]);
                this.FirePropertyChangedEvents();
                // reset timer
                this.infoPop.VisibleSince = DateTime.Now;
            }
        }

        private void OnClickNext(Object sender, RoutedEventArgs e)
        {
            lock(lockinstance)
            {
                if (this.currentNotificationIndex < this.infoPop.GetEvents().Count - 1)
                {
                    this.currentNotificationIndex++;
                }
                this.ShowNotification(this.infoPop.GetEvents()[this.currentNotificationIndex]);
                this.FirePropertyChangedEvents();
                // reset timer
                this.infoPop.VisibleSince = DateTime.Now;
            }
        }

        public bool PreviousButtonEnabled
        {
            get
            {
                return this.currentNotificationIndex > 0;
            }
        }

        public bool NextButtonEnabled
        {
            get
            {
                return this.currentNotificationIndex < this.infoPop.GetEvents().Count - 1;
            }
        }

        private void OnClose(Object sender, RoutedEventArgs e)
        {
            this.ClosePopup();
        }

        public void ClosePopup()
        {
           // Closes the inner popup and hides the window before closing the window itself.
           this.popup.IsOpen = false;
            this.Visibility = Visibility.Collapsed;
            this.Close();
        }

        private void FirePropertyChangedEvents()
        {
            this.OnPropertyChanged("Header");
            this.OnPropertyChanged("PreviousIcon");
            this.OnPropertyChanged("NextIcon");
            this.OnPropertyChanged("Notification");
            this.OnPropertyChanged("PreviousButtonEnabled");
            this.OnPropertyChanged("NextButtonEnabled");
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Called by the model when an event is added; it refreshes every bound property so the
        /// header count and the next controls reflect the new total, while the shown event stays
        /// the same.
        /// </summary>
        public void EventAdded()
        {
            this.FirePropertyChangedEvents();
        }

        private void OnMouseEnter(Object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Tells the model that the pointer is over the popup; OnMouseLeave clears the flag
            // again.
            this.infoPop.MouseInPopup = true;
        }

        private void OnMouseLeave(Object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.infoPop.MouseInPopup = false;
        }

        private void OnConfigurationClick(Object sender, RoutedEventArgs e)
        {
            // Opens the notification preference dialog modally through WPFUtil.
            var dialog = new NotificationPreferenceDialog();
            WPFUtil.ShowModalDialog(dialog);
        }

        private void OnOpenNotification(Object sender, System.Windows.RoutedEventArgs e)
        {
            NotificationInfo currentNotification = this.Notification;
            // A notification without an open handler is left as it is: it stays in the list and
            // the popup stays open.
            if(currentNotification.OpenNotificationEventHandler != null)
            {
                currentNotification.OpenNotificationEventHandler.OpenNotification(currentNotification.Detail);
                // remove event
                this.infoPop.RemoveEvent(currentNotification);
                // After the removal, the index may point past the end of the list;
                // GetNotificationToShow clamps it.
                if (!this.infoPop.HasEvents)
                {
                    this.ClosePopup();
                }
                else
                {
                    this.ShowNotification(this.GetNotificationToShow());
                    this.FirePropertyChangedEvents();
                }
            }
        }

        private NotificationInfo GetNotificationToShow()
        {
            // Clamps the index after a removal: with index 2 and two events left, it becomes 1 and
            // the last event is shown. If the removed event was not the last one, the same index
            // now shows the event that followed it.
            if (this.currentNotificationIndex >= this.infoPop.GetEvents().Count)
            {
                this.currentNotificationIndex = this.infoPop.GetEvents().Count - 1;
            }
            return this.infoPop.GetEvents()[this.currentNotificationIndex];
        }
    }
}
