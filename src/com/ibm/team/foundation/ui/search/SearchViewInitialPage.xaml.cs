/*
 * The default page of a SearchView, showing a single message and setting the view's label to the
 * bare caption when it is created or asked to load results.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.ui.search.data;

namespace com.ibm.team.foundation.ui.search
{
    /// <summary>
    /// Interaction logic for SearchViewInitialPage.xaml
    /// </summary>
    public partial class SearchViewInitialPage : SearchResultUserControl
    {
        private readonly SearchView searchView;

        public SearchViewInitialPage(SearchView searchView)
        {
            this.searchView = searchView;
            // Runs before InitializeComponent, so it uses only the given view and none of this
            // page's controls.
            searchView.SetLabelContent(String.Empty);

            InitializeComponent();

            SetMessage();
        }

        public void SetMessage()
        {
            SetMessage(UiUtilsResources.NoSearchElements);
        }

        public void SetMessage(string message)
        {
            // Clearing first makes each call replace the shown message instead of appending to it.
            searchViewMessage.Inlines.Clear();
            Run run = new Run(message);
            searchViewMessage.Inlines.Add(run);
        }

        public void LoadResults(ISearchInput input)
        {
            searchView.SetLabelContent(String.Empty);
        }

        public override void Dispose()
        {
        }
    }
}
