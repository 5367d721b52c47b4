/*
 * Two handlers with event-handler signatures, one receiving SubFilterArgs and the other plain
 * EventArgs.
 */
using com.ibm.team.filesystem.ui.uiutil;
using System;

namespace com.ibm.team.filesystem.ui
{
    public interface IPCFilterInterface
    {
        void FilterItem_ContributeFilter(object sender, SubFilterArgs e);
        void FilterItem_CompareItem(object sender, EventArgs e);
    }
}
