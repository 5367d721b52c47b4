using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.rest;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.editors.data;
using com.ibm.team.workitem.ui.resources;

using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.workitem.ui.editors.presentation
{
    /// <summary>
    /// This class holds the Basic information of widgets who need to be displayed in Details Slot.
    /// </summary>
    public class EditorTabPresentationAttribute
    {
        /// <summary>
        /// Identifier and label can be set only through the constructor.
        /// </summary>
        public string TabLayoutIdentifier { get; private set; }
        public string TabLabel { get; private set; }
        
        /// <summary>
        /// The sections maintain the order of editor presentation.
        /// </summary>
        public List<EditorSectionPresentationAttribute> SectionPresentationList { get; private set; }
        /// <summary>
        /// The section list starts empty. Sections are appended in presentation order, and that
        /// order is the order in which they are displayed.
        /// </summary>
        public EditorTabPresentationAttribute(string tabId, string tabLabel)
        {
            TabLayoutIdentifier = tabId;
            TabLabel = tabLabel;
            SectionPresentationList = new List<EditorSectionPresentationAttribute>();
        }
        public void AddSection(EditorSectionPresentationAttribute section)
        {
            SectionPresentationList.Add(section);
        }
    }
}
