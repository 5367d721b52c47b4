/*
 * Registers the general options page as a COM-visible dialog page whose content is a
 * GeneralOptionUI control, which TeamConcertOptionPage creates and hosts.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.foundation.preference.resources;
using com.ibm.team.foundation.preference.ui;

namespace com.ibm.team.foundation.preference.pages
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("C828774F-DA95-4603-A34D-B96D4E78F35E")]
    public class GeneralOptionPage : TeamConcertOptionPage
    {
        public GeneralOptionPage() : base(typeof(GeneralOptionUI))
        {

        }
    }
}
