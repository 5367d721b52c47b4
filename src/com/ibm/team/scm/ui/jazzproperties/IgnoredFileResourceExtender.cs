/*
 * Property extender for ignored files. It reuses FileResourceExtender's properties, carries the
 * ignored marker that keeps the provider from tracking it, and adds a hidden IgnoredDueTo
 * returning the unknown-value text.
 */
using com.ibm.team.scm.ui.resources;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace com.ibm.team.scm.ui.jazzproperties
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("7B975778-3576-4330-8173-B6008ACA7649")]
    [ComVisible(true)]
    public class IgnoredFileResourceExtender : FileResourceExtender, IIgnoredResourceExtender
    {
       
        [GlobalCategory("Jazz"), Browsable(false)]
        public string IgnoredDueTo
        {
            get
            {
                return SCMUILibraryResources.VALUE_UNKNOWN;
            }
        }

    }
}
