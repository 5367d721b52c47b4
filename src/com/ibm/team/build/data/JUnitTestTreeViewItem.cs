/*
 * Represents one node of the JUnit results tree (a component, contribution, test class or test
 * case), holding its counts, timing, run order and failure text and formatting them as display
 * strings. The data provider builds these items, records every child in Children whether or not it
 * passes the success filter, and sorts siblings by CompareRunOrder and then by name. Property
 * setters raise change notifications so bound views refresh, while the pass/fail icon is fixed
 * once from the counts given to the constructor.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.build.resources;
using com.ibm.team.build.util;
using com.ibm.team.foundation.ui;
using core = com.ibm.team.foundation.core;

namespace com.ibm.team.build.data
{
    public sealed class JUnitTestTreeViewItem : TreeItem
    {
        /// <summary>
        /// The sentinel -1 marks an unknown time or run order. The string getters render it as
        /// empty, and CompareRunOrder places it before any real order, so items that all carry it,
        /// such as components and contributions, end up ordered by name alone.
        /// </summary>
        public const long TimeTakenInvalid = -1;
        public const long RunOrderInvalid = -1;

        private String label;
        private long _testCount;        //This item's test count
        private long _errorCount;       //This item's error count
        private long _failureCount;     //This item's failure count
        private long _timeTaken = TimeTakenInvalid;
        private long _runOrder = RunOrderInvalid;
        private string _contentString;
        private JUnitTestItemType _testItemType;

        /// <summary>
        /// The icon is computed once from the constructor counts; setting ErrorCount or
        /// FailureCount later does not zenvonor.
        /// </summary>
        public JUnitTestTreeViewItem(JUnitTestTreeViewItem parent, String name, String label, long testCount, long errorCount, long failureCount, long timeTaken, long runOrder, string contentString, JUnitTestItemType type, Object wrapper)
            : base(name, GetResultIconString(errorCount == 0 && failureCount == 0), parent, wrapper)
        {
            Label = label;
            TestCount = testCount;
            ErrorCount = errorCount;
            FailureCount = failureCount;
            ContentString = contentString;
            Children = new List<JUnitTestTreeViewItem>();
            TestItemType = type;
            // Timing and run order are written straight to the fields. Unlike the other values
            // they have no setter and raise no change notification.
            _timeTaken = timeTaken;
            _runOrder = runOrder;

        }

        public String TimeTaken
        {
            get
            {
                if (_timeTaken == TimeTakenInvalid)
                {
                    return string.Empty;
                }
                // The stored milliseconds are shown as hours, minutes, seconds and tenths; for
                // example, 1500 becomes 00:00:01.5.
                return TimeSpan.FromMilliseconds(_timeTaken).ToString("hh\\:mm\\:ss\\.f");
            }
        }

        public String RunOrder
        {
            get
            {
                if (_runOrder == RunOrderInvalid)
                {
                    return string.Empty;
                }
                return _runOrder.ToString();
            }
        }

        public String Label
        {
            set
            {
                label = value;
                OnPropertyChanged("Label");
            }
            get
            {
                // When both a name and a label exist, the label gets a trailing separator, so the
                // label "Unit" is returned as "Unit  -  ". A null or empty label is returned
                // unchanged.
                if (Name != null && !Name.Equals(string.Empty) && label != null && !label.Equals(string.Empty))
                {
                    return label + "  -  ";
                }
                return label;
            }
        }

        /// <summary>
        /// The number of tests within this tree item
        /// </summary>
        public long TestCount
        {
            set
            {
                _testCount = value;
                OnPropertyChanged("TestsCount");
            }
            get
            {
                return _testCount;
            }
        }

        /// <summary>
        /// The number of errors within this tree item
        /// </summary>
        public long ErrorCount
        {
            set
            {
                _errorCount = value;
                OnPropertyChanged("ErrorCount");
            }
            get { return _errorCount; }
        }

        /// <summary>
        /// The number of failures within this tree item
        /// </summary>
        public long FailureCount
        {
            set
            {
                _failureCount = value;
                OnPropertyChanged("FailureCount");
            }
            get { return _failureCount; }
        }

        public string ContentString
        {
            set
            {
                _contentString = value;
                OnPropertyChanged("ContentString");
            }
            get
            {
                if (_contentString != null)
                {
                    // Line feeds are turned into CRLF pairs on every read, while the stored text
                    // keeps its original line endings.
                    return _contentString.Replace("\n", "\r\n");
                }
                return _contentString;
            }
        }

        public string DetailsContentString
        {
            get
            {
                // Empty text falls back to a fixed message. A test case whose FailureCount is zero
                // reports no errors, a test case with failures reports an unknown failure, and
                // every other item type asks the user to select a test case.
                if (string.IsNullOrEmpty(ContentString))
                {
                    if (TestItemType.Equals(JUnitTestItemType.JUNITTEST_TESTCASE))
                    {
                        if (FailureCount == 0)
                        {
                            return BuildUIResources.NoErrorsForTestCaseMsg;
                        }

                        return BuildUIResources.UnknownTestFailureMsg;
                    }

                    // Is a test class, contribution, or component
                    return BuildUIResources.SelectTestCaseForDetailsMsg;
                }

                return ContentString;
            }
        }

        /// <summary>
        /// Gets the icon of the current item
        /// </summary>
        /// <returns>returns the icon id corresponding to the test class</returns>
        public static Uri GetResultIconString(bool pass)
        {
            Uri resultImageString;

            if (pass)
            {
                resultImageString = BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_SUCCEEDED);
            }
            else
            {
                resultImageString = BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_FAILED);
            }
            return resultImageString;
        }

        /// <summary>
        /// Holds every JUnit child created under this item, including those hidden by the filter.
        /// The provider rebuilds the visible children from this list when the show-successful flag
        /// changes, and it is kept alongside the items added through Add.
        /// </summary>
        public List<JUnitTestTreeViewItem> Children
        {
            set;
            get;
        }

        public JUnitTestItemType TestItemType
        {
            private set { _testItemType = value; }
            get { return _testItemType; }
        }

        public int CompareRunOrder(JUnitTestTreeViewItem other)
        {
            // A null other counts as smaller, so this item sorts after it.
            if (other == null)
            {
                return 1;
            }

            if (_runOrder == other._runOrder)
                return 0;

            if (_runOrder < other._runOrder)
                return -1;
            return 1;

        }
    }
}
