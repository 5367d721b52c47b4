/*
 * Options page that holds the JazzHubLocation string, which starts at a fixed default address, and
 * shows a JazzHubPreference control through the TeamConcertOptionPage base.
 */
using System;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.foundation.preference.ui;
using System.Runtime.InteropServices;
using System.ComponentModel;
using com.ibm.team.foundation.core.client;

namespace com.ibm.team.foundation.preference.pages
{
    [Guid("7F29335D-1E2F-4D05-B549-03A61E52144A")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class JazzHubOptionPage : TeamConcertOptionPage
    {
        
        private string jazzHubLocation = "https://hub.jazz.net/";

        public JazzHubOptionPage() : base(typeof(JazzHubPreference))
        {

        }

        /// <summary>
        /// Visible serialization keeps this property among those DialogPage saves and loads;
        /// JazzHubPreference reads it on open and writes it in OnSave.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string JazzHubLocation
        {
            get 
            { 
                return jazzHubLocation; 
            }
            set 
            { 
                jazzHubLocation = value;
            }
        }
        
    }
}
