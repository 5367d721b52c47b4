/*
 * Holds the add-component wizard's state. On top of the shared selection-wizard data, it records
 * whether a component is being replaced and which one, and picks the first-page summary text and
 * the wizard title to match.
 */
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.wizards.selectionwizard;

namespace com.ibm.team.scm.ui.wizards.addcomponent
{
    public class AddComponentWizardData : com.ibm.team.scm.ui.wizards.selectionwizard.SelectionWizardData
    {
        public AddComponentWizardData(ITeamRepository repository, com.ibm.team.scm.Workspace workspace, string eventsKey,
            ComponentWorkingCopy componentToReplace, bool replaceComponent, bool editorContext)
            : base(repository, workspace, eventsKey, editorContext)
        {
            this.ReplaceComponent = replaceComponent;
            this.ComponentToReplace = componentToReplace;

            // In add mode componentToReplace may be null, as the controller's short constructor
            // passes; only the text resources differ between the two modes.
            if (replaceComponent)
            {
                summary_page_1 = SCMUILibraryResources.REPLACEMENT_COMPONENT_SOURCE;
                title = SCMUILibraryResources.REPLACE_COMPONENT_TITLE;
            }
            else
            {
                summary_page_1 = SCMUILibraryResources.ChooseComponentLocationMessage;
                title = SCMUILibraryResources.ADD_COMPONENT_TITLE;
            }
        }
    }
}
