using System.Collections.Generic;

namespace com.ibm.team.scm.common {

    /// <summary>
    /// A flow target of a workspace or stream as an editor keeps it: the target workspace or
    /// stream, the directions it flows in, whether it is the default and the current target for
    /// each direction, and the components the flow is scoped to (empty: all components).
    /// </summary>
    public class FlowTargetWorkingCopy {

        private readonly List<string> scopedComponentItemIds = new List<string>();

        public FlowTargetWorkingCopy(string repositoryUri, string itemId) {
            this.RepositoryUri = repositoryUri;
            this.ItemId = itemId;
        }

        public string RepositoryUri { get; private set; }

        /// <summary>
        /// The item id of the target workspace or stream.
        /// </summary>
        public string ItemId { get; private set; }

        public string Name { get; set; }

        public string DisplayName {
            get { return this.Name; }
        }

        public bool IsStream { get; set; }

        public bool IncomingFlow { get; set; }
        public bool OutgoingFlow { get; set; }

        public bool DefaultIncomingFlow { get; set; }
        public bool DefaultOutgoingFlow { get; set; }

        public bool CurrentIncomingFlow { get; set; }
        public bool CurrentOutgoingFlow { get; set; }

        public List<string> ScopedComponentItemIds {
            get { return this.scopedComponentItemIds; }
        }
    }
}
