/*
 * Check strategy that keeps the inherited all-items checking but overrides UpdateGrayState with an
 * empty body, so no gray state is ever computed for tree items.
 */
using System.Windows.Threading;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.process.ui.jazzhub.wizards.connecttoprojectarea
{
    public class ConnectJazzHubProjectAreaCheckStrategy : AllItemsCheckStrategy
    {
        public ConnectJazzHubProjectAreaCheckStrategy(Dispatcher dispatcher)
            : base(dispatcher)
        {
        }

        protected override void UpdateGrayState(CheckboxTreeItem item, bool updateParent, bool updateChildren, bool isInitialSet)
        {
        }
    }
}
