using System;

namespace com.ibm.team.foundation.core.data
{
    /// <summary>
    /// Holds the state pertaining to Advises, Icon display in the Expander Header
    /// </summary>
    public class AdviseEventArgs : EventArgs
    {
        /// <summary>
        /// Advises instance. If this instance is null context icon state 
        /// will need to be reslved from the inbitialized ApploicationDataStore
        /// </summary>
        public OperationData[] Advises { get; private set; }


        /// <summary>
        /// The array is kept as given, not copied; null is accepted and stored.
        /// </summary>
        public AdviseEventArgs(OperationData[] advises) 
        {
            Advises = advises;
        }
    }
}
