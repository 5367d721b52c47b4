/*
 * Event data that carries a bool and a description string for a caption update. Both values are
 * set once in the constructor and are exposed only through read-only properties.
 */
using System;

namespace com.ibm.team.filesystem.ui
{
    public class CaptionUpdateArgs : EventArgs
    {
        private bool scheduledUpdates;
        private string description;

        public CaptionUpdateArgs(bool scheduledUpdates, string description)
        {
            this.scheduledUpdates = scheduledUpdates;
            this.description = description;
        }

        public bool ScheduledUpdates
        {
            get
            {
                return scheduledUpdates;
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
        }

    }
}
