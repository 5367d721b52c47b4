/*
 * Progress reporter for a download: each chunk passed to ReportBytes updates the monitor's subtask
 * text and worked amount, then is written to the given stream. A write failure is stored rather
 * than thrown and is handed back through the out parameter.
 */
using System;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.build.util {
    /// <summary>
    /// Implements an interface in foundation team classes to allow progress monitors to report on the
    /// number of bytes being downloaded from server.
    /// </summary>
    sealed class ContentDownloader : IBytesReporter {

        #region Private Fields
        const long ByteToMbConvert = 1024 * 1024;
        /// <summary>
        /// Stored as decimal so the megabyte figures go through decimal Math.Round.
        /// </summary>
        private readonly decimal _totalBytesToRead;
        private decimal _totalBytesReported;
        private readonly IProgressMonitor _monitor;
        private Exception _exception;
        private readonly System.IO.Stream _streamToSave;
        private System.Collections.Generic.List<byte> bytes = new System.Collections.Generic.List<byte>();
        #endregion
        #region Public Properties
        public System.Collections.Generic.IList<byte> Bytes { get { return this.bytes; } }
        public Exception StreamException { get { return _exception; } }
        #endregion

        #region Private Methods
        private void SaveToStream(byte [] reportedBytes)
        {
          try
          {
            _streamToSave.Write(reportedBytes, 0, reportedBytes.Length);
          }
          catch (System.Exception e)
          {
            // Once set it stays set, so every later ReportBytes call also returns false.
            _exception = e; 
          }
        }
        #endregion
        #region Public Methods

        public ContentDownloader(
            long totalBytesToRead, 
            System.IO.Stream streamToSave, 
            com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            _totalBytesToRead = totalBytesToRead;
            _monitor = monitor;
            _streamToSave = streamToSave;
        }
        public bool ReportBytes(byte[] reportedBytes, out System.Exception exp) 
        {
          exp = null;
          _totalBytesReported = _totalBytesReported + reportedBytes.Length;
          // Shows megabytes to two places: 1572864 of 10485760 bytes shows 1.5 of 10.
          _monitor.Subtask = String.Format(com.ibm.team.build.resources.BuildUIResources.DownloadedBytesProgress,
              Math.Round(_totalBytesReported/ ByteToMbConvert,2), 
              Math.Round(_totalBytesToRead / ByteToMbConvert, 2));

          // Each chunk adds its share of 100: 65536 of 1048576 bytes adds 6.25, and a zero total
          // adds nothing.
          double worked = _totalBytesToRead == 0 ? 
              0: reportedBytes.Length * 100.0 / (double)_totalBytesToRead;

          _monitor.InternalWorked(worked);

          // The monitor is updated before the write, so progress advances even for a chunk that
          // fails to save.
          SaveToStream(reportedBytes);
          if (_exception != null) {
            exp = _exception;
            return false;
          }
          return true;
        }
        #endregion
    }
  }
