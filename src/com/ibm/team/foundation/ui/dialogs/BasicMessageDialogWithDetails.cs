/*
 * Shows a WPF message window built from a MessageDetails object, with the message text (prefixed
 * by its ID when present), an icon, and a details pane that expands on request. One constructor
 * family treats the message as client-side, and the other attaches a server exception. Both copy
 * the message fields into properties, load the XAML, and then fill the header through
 * InitializeContent. When the details button expands the pane, the flow document is cleared and
 * rebuilt, first from the message ID, user action, optional help link and explanation, then from
 * the exception chain, which PrintException walks recursively. A log button saves log files
 * through SaveLogFiles.
 */
using System;
using System.Diagnostics;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.tracing;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.ui.dialogs
{
    public partial class BasicMessageDialogWithDetails : Window
    {
        // Common button sets:
        public static readonly MessageBoxResult[] OK = {MessageBoxResult.OK};
        public static readonly MessageBoxResult[] OK_Cancel = {MessageBoxResult.OK, MessageBoxResult.Cancel};
        public static readonly MessageBoxResult[] Yes_No = {MessageBoxResult.Yes, MessageBoxResult.No};
        public static readonly MessageBoxResult[] Yes_No_Cancel = {MessageBoxResult.Yes, MessageBoxResult.No, MessageBoxResult.Cancel};

        /// <summary>
        /// Holds the close result given to the constructor; Button_Click closes the window without
        /// changing it, so Result reports that value.
        /// </summary>
        private MessageBoxResult dialogResult;
        /// <summary>
        /// Taken from the details rich text box in InitializeContent and exposed through
        /// DocumentContent; it is cleared and refilled each time the pane expands.
        /// </summary>
        private BlockCollection documentBlocks;
        private TextBlock localSaveLogCopy;


        /// <summary>
        ///     More details to populate the dialog
        /// </summary>
        public string MessageId { get; private set; }

        public string MessageAction { get; private set; }

        public string MessageExplanation { get; private set; }

        public string Message { get; private set; }

        public ProductHelpUtil.HelpPage MessageActionURL { get; private set; }

        /// <summary>
        ///     The server exception
        /// </summary>
        public Exception ServerException { get; private set; }

        /// <summary>
        ///     true for a client exception, false for a server exceptions
        /// </summary>
        public bool ClientException { get; private set; }

        /// <summary>
        /// A null argument cannot bind to the MessageBoxResult overload, so this resolves to the
        /// string[] overload, which uses the default button as the close result.
        /// </summary>
        public BasicMessageDialogWithDetails(DependencyObject parent, string title, MessageDetails messageDetails,
            System.Drawing.Icon icon,
            MessageBoxResult[] buttons,
            MessageBoxResult defaultButton
        ) :
            this(parent, title, messageDetails, icon, buttons, defaultButton, null)
        {
        }

        /// <summary>
        /// The cast selects the main constructor with no custom labels.
        /// </summary>
        public BasicMessageDialogWithDetails(DependencyObject parent, string title, MessageDetails messageDetails,
            System.Drawing.Icon icon,
            MessageBoxResult[] buttons,
            MessageBoxResult defaultButton,
            MessageBoxResult closeResult) :
            this(parent, title, messageDetails, icon, buttons, defaultButton, closeResult, (string[]) null)
        {
        }

        public BasicMessageDialogWithDetails(DependencyObject parent, string title, MessageDetails messageDetails,
            System.Drawing.Icon icon,
            MessageBoxResult[] buttons,
            MessageBoxResult defaultButton,
            string[] buttonLabels) :
            this(parent, title, messageDetails, icon, buttons, defaultButton, defaultButton, buttonLabels)
        {
        }

        public BasicMessageDialogWithDetails(DependencyObject parent, string title, MessageDetails messageDetails,
            System.Drawing.Icon icon,
            MessageBoxResult[] buttons,
            MessageBoxResult defaultButton,
            MessageBoxResult closeResult,
            string[] buttonLabels)
        {
            WPFUtil.ParentToWin32Window(parent, this);

            Message = messageDetails.Message;
            MessageAction = messageDetails.MessageAction;
            MessageExplanation = messageDetails.MessageExplanation;
            MessageId = messageDetails.MessageId;
            MessageActionURL = messageDetails.MessageURL;
            // Marks the message as client-side, so expanding the details prints the message
            // fields; a server exception carried by messageDetails is also stored and printed
            // after them.
            ClientException = true;
            if (messageDetails.ServerException != null)
            {
                ServerException = messageDetails.ServerException;
            }

            // InitializeComponent must run before DetailsButton, _message and the other named XAML
            // elements are touched.
            InitializeComponent();

            // DetailsButton is made visible here only when the ID, the action or the explanation
            // is non-null; a plain Message alone does not reveal it.
            if (MessageId != null || MessageAction != null || MessageExplanation != null)
            {
                DetailsButton.Visibility = Visibility.Visible;
            }

            Title = title;
            InitializeContent(icon, buttons, defaultButton, buttonLabels);

            dialogResult = closeResult;
        }

        /// <summary>
        ///     Detail dialog using server exception
        /// </summary>
        /// <param name="parent">parent dialog, may be null</param>
        /// <param name="dialogTitle">title for the dialog</param>
        /// <param name="messageDetails">Object containing the ID, message, and message explanation fields</param>
        /// <param name="icon">dialog icon</param>
        /// <param name="e">the exception thrown by the server</param>
        public BasicMessageDialogWithDetails(DependencyObject parent, string dialogTitle, MessageDetails messageDetails,
            System.Drawing.Icon icon,
            Exception e) :
            this(parent, dialogTitle, messageDetails, icon, OK,
                MessageBoxResult.OK,
                MessageBoxResult.OK,
                e)
        {
        }

        /// <summary>
        ///     Detail dialog using server exception
        /// </summary>
        /// <param name="parent">parent dialog, may be null</param>
        /// <param name="dialogTitle">title for the dialog</param>
        /// <param name="messageDetails">Object containing the ID, message, and message explanation fields</param>
        /// <param name="icon">dialog icon</param>
        /// <param name="buttons">dialog buttons to display</param>
        /// <param name="defaultButton">the button to be highlighted as default</param>
        /// <param name="closeButton">the return value when close window button is pressed</param>
        /// <param name="e">the exception thrown by the server</param>
        public BasicMessageDialogWithDetails(DependencyObject parent, string dialogTitle, MessageDetails messageDetails,
            System.Drawing.Icon icon,
            MessageBoxResult[] buttons,
            MessageBoxResult defaultButton,
            MessageBoxResult closeButton,
            Exception e)
        {
            WPFUtil.ParentToWin32Window(parent, this);

            Message = messageDetails.Message;
            MessageId = messageDetails.MessageId;
            MessageAction = messageDetails.MessageAction;
            MessageExplanation = messageDetails.MessageExplanation;
            MessageActionURL = messageDetails.MessageURL;
            ServerException = e;
            // With ClientException false, expanding the details skips the message-field paragraphs
            // and shows only the exception chain; if e is null, the pane expands with no content.
            ClientException = false;

            InitializeComponent();

            // Here the details button is shown unconditionally, unlike the client constructor.
            DetailsButton.Visibility = Visibility.Visible;

            Title = dialogTitle;
            InitializeContent(icon, buttons, defaultButton, null);
            dialogResult = closeButton;
        }

        private void InitializeContent(System.Drawing.Icon icon, MessageBoxResult[] buttons,
            MessageBoxResult defaultButton,
            string[] buttonLabels)
        {
            if (MessageId != null)
            {
                // For example, MessageId "E1" and Message "Failed" give the text "E1: Failed".
                _message.Text = MessageId + ": " + Message;
            }
            else
            {
                _message.Text = Message;
            }

            // The icon must be non-null; its Win32 handle is converted into a WPF bitmap, and the
            // image control is sized to the bitmap's width and height.
            BitmapSource bitmap =
                Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
            _image.Width = bitmap.Width;
            _image.Height = bitmap.Height;
            _image.Source = bitmap;

            documentBlocks = _detailsBlock.Document.Blocks;

            TextBlock textBlock = new TextBlock();
            textBlock.HorizontalAlignment = HorizontalAlignment.Stretch;
            textBlock.VerticalAlignment = VerticalAlignment.Stretch;
            LogButton.Content = UiUtilsResources.ErrorDialog_ZipLogs;
            // The log button is wired here so that both constructor families get the same click
            // handler.
            LogButton.Click += LogFile_Click;
            localSaveLogCopy = textBlock;
        }

        public MessageBoxResult Result
        {
            get { return dialogResult; }
        }

        public BlockCollection DocumentContent
        {
            get { return documentBlocks; }
        }

        public void SetDialogContent(FrameworkElement extraContent)
        {
            // Places the caller's content in row 1, column 1 with a top margin of 5 and a bottom
            // margin of 10; repeated calls put every element in that same cell.
            Thickness margin = new Thickness(0, 5, 0, 10);
            extraContent.Margin = margin;
            _grid.Children.Add(extraContent);
            Grid.SetColumn(extraContent, 1);
            Grid.SetRow(extraContent, 1);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void DetailsButton_Click(object sender, RoutedEventArgs e)
        {
            // DetailsButton.IsDefault serves as the expand state, with true meaning collapsed.
            // Expanding shows the log row, switches the label to the "less" text, clears the
            // document and prints it again. Collapsing hides both panes and restores the "more"
            // label and IsDefault. _detailsGrid stays hidden if neither the client flag nor an
            // exception is present.
            if (DetailsButton.IsDefault)
            {
                LogGrid.Visibility = Visibility.Visible;
                DetailsButton.Content = UiUtilsResources.DETAILS_BUTTON_LESS;
                DetailsButton.IsDefault = false;

                BlockCollection content = DocumentContent;
                // Clearing first keeps repeated expand and collapse cycles from adding duplicate
                // paragraphs.
                content.Clear();

                if (ClientException)
                {
                    _detailsGrid.Visibility = Visibility.Visible;
                    PrintDetailedClientMessage(content);
                }
                // This is a separate if, not an else-if, so a client message that carries a server
                // exception prints both, with the message fields first.
                if (ServerException != null)
                {
                    _detailsGrid.Visibility = Visibility.Visible;
                    PrintException(ServerException, content);
                }
            }
            else
            {
                _detailsGrid.Visibility = Visibility.Collapsed;
                LogGrid.Visibility = Visibility.Collapsed;
                DetailsButton.Content = UiUtilsResources.DETAILS_BUTTON_MORE;
                DetailsButton.IsDefault = true;
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            _detailsGrid.Visibility = Visibility.Collapsed;
            LogGrid.Visibility = Visibility.Collapsed;
        }

        private void LogFile_Click(object sender, RoutedEventArgs e)
        {
            // Saves the logs, then traces the click's event args at Info level.
            SaveLogFiles.SaveLogs(sender, e, true);
            RTCTrace.Msg(TraceLevel.Info, e);
        }

        private void URLClicked(object sender, RoutedEventArgs e)
        {
            ProductHelpUtil.ShowRTCHelp(MessageActionURL);
        }

        private void OpenLogFile(LogFileProvider provider)
        {
            // Does nothing when the provider or its log file path is null.
            if (provider != null && provider.LogFilePath != null)
            {
                Shell32.OpenFile(provider.LogFilePath);
            }
        }

        private static Run NewBoldRun(string text)
        {
            return new Run(text) {FontWeight = FontWeights.Bold};
        }

        /// <summary>
        /// The title is always a bold run. The content goes on the following line only when it is
        /// non-empty, so passing String.Empty gives a heading-only paragraph, as the
        /// inner-exception header does.
        /// </summary>
        private static Paragraph NewParagraph(string title, string content)
        {
            Paragraph paragraph = new Paragraph();

            paragraph.Inlines.Add(NewBoldRun(title));
            if (!String.IsNullOrEmpty(content))
            {
                paragraph.Inlines.Add(new Run("\n"));
                paragraph.Inlines.Add(new Run(content));
            }

            return paragraph;
        }

        private void PrintDetailedClientMessage(BlockCollection content)
        {
            // The ID paragraph uses the ID as its bold heading and the raw Message, without the
            // prefix, as its body.
            if (MessageId != null && _message.Text != null)
            {
                content.Add(NewParagraph(MessageId, Message));
            }
            if (MessageAction != null)
            {
                content.Add(NewParagraph(UiUtilsResources.USER_ACTION, MessageAction));

                // A help-link paragraph follows the user action only when a help page other than
                // NONE is set, and clicking the link opens that page through URLClicked.
                if (MessageActionURL != ProductHelpUtil.HelpPage.NONE)
                {
                    TextBlock b = new TextBlock();
                    Paragraph par = new Paragraph();
                    Hyperlink hyperlink = new Hyperlink(new Run(UiUtilsResources.HELP));
                    hyperlink.Click += URLClicked;
                    par.Inlines.Add(UiUtilsResources.USER_ACTION_READ_LINK);
                    par.Inlines.Add(" ");
                    par.Inlines.Add(hyperlink);
                    content.Add(par);

                }
            }
            if (MessageExplanation != null)
            {
                content.Add(NewParagraph(UiUtilsResources.USER_EXPLANATION, MessageExplanation));
            }
        }

        private static void PrintException(Exception exception, BlockCollection content)
        {
            // Every exception block starts with the type's full name and its message, each as a
            // titled paragraph.
            content.Add(
                NewParagraph(UiUtilsResources.ErrorInformationDialog_section_exception_type, exception.GetType().FullName));
            content.Add(
                NewParagraph(UiUtilsResources.ErrorInformationDialog_section_exception_message, exception.Message));

            if (exception is CoreException)
            {
                ExceptionDetail[] details = ((CoreException) exception).Details;
                if (details != null)
                {
                    foreach (ExceptionDetail detail in details)
                    {
                        // Details whose header equals the remote stack trace label are left out;
                        // every other detail header is passed through the section format string.
                        if (detail.Header != UiUtilsResources.REMOTE_STACK_TRACE)
                        {
                            content.Add(NewParagraph(
                                String.Format(UiUtilsResources.ErrorInformationDialog_section_format, detail.Header),
                                detail.Description));
                        }
                    }
                }
            }

            // Only CoreException inner exceptions recurse, each getting a header paragraph
            // followed by the same type, message and details block. Any other inner exception is
            // printed whole with ToString, which includes its stack trace and any nested inner
            // exceptions. For example, a CoreException wrapping a CoreException wrapping an
            // IOException gives two full blocks, then the IOException text under an
            // inner-exception heading.
            Exception innerException = exception.InnerException;
            if (innerException != null)
            {
                if (innerException is CoreException)
                {
                    // it was already localized by the code on the server, so use as is
                    content.Add(
                        NewParagraph(UiUtilsResources.ErrorInformationDialog_section_inner_exception, String.Empty));
                    PrintException(innerException, content);
                }
                else
                {
                    content.Add(NewParagraph(UiUtilsResources.ErrorInformationDialog_section_inner_exception,
                        innerException.ToString()));
                }
            }
        }


    }
}
