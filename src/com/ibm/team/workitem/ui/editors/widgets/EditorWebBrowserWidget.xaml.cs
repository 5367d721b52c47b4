/*
 * Shows a block of HTML passed in as the widget's data context. The string is written to a new
 * .html file in a "sai" folder under the user's temp directory, and EditorFrameWidget is then
 * navigated to that file. Nothing else feeds the view, because SetWidgetCurrentValue only sets
 * IsValueSet. The subscription, modified-value and save hooks are empty, and HasValidValue is
 * always true, so nothing in this class marks the widget modified or sends data back to the editor
 * tab.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.foundation.ui.util;
using System.Windows.Threading;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorWebBrowserWidget.xaml
    /// </summary>
    public partial class EditorWebBrowserWidget : UserControl, IWorkItemEditorWidget
    {

        public EditorWebBrowserWidget()
        {
            InitializeComponent();           
        }

        #region ISupportWidgetActionsAndUpdates Members
        
        public void SubscribeToEvents()
        {
        }

        public void UnSubscribeToEvents()
        {
        }
        #endregion        


        #region Methods defined in IWorkItemEditorWidget

        public bool HasIconDisplay()
        {
            return false;
        }

        public virtual void SetWidgetDataContext(object context)
        {
            // A context that is not a string becomes null here. The check below drops it, and it
            // also drops an empty string; in both cases the frame keeps whatever it showed before.
            string htmlContent = context as string;

            if (string.IsNullOrEmpty(htmlContent))
            {
                return;
            }

            // The name is the attribute identifier followed directly by a 15-character
            // yyyyMMdd-HHmmss stamp, and a null identifier concatenates as empty. Two calls for
            // the same attribute within the same second produce the same name, so the later write
            // replaces the earlier file.
            string tmpFileName = this.AttributeIdentifier + DateTime.Now.ToString("yyyyMMdd-HHmmss");
            string tmpPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "sai");
            if(false == System.IO.Directory.Exists(tmpPath))
            {
                System.IO.Directory.CreateDirectory(tmpPath);
            }
            // The ".html" extension is appended, so any dots in AttributeIdentifier and the
            // timestamp stay in the file name.
            string htmlFilePath = System.IO.Path.Combine(tmpPath, tmpFileName + ".html");
            // This StreamWriter constructor writes UTF-8 and truncates any existing file with the
            // same name.
            StreamWriter out1 = new StreamWriter(htmlFilePath);
            out1.Write(htmlContent);
            out1.Close();

            // The path is absolute because GetTempPath returns an absolute path, and new Uri needs
            // that to build a file URI.
            EditorFrameWidget.Navigate(new Uri(htmlFilePath));
        }

        public virtual void SetWidgetCurrentValue(object context)
        {
            IsValueSet = true;
        }

        public void SetWidgetModifiedValue(object context)
        {
        }

        public virtual void UpdateSaveDataInEditorTab()
        {
        }

        public IWorkItemEditorTab EditorTab
        {
            get;
            set;
        }
                
        public string AttributeIdentifier
        {
            get;
            set;
        }

        public string WidgetIdentifier
        {
            get;
            set;
        }

        public bool IsModified
        {
            get;
            set;
        }

        public bool IsValueSet
        {
            get;
            set;
        }

        public TextBlock LabelContainer
        {
            get;
            set;
        }

        public com.ibm.team.workitem.ui.editors.presentation.DetailsAttribute ControlAttribute
        {
            get;
            set;
        }

        public TextBlock MessageBoard
        {
            get;
            set;
        }

        public bool HasValidValue
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region Methods defined in IWorkItemEditorWidget

        public virtual bool IsLabelOrientationHorizontal()
        {
            return false;
        }

        public void CleanUp()
        {
            UnSubscribeToEvents();
        }

        #endregion
    }
}
