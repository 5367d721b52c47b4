/*
 * Hosts one expandable section holding a PendingPortsSection in the FlexiGrid expander, and
 * forwards initialization, accept requests and port-cache refreshes to that section. The template
 * delegate is set before the sections are displayed so the grid can build each section's visual,
 * and PortCacheUpdated reruns Initialize on the control's dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.foundation.ui.usercontrols.expander;
using com.ibm.team.filesystem.ui.resources;
using System.Windows.Threading;

namespace com.ibm.team.filesystem.ui.portui {
    public partial class PendingPortsTab : UserControl {
        private readonly SectionCollection sections = null;
        
        public PortEditorDataProvider EditorDataProvider { get; private set; }

        private PendingPortsSection pendingPortsSection = new PendingPortsSection();

        private delegate void Refresh();

        public PendingPortsTab() {
            InitializeComponent();
            FlexiGrid.ExpanderTemplateProviderDelegate = this.GetPortSectionDataTemplate;
            sections = new SectionCollection();
            // A single visible section, titled with the pending-port resource string, wraps the
            // pending ports control.
            sections.Add(
                new PortSectionExpanderItem(
                    FilesystemUILibraryResources.PortEditor_PendingPortSectionName,
                    null,
                    pendingPortsSection, true, 2) {
                        SectionVisible=true});
            DisplaySections();
        }

        public void Initialize(PortEditorDataProvider dataProvider) {
            this.EditorDataProvider = dataProvider;
            // A null provider is stored, but it is not passed down, so the section keeps its
            // previous provider.
            if (dataProvider != null) {
                pendingPortsSection.Initialize(dataProvider);
            }
        }

        private AbstractExpanderDataTemplate GetPortSectionDataTemplate() {
            var template = new PortSectionDataTemplate();
            template.HorizontalAlignment = HorizontalAlignment.Stretch;
            template.VerticalAlignment = VerticalAlignment.Stretch;
            template.Margin = new Thickness(1.0, 0, 1.0, 0);
            return template;
        }

        private void DisplaySections() {
            FlexiGrid.UpdateSectionsData(sections);
            FlexiGrid.DisplaySections();
        }

        private void RefreshSections() {
            // Running Initialize again with the same provider repopulates the list and rebinds the
            // section.
            Initialize(EditorDataProvider);
        }

        public void InitiateAccept() {

            pendingPortsSection.InitiateAccept();
        }

        public void UnregisterEvents() {
        }

        public void PortCacheUpdated(object o, EventArgs e) { 
            if (EditorDataProvider != null) {
                var del = new PendingPortsTab.Refresh(RefreshSections);
                // BeginInvoke queues the refresh on this control's dispatcher at Send, the highest
                // priority, and returns without waiting for it.
                this.Dispatcher.BeginInvoke(
                    DispatcherPriority.Send, del);
            }
        }
    }
}
