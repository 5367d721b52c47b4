/*
 * Row model for the self-check list, holding a severity icon URI, a category and a message.
 * ConvertStatuses turns an array of category statuses into rows, one per status in the same order,
 * and a null array gives an empty list. Message raises PropertyChanged so bound views refresh when
 * it changes; Status and Category are fixed at construction.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.ui;
using System.ComponentModel;

namespace AboutHelpApplication.data
{
    public class SelfCheckDataObject : INotifyPropertyChanged
    {
        private Uri status;
        private string category;
        private string message;

        /// <summary>
        /// Gives the icon's absolute URI as a string so the view can bind an image to it.
        /// </summary>
        public string Status
        {
            get { return status.AbsoluteUri; }
        }

        public string Category
        {
            get { return category; }
        }

        public string Message
        {
            get { return message; }
            set
            {
                message = value;
                OnPropertyChanged("Message");
            }
        }

        public SelfCheckDataObject(Severity status, String category, String message)
        {
            this.category = category;
            this.status = GetImagePath(status);
            // Set through the property, so the change notification runs even here, though nothing
            // is subscribed yet.
            this.Message = message;
        }

        public static List<SelfCheckDataObject> ConvertStatuses(CategoryStatus[] statuses)
        {
            List<SelfCheckDataObject> objectList = new List<SelfCheckDataObject>();
            if (statuses != null)
            {
                foreach (CategoryStatus status in statuses)
                {
                    SelfCheckDataObject o = new SelfCheckDataObject(status.Severity, status.Category, status.Message);
                    objectList.Add(o);
                }
            }
            return objectList;
        }

        /// <summary>
        /// Warning maps to Warning.gif, Error to error.gif, and every other severity to ok.gif.
        /// </summary>
        private Uri GetImagePath(Severity status)
        {
            if (status == Severity.WARNING)
            {
                return UiUtilsImageCollection.GetImageUri("Warning.gif");
            }
            else if (status == Severity.ERROR)
            {
                return UiUtilsImageCollection.GetImageUri("error.gif");
            }

            return UiUtilsImageCollection.GetImageUri("ok.gif");
        }

        //
        // Summary:
        //     Notifies listeners that a property value has changed.
        [field: NonSerialized()]
        protected event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Explicit interface implementation forwarding to the protected event, so handlers added
        /// through INotifyPropertyChanged are the ones OnPropertyChanged raises.
        /// </summary>
        event PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }

        protected void OnPropertyChanged(string propertyName)
        {                                 // if there are subscribers 
            if (PropertyChanged != null) // alert them that the content has changed
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
