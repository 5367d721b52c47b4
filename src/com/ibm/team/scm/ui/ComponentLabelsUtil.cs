using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using System;

namespace com.ibm.team.scm.ui {
    class ComponentLabelsUtil {

        /// <summary>
        /// Gets the subcomponent cycle text to be displayed for a component.
        /// </summary>
        /// <returns>subcomponent cycle text, depending on whether the component is in/contains a subcomponent cycle</returns>
        public static String GetSubcomponentCycleText(IHierarchicalComponentWorkingCopy component) {
            // A component that is itself in a cycle takes precedence over one that only has a
            // cycle somewhere in its branch.
            if (component.InCycle) {
                return SCMUILibraryResources.SubcomponentCycleDecorator;
            }
            if (component.BranchContainsCycles) {
                return SCMUILibraryResources.SubcomponentCycleInBranchDecorator;
            }
            return null;
        }


        /// <summary>
        /// Gets the missing component text to be displayed for a missing component.
        /// </summary>
        /// <returns>the missing component string, based on whether the component is in a workspace or stream , or null if the component is not missing.</returns>
        public static String GetMissingComponentText(IHierarchicalComponentWorkingCopy component, bool isStream) {
            // Only accessible missing components get this text. Inaccessible ones are handled by
            // GetInaccessibleComponentText, so a component never gets both texts.
            if (component is MissingComponentWorkingCopy && !component.InWorkspace && component.IsAccessible) {
                if (!isStream) {
                    return SCMUILibraryResources.ComponentMissingInWorkspace;
                }
                else {
                    return SCMUILibraryResources.ComponentMissingInStream;
                }
            }
           
            return null;
        }


        /// <summary>
        /// Gets the Inaccessibe component text to be displayed for an inaccessible component
        /// </summary>
        /// <returns>the inaccessible component string, if the component is not accessible and a missing component. Otherwise returns null</returns>
        public static String GetInaccessibleComponentText(IHierarchicalComponentWorkingCopy component) {
            if (component is MissingComponentWorkingCopy && !component.IsAccessible) {
                return SCMUILibraryResources.ComponentNotAccessible; 
            }
                        
            return null;
        }

    }

}
