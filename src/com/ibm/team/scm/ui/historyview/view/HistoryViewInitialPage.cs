/*
 * Hosts the history view's starting page, keeping the owning view and merging the theme manager's
 * resources into its theme dictionary.
 */
using com.ibm.team.foundation.core.client;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.historyview.view
{
	public partial class HistoryViewInitialPage : UserControl
	{
		private readonly HistoryView historyView;

		public HistoryViewInitialPage(HistoryView historyView)
		{
			this.historyView = historyView;
			InitializeComponent();

			ThemeResourceDictionary.MergedDictionaries.Add(ClientEnvironment.ThemeManager.GetResourceDictionary());
		}
	}
}
