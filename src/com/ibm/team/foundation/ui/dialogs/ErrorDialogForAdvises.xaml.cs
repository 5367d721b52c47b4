/*
 * Window that shows operation failures as a FlowDocument. For each OperationData it writes a
 * paragraph with a severity icon and a bold formatted title, followed by a list of that
 * operation's sub-operation messages with repeats dropped. The document is built once, in the
 * constructor, and assigned to messageDetails.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;
using System.Collections.Generic;

namespace com.ibm.team.foundation.ui.dialogs
{
    public partial class ErrorDialogForAdvises : RTCDialog
    {
        #region Constructor

        public ErrorDialogForAdvises(DependencyObject parent, string title, OperationData[] operationData)
        {
            InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);
            Title = title;
            messageDetails.Document = CalculateAdvises(operationData);
        }

        #endregion

        #region Advises calculation and generation
        /// <summary>
        /// Create and returns a FlowDocument having a set of given error messages.
        /// </summary>
        /// <param name="operationData"></param>
        public FlowDocument CalculateAdvises(OperationData[] operationData)
        {
            FlowDocument fDoc = new FlowDocument();
            // Any exception while building is traced and swallowed, so the dialog still opens with
            // the blocks added before the failure; for example, an error in the third operation
            // keeps the first two.
            try
            {
                // A null array yields an empty document.
                if (operationData != null)
                {
                    foreach (OperationData op in operationData)
                    {
                        //Paragraph containing error title
                        Paragraph par = new Paragraph();
                        par.Inlines.Add(GetImage(op.Severity));

                        // Errormessage
                        Bold errBold = new Bold();
                        errBold.Inlines.Add(new Run(string.Format(UiUtilsResources.TeamAdviewErrorTitle, op.OperationTitle)));
                        par.Inlines.Add(errBold);
                        fDoc.Blocks.Add(par);
                        // The list is added right after its title paragraph, so each operation's
                        // messages sit under its own heading. A null SubOperations array throws
                        // inside AddMessages and is caught below.
                        AddMessages(op.SubOperations, fDoc);
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
            }

            return fDoc;
        }

        private static Image GetImage(Severity severity)
        {
            Image image;
            // Only WARNING and SUCCESS get their own icons; every other severity shows the error
            // icon.
            switch (severity)
            {
                case Severity.WARNING: image = UiUtilsImageCollection.GetImage("Warning.gif"); break;
                case Severity.SUCCESS: image = UiUtilsImageCollection.GetImage("info.gif"); break;
                default: image = UiUtilsImageCollection.GetImage("error.gif"); break;
            }
            // The icon is forced to 16 by 16 whatever the source image's size.
            image.Height = image.Width = 16;
            image.Margin = new Thickness(0, 5, 5, 0);
            image.VerticalAlignment = VerticalAlignment.Bottom;
            image.HorizontalAlignment = HorizontalAlignment.Center;
            return image;
        }

        private static void AddMessages(SubOperationData[] operationData, FlowDocument fDoc)
        {
            // This only tracks texts already written for the current operation, so the same text
            // under two different operations is shown twice.
            List<string> uniqueMessages = new List<string>();
            List newlist = new List();
            foreach (SubOperationData subOp in operationData)
            {
                ListItem listItem = new ListItem();
                Paragraph paragraphmsg = new Paragraph();
                // Repeats are judged on the combined "message : problem" text, so two
                // sub-operations with the same message but different problems both appear.
                string alertmsg = string.Format("{0} : {1}", subOp.Message, subOp.Problem);
                if (!uniqueMessages.Contains(alertmsg))
                {
                    uniqueMessages.Add(alertmsg);
                    paragraphmsg.Inlines.Add(new Run(alertmsg));
                    listItem.Blocks.Add(paragraphmsg);
                    newlist.ListItems.Add(listItem);
                }
            }
            // The list block is added even when no items were written.
            fDoc.Blocks.Add(newlist);
        }
        #endregion
    }
}
