using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.resources;
using com.ibm.team.build.util;
using com.ibm.team.foundation.ui.labels;

namespace com.ibm.team.build.data
{
    /// <summary>
    /// Item view object use in {@link BuildActivityPage}.
    /// BuildActivityItem includes all information for display in BuildActivityPage table.
    /// </summary>
    public class BuildActivityItem
    {
        private string _label;
        public string Label
        {
            get
            {
                // indent with one whitespace for each indent value.
                string indent = string.Empty;
                // One space per indent unit, and each nesting level adds 5, so an activity two
                // levels deep gets ten spaces.
                if (IndentVal > 0)
                {
                    for (int i = 0; i < IndentVal; i++)
                    {
                        indent += " ";
                    }
                }
                return indent + _label;
            }
            set
            {
                _label = value;
            }
        }

        public int IndentVal { get; set; }

        public string StartTime { get; set; }

        public string Duration { get; set; }
        /// <summary>
        ///  Initialize BuildActivityItem
        /// </summary>
        /// <param name="label">activity label</param>
        /// <param name="startTime">build activity start time</param>
        /// <param name="duration">duration in milliseconds</param>
        /// <param name="isActivityComplete">is this activity complete</param>
        /// <param name="isBuildComplete">if not, don't count towards incomplete activities</param>
        public BuildActivityItem(string label, long startTime, long duration, bool isActivityComplete, bool isBuildComplete)
        {
            Label = label;
            // converted to seconds before creating a time span out of it for type safety (seconds, not milliseconds)
            long duration_secs = BuildUtil.convertSecondsFromTimeVal(duration);
            long start_secs = BuildUtil.convertSecondsFromTimeVal(startTime);
            // The default TimeSpan format gives "hh:mm:ss", with a "d." prefix past a day; 3725
            // seconds shows as "01:02:05".
            StartTime = TimeSpan.FromSeconds(start_secs).ToString();
            // "Never completed" is shown only once the build is complete; while it runs, the
            // elapsed duration is shown instead.
            if(isBuildComplete)
            {
                Duration = isActivityComplete ? DateLabelProvider.GetTimeString(TimeSpan.FromSeconds(duration_secs)) : BuildUIResources.ActivityNeverCompleted;
            }
            else
            {
                // build in progress, don't display activity incomplete
                Duration = DateLabelProvider.GetTimeString(TimeSpan.FromSeconds(duration_secs));
            }
        }
    }

    public class BuildActivityViewObject : INotifyPropertyChanged
    {
        private List<BuildActivityItem> _buildActivityItemList;

        public List<BuildActivityItem> BuildActivityItemList
        {
            get
            {
                return _buildActivityItemList;
            }
            set
            {
                _buildActivityItemList = value;
                OnPropertyChanged("BuildActivityItemList");
            }
        }
        
        /// <summary>
        /// Raised only from AddBuildActivityItem and only when the build is complete; an
        /// in-progress build adds nothing.
        /// </summary>
        public int IncompleteActivities { get; private set; }
        /// <summary>
        /// Update the data based on the build activity wrappers
        /// The build activity wrappers is a flat list of activities between build start and build end.
        /// one caller GetBuildActivities. Known caller BuildResultActivityPart
        /// </summary>
        /// <param name="activityWrappers"> flat map of Build Activity Wrappers</param>
        /// <param name="buildComplete">Is the build complete</param>
        public void UpdateData(List<BuildActivityWrapper> activityWrappers, bool buildComplete)
        {
            IncompleteActivities = 0;
            // Build the graph
            BuildActivityGraph(activityWrappers);
            // the list of activity items to be displayed
            List<BuildActivityItem> buildActivityItemList = new List<BuildActivityItem>();

            // Visited stack
            HashSet<string> visitedActivityIds = new HashSet<string>();

            // The DFS stack, composed of indent value and activity wrapper
            Stack<Tuple<int, BuildActivityWrapper>> dfsStack = new Stack<Tuple<int, BuildActivityWrapper>>();
            
            // Create our DFS stack. Performs depth first search (DFS) on activityWrappers
            foreach (BuildActivityWrapper activity in activityWrappers)
            {
                // push roots onto the stack
                if (!visitedActivityIds.Contains(activity.Id))
                {
                    // The root activity we are starting with has an indent of 0
                    Tuple<int, BuildActivityWrapper> act = new Tuple<int, BuildActivityWrapper>(0, activity);
                    // push it onto the stack
                    dfsStack.Push(act);
                    // All the children will be processed and added. 
                    AddBuildActivityItem(buildActivityItemList, visitedActivityIds, dfsStack, buildComplete);
                }
            }
            // The whole list is assigned at once so a single change notification refreshes the
            // table.
            BuildActivityItemList = buildActivityItemList;
        }

        /// <summary>
        /// Build the activity graph so that each BuildActivityWrapper knows who its children are.
        /// Graph built so that we can do a DFS search of the data.
        /// </summary>
        /// <param name="activityWrappers">Flat list that needs the children built in.</param>
        private void BuildActivityGraph(List<BuildActivityWrapper> activityWrappers)
        {
            // sets all the children for all activities
            foreach (BuildActivityWrapper activity in activityWrappers)
            {
                // Every activity scans the full list, which is quadratic in its size; AddRange
                // appends, so this relies on ChildActivities being empty for these wrappers.
                activity.ChildActivities.AddRange(getChildrenWrappers(activity.Id, activityWrappers));
            }
        }

        /// <summary>
        /// Iterative pre-order depth-first walk from one root. Activities already emitted under an
        /// earlier root are skipped as roots by the caller, so the flat list order decides which
        /// ones start at indent 0.
        /// </summary>
        private void AddBuildActivityItem(List<BuildActivityItem> buildActivityItemList, HashSet<string> visitedActivityIds, Stack<Tuple<int, BuildActivityWrapper>> dfsStack, bool buildComplete)
        {
            // while we have activities left in the stack keep processing
            while (dfsStack.Count != 0)
            {
                // get the stack top item
                Tuple<int, BuildActivityWrapper> stackTop = dfsStack.Pop();
                // get the indent
                int indent = stackTop.Item1;
                // get the activity wrapper
                BuildActivityWrapper currentActivityWrapper = stackTop.Item2;
                // add to visited
                visitedActivityIds.Add(currentActivityWrapper.Id);
                // convert to build activity item
                BuildActivityItem buildActivityItem = new BuildActivityItem(
                        currentActivityWrapper.Label,
                        currentActivityWrapper.StartTime,
                        currentActivityWrapper.Duration,
                        currentActivityWrapper.IsComplete,
                        buildComplete)
                {
                    // set the correct indent level
                    IndentVal = indent
                };
                // add this activityItem to the list to be displayed
                buildActivityItemList.Add(buildActivityItem);
                // count the number of incomplete activities
                // if the activityWrapper is incomplete and the build is complete
                if (!currentActivityWrapper.IsComplete)
                {
                    // Counted only for a complete build, matching the "never completed" text shown
                    // in Duration.
                    if(buildComplete)
                    {
                        IncompleteActivities++; 
                    }
                }

                // all children of this activity set by BuildActivityGraph 
                List<BuildActivityWrapper> children = currentActivityWrapper.ChildActivities;
                // Children are pushed in reverse so they pop in list order: for [A, B, C], C and B
                // go in first and A is emitted first.
                for (int i = children.Count - 1; i >= 0; i--)
                {
                    // increase the indent by five
                    dfsStack.Push(new Tuple<int, BuildActivityWrapper>(indent + 5, children[i]));
                }
            }
        }

        private List<BuildActivityWrapper> getChildrenWrappers(String activityId, IEnumerable<BuildActivityWrapper> activityWrappers)
        {
            List<BuildActivityWrapper> childrens = new List<BuildActivityWrapper>();
            foreach (BuildActivityWrapper activityWrapper in activityWrappers)
            {
                // Activities with a blank ParentId are never anyone's child; the id comparison is
                // ordinal and case-sensitive.
                if (!String.IsNullOrWhiteSpace(activityWrapper.ParentId) && activityId.Equals(activityWrapper.ParentId))
                {
                    childrens.Add(activityWrapper);
                }
            }
            return childrens;
        }

        public static string getCopyStrings(IList selectedItems)
        {
            if(selectedItems == null)
            {
                // A null selection copies as an empty string.
                return string.Empty;
            }
            string retStr = string.Empty;
            // A single item gets no delimiter; with several, every item including the last is
            // followed by one. Trim removes the display indentation.
            if (selectedItems.Count == 1)
            {
                BuildActivityItem buildItem = selectedItems[0] as BuildActivityItem;
                retStr = buildItem.Label.Trim() + " " + buildItem.StartTime + " " + buildItem.Duration;
            }
            else
            {
                foreach (object item in selectedItems)
                {
                    BuildActivityItem buildItem = item as BuildActivityItem;
                    retStr += buildItem.Label.Trim() + " " + buildItem.StartTime + " " + buildItem.Duration + BuildUtil.getTextDelimiter();
                }
            }
            return retStr;
        }

        protected event PropertyChangedEventHandler PropertyChanged;
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
