/*
 * Wraps a flow target as a bindable list row showing its name, a stream or workspace icon, and
 * text summaries of the default, current and overall flow direction. Each Update method writes the
 * incoming and outgoing flags back onto the wrapped FlowTargetWorkingCopy, then regenerates the
 * matching text through getDirectionText, and the property setter raises PropertyChanged. The
 * constructor runs all three updates with the handle's own flags, so the texts start in step with
 * the handle.
 */
using System;
using System.ComponentModel;
using com.ibm.team.scm.common;
using System.Text;

namespace com.ibm.team.scm.ui.itemssources
{
    public class ListBox_FlowTargetDetailItem : INotifyPropertyChanged
    {
        private FlowTargetWorkingCopy handle;
        private Uri icon;
        private String name;
        private String defaultFlow;
        private String currentFlow;
        private String flowDirection;

        public ListBox_FlowTargetDetailItem(FlowTargetWorkingCopy handle)
        {
            // Handle must be assigned before the Update calls below, since each of them does
            // nothing while Handle is null.
            this.Handle = handle;
            this.Name = handle.DisplayName;
            if (this.Handle.IsStream)
            {
                this.Icon = SCMImageCollection.GetImageUri("stream_obj.gif");
            }else{
                 this.Icon = SCMImageCollection.GetImageUri("workspace_obj.gif");
            }
            this.UpdateDefaultFlow(this.Handle.DefaultIncomingFlow, this.Handle.DefaultOutgoingFlow);
            this.UpdateCurrentFlow(this.Handle.CurrentIncomingFlow, this.Handle.CurrentOutgoingFlow);
            this.UpdateFlowDirection(this.Handle.IncomingFlow, this.Handle.OutgoingFlow);
        }

        #region Properties
        public String Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                this.OnPropertyChanged("Name");
            }
        }

        public Uri Icon
        {
            get
            {
                return icon;
            }
            private set
            {
                icon = value;
                this.OnPropertyChanged("Icon");
            }
        }
        public String DefaultFlow
        {
            get
            {
                return defaultFlow;
            }
            private set
            {
                defaultFlow = value;
                this.OnPropertyChanged("DefaultFlow");
            }
        }
        public String CurrentFlow
        {
            get
            {
                return currentFlow;
            }
            private set
            {
                currentFlow = value;
                this.OnPropertyChanged("CurrentFlow");
            }
        }
        public String FlowDirection
        {
            get
            {
                return flowDirection;
            }
            // Unlike the other text properties this setter is public; assigning it directly
            // changes only the text, not the handle's IncomingFlow or OutgoingFlow flags.
            set
            {
                flowDirection = value;
                this.OnPropertyChanged("FlowDirection");
            }
        }
        public FlowTargetWorkingCopy Handle
        {
            get
            {
                return handle;
            }
            // Replacing the handle raises no notification and does not recompute any of the three
            // flow texts.
            set
            {
                handle = value;
            }
        }
        #endregion

        #region object methods
        public void UpdateDefaultFlow(bool incoming, bool outgoing)
        {
            //1. Update the flow target stored inside this class
            if (Handle != null)
            {
                Handle.DefaultIncomingFlow = incoming;
                Handle.DefaultOutgoingFlow = outgoing;

                this.DefaultFlow = getDirectionText(incoming, outgoing);
            }
        }
        public void UpdateCurrentFlow(bool incoming, bool outgoing)
        {
            //1. Update the flow target stored inside this class
            if (Handle != null)
            {
                Handle.CurrentIncomingFlow = incoming;
                Handle.CurrentOutgoingFlow = outgoing;

                this.CurrentFlow = getDirectionText(incoming, outgoing);
            }
        }
        public void UpdateFlowDirection(bool incoming, bool outgoing)
        {
            //1. Update the flow target stored inside this class
            if (Handle != null)
            {
                Handle.IncomingFlow = incoming;
                Handle.OutgoingFlow = outgoing;

                this.FlowDirection = getDirectionText(incoming, outgoing);
            }
        }
        /// <summary>
        /// Incoming only gives the incoming resource text, outgoing only gives the outgoing text,
        /// both give the two joined by ", " with incoming first, and neither gives an empty string.
        /// </summary>
        private String getDirectionText(bool incoming, bool outgoing)
        {
            StringBuilder sb = new StringBuilder();
            if (incoming == true)
            {
                sb.Append(com.ibm.team.scm.ui.resources.SCMUILibraryResources.FlowDirection_INCOMING);
            }
            if (outgoing == true)
            {
                if (incoming == true)
                {
                    sb.Append(", ");
                }
                sb.Append(com.ibm.team.scm.ui.resources.SCMUILibraryResources.FlowDirection_OUTGOING);
            }
            return sb.ToString();
        }
        #endregion
        #region PropertyChanged NotifyingProcess

        protected event PropertyChangedEventHandler PropertyChanged;
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                this.PropertyChanged += value;
            }
            remove
            {
                this.PropertyChanged -= value;
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
