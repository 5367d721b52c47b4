/*
 * Declares the event handler delegate for opening a document, following the .NET event pattern of
 * a sender plus an arguments object.
 */
using System.Windows;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.historyview;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.ui.historyview.standalone;
using com.ibm.team.process.client;
using System.Windows.Forms;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxResult = System.Windows.MessageBoxResult;
using MessageBoxButton = System.Windows.MessageBoxButton;

namespace com.ibm.team.scm.ui.historyview.standalone
{
    /// <summary>
    /// Any method with this signature can subscribe, and a multicast invocation calls each
    /// subscriber in the order it was added.
    /// </summary>
    public delegate void OpenDocumentHandler(object sender, DocumentArgs args);
}
