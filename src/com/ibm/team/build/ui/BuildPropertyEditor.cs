/*
 * Base window for build-property edit dialogs; subclasses override GetEditedProperty, whose
 * default here returns null, to hand back the edited value.
 */
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.build.ui
{
    public class BuildPropertyEditor : Window
    {
        public BuildPropertyEditor() : base() {}

        public virtual BuildPropertyData GetEditedProperty()
        {
            return null; 
        }
    }
}
