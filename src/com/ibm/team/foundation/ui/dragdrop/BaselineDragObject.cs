/*
 * Drag payload for a baseline that keeps its wrapper; the base description reads "id:name", so id
 * 12 and name "Nightly" give "12:Nightly".
 */
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.foundation.ui.dragdrop
{
    public class BaselineDragObject : RTCDragObject
    {
        private readonly Wrapper baselineWrapper;

        public BaselineDragObject(string itemId, string repositoryURL, string name, int id, Wrapper wrapper) : base(itemId, repositoryURL, string.Format("{0}:{1}", id, name))
        {
            baselineWrapper = wrapper;
        }

        public Wrapper BaselineWrapper
        {
            get { return baselineWrapper; }
        }
    }
}
