/*
 * Forwards every Trace write to the debug view's data model. The constructor adds itself to the
 * global Trace.Listeners collection, and Write and WriteLine both hand the text to
 * AddNewLogMessage, so each call becomes its own entry. Start swaps the target model.
 */
namespace com.ibm.team.foundation.debugsupport
{
    using System.Diagnostics;

    class RTCTraceListener : TraceListener
    {
        public RTCTraceListener(RTCDebugViewDataModel model)
        {
            this.logger = model;
            Trace.Listeners.Add(this);
        }

        #region Public Implementation TraceListener abstract methods

        public override void Write(string message)
        {
            logger.AddNewLogMessage(message);
        }

        public override void WriteLine(string message)
        {
            logger.AddNewLogMessage(message);
        }

        #endregion

        internal void Start(RTCDebugViewDataModel rTCDebugViewDataModel)
        {
            this.logger = rTCDebugViewDataModel;
        }

        private RTCDebugViewDataModel logger
        {
            get;
            set;
        }
    }
}
