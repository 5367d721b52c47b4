using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.help
{
    /// <summary>
    /// Simple User Control to wrap an itemscontrol to allow data binding of
    /// context help content through an observable worker thread collection
    /// </summary>
    public partial class SimpleContextHelpControl : UserControl
    {
        /// <summary>
        /// WorkerThreadObservableCollection is the collection type that is intended to be 
        /// bound to the item control in the UI.
        /// </summary>
        private WorkerThreadObservableCollection<SimpleContextHelpSectionItem> sections;

        /// <summary>
        /// Default Constructor.
        /// Sets up a new list of WorkerThreadObservableCollections 
        /// and sets as the datacontext.
        /// </summary>
        public SimpleContextHelpControl()
        {
            InitializeComponent();
            sections = new WorkerThreadObservableCollection<SimpleContextHelpSectionItem>();
            // The collection itself is the DataContext, so the ItemsSource {Binding} in the XAML
            // binds directly to it. Each item then becomes one section template's DataContext.
            this.DataContext = sections;
        }

        /// <summary>
        /// Method to add an item to the WorkerThreadObservableCollection of 
        /// SimpleContextHelpSectionItems for binding.  
        /// </summary>
        /// <param name="item">SimpleContextHelpSectionItem</param>
        public void AddHelpSection(SimpleContextHelpSectionItem item)
        {
            // Sections appear in the order they are added, and duplicates are not checked.
            sections.Add(item);
        }
    }
}
