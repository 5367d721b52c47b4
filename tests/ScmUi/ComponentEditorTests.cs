using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.editors.component;
using Xunit;

namespace Tests.ScmUi
{
    // The component editor's binding source: a control told that the working copy changed reads
    // the new copy.
    public class ComponentEditorTests
    {
        [Fact]
        public void ListenersOfANewWorkingCopyReadTheNewCopy()
        {
            ComponentEditorData data = new ComponentEditorData(null, "_c1", "Core");
            ComponentWorkingCopy copy = new ComponentWorkingCopy(null, "_c1", "Core", new SourceArtifactVisibility(), new ComponentOwnerWorkingCopy("_u1", "Alice"));
            ComponentWorkingCopy seen = null;
            data.PropertyChanged += (sender, e) => { if (e.PropertyName == "ComponentWorkingCopy") seen = data.ComponentWorkingCopy; };

            data.ComponentWorkingCopy = copy;

            Assert.Same(copy, seen);
        }
    }
}
