/*
 * Extender for ignored paths that are not existing files. It builds on BasicResourceExtender,
 * carries the ignored marker so the provider skips tracking it, and hides IgnoredDueTo, which
 * returns the unknown-value text.
 */
using com.ibm.team.scm.ui.resources;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace com.ibm.team.scm.ui.jazzproperties
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("493D6258-AA79-4C53-B526-FD9E951B4CB0")]
    [ComVisible(true)]
    public class IgnoredResourceExtender : BasicResourceExtender, IIgnoredResourceExtender
    {
      
        [Browsable(false)]
        [GlobalCategory("Jazz")]
        public string IgnoredDueTo
        {
            get
            {
                return SCMUILibraryResources.VALUE_UNKNOWN;
            }
        }

    }
}
