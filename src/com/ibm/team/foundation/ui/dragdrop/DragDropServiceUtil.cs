using System;
using System.Windows;

namespace com.ibm.team.foundation.ui.dragdrop
{
    /// <summary>
    /// Passes drag-and-drop events between views that know nothing of each other: a view raises
    /// what happens on it here, and the components that accept drops there listen.
    /// </summary>
    public class DragDropServiceUtil
    {
        /// <summary>
        /// One process-wide instance: a view that raises an event and the components that listen
        /// must use the same object.
        /// </summary>
        private static readonly DragDropServiceUtil instance = new DragDropServiceUtil();

        public static DragDropServiceUtil DefaultInstance
        {
            get { return instance; }
        }

        private DragDropServiceUtil()
        {
        }

        /// <summary>
        /// These are events on a static singleton, so each subscriber stays referenced for the life
        /// of the process until it unsubscribes.
        /// </summary>
        public event EventHandler<RTCDragEventArgs> RTCDropEvent;

        public event EventHandler<RTCDragEventArgs> RTCDragEnterEvent;

        public event EventHandler<RTCDragEventArgs> RTCDragLeaveEvent;

        public event EventHandler<QueryContinueDragEventArgs> RTCQueryContinueDragEvent;

        public event EventHandler<GiveFeedbackEventArgs> RTCGiveFeedbackDragEvent;

        public void RaiseOnRTCDropEvent(object sender, RTCDragEventArgs e)
        {
            Raise(RTCDropEvent, sender, e);
        }

        public void RaiseOnRTCDragEnterEvent(object sender, RTCDragEventArgs e)
        {
            Raise(RTCDragEnterEvent, sender, e);
        }

        public void RaiseOnRTCDragLeaveEvent(object sender, RTCDragEventArgs e)
        {
            Raise(RTCDragLeaveEvent, sender, e);
        }

        public void RaiseOnRTCQueryContinueDragEvent(object sender, QueryContinueDragEventArgs e)
        {
            Raise(RTCQueryContinueDragEvent, sender, e);
        }

        public void RaiseOnRTCGiveFeedbackDragEvent(object sender, GiveFeedbackEventArgs e)
        {
            Raise(RTCGiveFeedbackDragEvent, sender, e);
        }

        /// <summary>
        /// The event's delegate is passed by value, so an unsubscribe on another thread after the
        /// null check cannot null it here. Handlers run synchronously on the raiser's thread, and
        /// their exceptions reach the raiser.
        /// </summary>
        private static void Raise<T>(EventHandler<T> handler, object sender, T e) where T : EventArgs
        {
            if (handler != null)
            {
                handler(sender, e);
            }
        }
    }
}
