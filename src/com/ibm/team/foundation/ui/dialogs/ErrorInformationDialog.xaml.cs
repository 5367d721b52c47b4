/*
 * Shows a read-only error report in a flow document, plus one hyperlink per registered log file
 * provider. The text constructor fills the document with an optional plain paragraph and builds
 * the log links. The Status constructor chains to it with an empty string, so no plain paragraph
 * is added. It then appends the status message and, when present, a recursive dump of the
 * exception. Clicking a link starts the editor named in the resources on that provider's log file,
 * and a failure to start it is routed to ExceptionHandler.Handle.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.core.tracing;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.util;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// Interaction logic for ErrorInformationDialog.xaml
    /// </summary>
    public partial class ErrorInformationDialog : Window
    {
        /// <summary>
        /// Cached block collection of the document. The Status constructor and DocumentContent both
        /// add to this same collection.
        /// </summary>
        private readonly BlockCollection documentBlocks;


        public ErrorInformationDialog(Window parent, string text)
        {
            Owner = parent;

            InitializeComponent();
            documentBlocks = _textBlock.Document.Blocks;
            // Removes any blocks the XAML placed in the document, so only generated content
            // remains.
            documentBlocks.Clear();

            if (!string.IsNullOrEmpty(text))
            {
                Paragraph paragraph = new Paragraph();
                paragraph.Inlines.Add(new Run(text));
                documentBlocks.Add(paragraph);
            }

            // Adds one link per provider, in provider order. The provider is kept in Tag so
            // LogFile_Click knows which file to open. The run of spaces after each link separates
            // the links on one line.
            List<LogFileProvider> providers = LogFileProviders.Providers;
            foreach (LogFileProvider provider in providers)
            {
                Hyperlink link = new Hyperlink(
                    new Run(String.Format(UiUtilsResources.ErrorInformationDialog_open_link, provider.Name)));
                link.Tag = provider;
                link.Click += LogFile_Click;

                _logFiles.Inlines.Add(link);
                _logFiles.Inlines.Add(new Run("           "));
            }
        }

        public ErrorInformationDialog(Window parent, Status errorStatus)
            : this (parent, String.Empty)
        {
            
            // This is the same collection as the field, reached through the property.
            BlockCollection documentBlocks = DocumentContent;
            documentBlocks.Add(
                NewParagraph(UiUtilsResources.ErrorInformationDialog_section_error_message, errorStatus.Message));

            if (errorStatus.Exception != null)
                PrintException(errorStatus.Exception, documentBlocks);
        }

        /// <summary>
        /// Appends the type, message and stack trace, then any CoreException details, one titled
        /// paragraph each. A CoreException inner exception gets a bare heading and is printed by
        /// recursion, so a chain of CoreExceptions is flattened in order. Any other inner exception
        /// is printed once via ToString, which already includes its own inner chain and stack
        /// trace.
        /// </summary>
        private static void PrintException(Exception exception, BlockCollection content)
        {
            // Print exception
            content.Add(
                NewParagraph(UiUtilsResources.ErrorInformationDialog_section_exception_type, 
                exception.GetType().FullName));
            content.Add(
                NewParagraph(UiUtilsResources.ErrorInformationDialog_section_exception_message, 
                exception.Message));
            content.Add(
                NewParagraph(UiUtilsResources.ErrorInformationDialog_section_exception_stacktype, 
                exception.StackTrace));

            if (exception is CoreException)
            {
                CoreException coreExeption = (CoreException)exception;
                ExceptionDetail[] details = coreExeption.Details;

                if (details != null)
                {                    
                    foreach (ExceptionDetail detail in details)
                        content.Add(
                            NewParagraph(String.Format(
                            UiUtilsResources.ErrorInformationDialog_section_format, detail.Header), 
                            detail.Description));
                }
            }

            Exception inner = exception.InnerException;
            if (inner != null)
            {
                if (inner is CoreException)
                {
                    content.Add(
                        NewParagraph(
                        UiUtilsResources.ErrorInformationDialog_section_inner_exception, 
                        string.Empty));
                    PrintException(inner, content);
                }
                else
                    content.Add(
                        NewParagraph(UiUtilsResources.ErrorInformationDialog_section_inner_exception, 
                        inner.ToString()));
            }
        }

        /// <summary>
        /// Builds a paragraph with a bold title, with the content on a new line. Content is left
        /// out when null or empty; for example, the inner-exception heading passes string.Empty and
        /// gets the title only.
        /// </summary>
        private static Paragraph NewParagraph(string title, string content)
        {
            Paragraph paragraph = new Paragraph();
            paragraph.Inlines.Add(NewBoldRun(title));
            if (!string.IsNullOrEmpty(content))
            {
                paragraph.Inlines.Add(new Run("\n"));
                paragraph.Inlines.Add(new Run(content));
            }
            return paragraph;
        }

        private static Run NewBoldRun(string text)
        {
            return new Run(text)
                   {
                       FontWeight = FontWeights.Bold
                   };
        }

        /// <summary>
        /// Content of this dialog.
        /// </summary>
        public BlockCollection DocumentContent
        {
            get { return documentBlocks; }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The event is traced even when the sender is not a hyperlink.
        /// </summary>
        private void LogFile_Click(object sender, RoutedEventArgs e)
        {
            var hyperlink = sender as Hyperlink;
            if (hyperlink != null)
            {
                var provider = hyperlink.Tag as LogFileProvider;
                OpenLogFile(provider);
            }
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, e);
        }

        /// <summary>
        /// The path is wrapped in quotes so that a path with spaces reaches the editor as one
        /// argument. With UseShellExecute off, the resource value must name an executable, not a
        /// document. Any exception from starting it is shown through ExceptionHandler without a
        /// parent window.
        /// </summary>
        private void OpenLogFile(LogFileProvider provider)
        {
            try
            {
                System.Diagnostics.Process process
                    = new System.Diagnostics.Process();
                process.StartInfo.FileName = UiUtilsResources.ErrorInformationDialog_file_editor;
                process.StartInfo.Arguments = "\"" + provider.LogFilePath + "\"";
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.UseShellExecute = false;
                process.Start();
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(UiUtilsResources.ErrorInformationDialog_error_title, 
                    UiUtilsResources.ErrorInformationDialog_error_description, e);
            }
        }
    }
}
