using System.Windows.Threading;
using com.ibm.team.build.data;

namespace com.ibm.team.build.ui.editors.buildresult
{

    /// <summary>
    /// Called when a build result editor needs its content reloaded.
    /// </summary>
    public delegate void RefreshHandler();

    /// <summary>
    /// Host interface that build contribution UIs use to add elements to a build result editor.
    /// </summary>
    public interface IBuildResultEditor
    {
        /**
         * To Add UIElements this method needs to called with the BuildContribution object
         */
        void AddBuildContributionViewObject(BuildContributionViewObject ob);

        /**
         * The contribution UI's need to run all UI related operations on the UI thread
         */
        Dispatcher GetDispatcher();

    }
}
