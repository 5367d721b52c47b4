/*
 * Holds the in-memory list of trace lines shown by RTCDebugView and the commands the view binds
 * to. A single instance is created when the class is first used, and its constructor registers an
 * RTCTraceListener, so from then on every Trace write reaches AddNewLogMessage. That method can be
 * called from any thread; it queues the parsing and insertion onto the view's dispatcher. For this
 * reason Initialize must supply the dispatcher and view before messages arrive. Filtering works on
 * the default collection view of the list's item source, using FilterText as a case-insensitive
 * substring test.
 */
namespace com.ibm.team.foundation.debugsupport
{
    using System;
    using System.Diagnostics;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Data;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using System.IO;
    using com.ibm.team.foundation.core.tracing;
    using com.ibm.team.foundation.core.utils;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.ui.util;


    internal class RTCDebugViewDataModel : WorkerThreadObservableCollection<RTCLog>
    {
        /// <summary>
        /// Cap on retained entries; AddNewLogMessage shows how the count is held.
        /// </summary>
        private const int MAXCOUNT = 100;

        private object mylock = new object();
        private Dispatcher dispatcherObject;
        private static Object classLock;

        private RTCTraceListener tl;

        static RTCDebugViewDataModel()
        {
            classLock = new Object();
            // Created eagerly here, so the trace listener is attached as soon as any member of
            // this class is touched.
            RTCDebugViewDataModel.Instance = new RTCDebugViewDataModel();
        }
        private RTCDebugViewDataModel()
        {
            this.tl = new RTCTraceListener(this);
        }

        /// <summary>
        /// The view binds to this collection directly. This class changes it only inside queued
        /// dispatcher actions, because WPF needs change notifications for bound collections to come
        /// from the UI thread.
        /// </summary>
        public ObservableCollection<RTCLog> _rtcLogCollection = new ObservableCollection<RTCLog>();
        public ObservableCollection<RTCLog> RTCLogCollection
        {
            get { return _rtcLogCollection; }
            set { _rtcLogCollection = value; }
        }

        private ICommand _filterCommand;
        private ICommand _clearCommand;
        private ICommand _copyClipBoardCommand;
        private ICommand _openLogFileCommand;
        private string _filterText;


        private class SearchLogCommand : ICommand
        {
            private RTCDebugViewDataModel viewDataModel;

            public SearchLogCommand(RTCDebugViewDataModel dataModel)
            {
                this.viewDataModel = dataModel;
            }

            public event EventHandler CanExecuteChanged;

            public void Execute(Object parameter)
            {
                this.viewDataModel.applyFilter();
            }

            public bool CanExecute(Object parameter)
            {
                return true;
            }
        }

        /// <summary>
        /// The setter only stores the text. The filter is rebuilt when FilterCommand runs or the
        /// view calls applyFilter.
        /// </summary>
        public string FilterText
        {
            get
            {
                return _filterText;
            }

            set
            {
                if (value == _filterText)
                {
                    return;
                }

                _filterText = value;

                
            }
        }

        public ICommand FilterCommand
        {
            get
            {
                return _filterCommand;
            }
        }

        public ICommand ClearCommand
        {
            get
            {
                return _clearCommand;
            }
        }

        public ICommand CopyClipBoardCommand
        {
            get
            {
                return _copyClipBoardCommand;
            }
        }

        public ICommand OpenLogFileCommand
        {
            get
            {
                return this._openLogFileCommand;
            }
        }

        public static RTCDebugViewDataModel Instance { get; private set; }

        RTCDebugView debugView = null;
        /// <summary>
        /// Stores the dispatcher and view that the other methods use, and creates the commands;
        /// until this runs, the command properties return null.
        /// </summary>
        public void Initialize(Dispatcher dispatcherObject, RTCDebugView debugView)
        {
            this.dispatcherObject = dispatcherObject;
            this.debugView = debugView;

            this._filterCommand = new SearchLogCommand(this);
            this._clearCommand = new ClearLogCommand(this);
            this._copyClipBoardCommand = new CopyCommand(this);
            this._openLogFileCommand = new OpenLogCommand();
        }

        /// <summary>
        /// Returns at once while the Logger switch is Off, so nothing is collected then. Otherwise
        /// the work is queued at Normal priority, and actions of equal priority run in order, so
        /// entries appear in the order the writes arrived.
        /// </summary>
        public void AddNewLogMessage(String s)
        {
            if (Logger.DefaultInstance.LastKnownTraceSwitch.Level == TraceLevel.Off)
            {
                return;
            }

            this.dispatcherObject.BeginInvoke(DispatcherPriority.Normal, new Action(
                                              delegate()
                                              {
                                                  //insert always on the top
                                                  //also check if the size of array has exceeded the limit 
                                                  RTCLog l = new RTCLog(s);
                                                  // Newest entries go first, at index 0. When the
                                                  // count reaches 100 after an insert, the entry at
                                                  // index 99 (the oldest) is removed, so the list
                                                  // holds at most 99 entries after each addition.
                                                  this._rtcLogCollection.Insert(0, l);

                                                  if (this._rtcLogCollection.Count == MAXCOUNT)
                                                  {
                                                      this._rtcLogCollection.RemoveAt(MAXCOUNT - 1);
                                                  }
                                                  // The parsed values were set in the RTCLog
                                                  // constructor before any binding subscribed, so
                                                  // their change events are raised again now that the
                                                  // entry is in the bound collection.
                                                  l.FireChangeEvents();
                                              }
                                       ));
        }

        public void applyFilter()
        {
            ICollectionView view = CollectionViewSource.GetDefaultView(this.debugView.ListView_Snapshots.ItemsSource);
            // A null or empty FilterText clears the view's filter so every entry shows; otherwise
            // FilterCallback decides for each item.
            view.Filter = String.IsNullOrEmpty(FilterText) ? null : new Predicate<object>(this.FilterCallback);
        }

        private bool FilterCallback(Object obj)
        {
            RTCLog s = obj as RTCLog;

            if (null != obj)
            {
                // A leading "!" inverts the test: "!timeout" keeps only entries whose raw text
                // lacks "timeout". Both sides are lower-cased, so "Error" matches "ERROR".
                if (FilterText.StartsWith("!"))
                {
                    var filterTextString = FilterText.Remove(0, 1);
                    return !s.RawLog.ToLower().Contains(filterTextString.ToLower());
                }

                return s.RawLog.ToLower().Contains(FilterText.ToLower());
            }


            return false;
        }


        private class ClearLogCommand : ICommand
        {
            public ClearLogCommand(RTCDebugViewDataModel model)
            {
                this.Model = model;
            }

            private RTCDebugViewDataModel Model
            {
                get;
                set;
            }

            public event EventHandler CanExecuteChanged;

            public void Execute(object parameter)
            {
                Model.clearLog();
            }

            public bool CanExecute(object parameter)
            {
                return this.Model.hasLog();
            }
        }

        /// <summary>
        /// Queued like insertions, so inserts already waiting at the same priority run before the
        /// clear and are removed along with the rest.
        /// </summary>
        public void clearLog()
        {
            this.dispatcherObject.BeginInvoke(DispatcherPriority.Normal, new Action(
                                              delegate()
                                              {
                                                  this._rtcLogCollection.Clear();
                                              }
                                           ));
        }

        private class CopyCommand : ICommand
        {
            private RTCDebugViewDataModel viewDataModel;

            public CopyCommand(RTCDebugViewDataModel dataModel)
            {
                this.viewDataModel = dataModel;
            }

            public event EventHandler CanExecuteChanged;

            public void Execute(Object parameter)
            {
                this.viewDataModel.copySelected();
            }

            public bool CanExecute(Object parameter)
            {
                return this.viewDataModel.hasSelectedElements();
            }
        }

        public void copySelected()
        {
            System.Collections.IList selectedItems;
            try
            {
                selectedItems = this.debugView.ListView_Snapshots.SelectedItems;
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // Each selected entry contributes its raw text (RTCLog.ToString) followed by a
                // line break, in the order of SelectedItems.
                foreach (Object o in selectedItems)
                {
                    RTCLog l = o as RTCLog;
                    sb.Append(l.ToString());
                    sb.AppendLine();
                }

                System.Windows.Clipboard.Clear();
                // Passing true keeps the text on the clipboard after the application exits. Any
                // failure here, such as a busy clipboard, is shown in an error dialog rather than
                // thrown.
                System.Windows.Clipboard.SetDataObject(sb.ToString(), true);

            }
            catch (Exception ex)
            {
                MessageDetails messageDetails = new MessageDetails(ex.Message);
                MessageDialog.Error(CommonMessages.ERROR_TITLE, messageDetails);
            }

        }

        internal bool hasSelectedElements()
        {
            return true;
        }

        public bool hasLog()
        {
            return true;
        }

        private class OpenLogCommand : ICommand
        {

            public event EventHandler CanExecuteChanged;

            public void Execute(Object parameter)
            {
                Logger logger = Logger.DefaultInstance;
                try
                {
                    // Opens the Logger's file with the shell only when the file exists; errors
                    // from the shell are shown in a dialog.
                    if (File.Exists(logger.FilePath))
                    {
                        Shell32.OpenFile(logger.FilePath);
                    }
                }
                catch (Exception e)
                {
                    MessageDetails messageDetails = new MessageDetails(e.Message);
                    MessageDialog.Error(CommonMessages.ERROR_TITLE, messageDetails);
                }
            }

            public bool CanExecute(Object parameter)
            {
                // The command is enabled only while a file exists at the Logger's path.
                return File.Exists(Logger.DefaultInstance.FilePath);
            }
        }
    }
}
