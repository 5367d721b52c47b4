/*
 * Represents one timed build activity that can hold child activities, so activities form a tree
 * through ChildActivities and ParentId.
 */
using System.Collections.Generic;

namespace com.ibm.team.build.client.wrappers {
    public class BuildActivityWrapper {

        public string Id { get; private set; }
        public string Label { get; private set; }
        public long StartTime { get; private set; }
        public long EndTime { get; private set; }
        public long Duration { get; private set; }
        public string ParentId { get; private set; }
        public bool IsComplete { get; private set; }
        public List<BuildActivityWrapper> ChildActivities { get; private set; }


        public BuildActivityWrapper(string activityId, string label, long startTime, long duration, string parentId, bool isComplete) {
            this.Id = activityId;
            this.Label = label;
            this.StartTime = startTime;
            // EndTime is derived once and then fixed, because the setters are private: start 1000
            // with duration 250 gives 1250.
            this.EndTime = startTime + duration;
            this.Duration = duration;
            this.ParentId = parentId;
            this.IsComplete =  isComplete;
            // The child list starts empty, and nothing in this class adds to it, so callers fill
            // it through the getter.
            this.ChildActivities = new List<BuildActivityWrapper>();
        }

    }
}
