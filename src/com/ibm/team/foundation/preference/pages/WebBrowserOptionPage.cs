/*
 * Options page that holds the external-browser choice as a bool, false by default, and shows a
 * WebBrowserOptionUI control through the TeamConcertOptionPage base.
 */
using System;
using Microsoft.VisualStudio.Shell;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Microsoft.VisualStudio;
using com.ibm.team.foundation.preference.ui;
using com.ibm.team.foundation.core.client;

namespace com.ibm.team.foundation.preference.pages
{
    [Guid("BF53BB5E-19B7-4e55-A9E7-A67E5FB46B0B")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class WebBrowserOptionPage : TeamConcertOptionPage
    {

        private bool useExternalBrowserOption;

        public WebBrowserOptionPage() : base(typeof(WebBrowserOptionUI))
        {

        }

        /// <summary>
        /// Visible serialization keeps UseExternalBrowser among the properties DialogPage saves;
        /// WebBrowserOptionUI reads it on open and writes it in OnSave.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool UseExternalBrowser
        {
            get
            {
                return useExternalBrowserOption;
            }
            set
            {
                useExternalBrowserOption = value;
            }
        }
    }
}
