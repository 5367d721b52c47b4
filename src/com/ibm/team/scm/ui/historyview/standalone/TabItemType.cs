/*
 * Names the standalone view's two tab kinds, history and properties, stored as unsigned integers,
 * with HISTORY equal to 0.
 */
using System.Windows;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.scm.ui.historyview.view;

namespace com.ibm.team.scm.ui.historyview.standalone
{
    public enum TabItemType : uint
    {
        HISTORY, PROPERTIES
    }
}
