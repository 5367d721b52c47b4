/*
 * Declares a delegate type for wrapping an operation as a callable with no arguments and no
 * result.
 */
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.operationrunner;
using System.Windows;
using System.Windows.Forms;
using com.ibm.team.scm.ui.historyview.view;

namespace com.ibm.team.scm.ui.historyview.standalone
{
    public delegate void RunOpDelegate();
}
