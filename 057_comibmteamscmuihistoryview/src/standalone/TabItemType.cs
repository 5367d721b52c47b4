using System.Windows;
using com.ibm.team.jface.app;
using com.ibm.team.scm.ui.utils;
using com.ibm.team.scm.common.dto;
using com.ibm.team.jface;
using com.ibm.team.process.common;
using com.ibm.team.repository.common.model;
using com.ibm.team.process.common.advice;
using com.ibm.team.repository.client;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.ui.historyview.view.webbrowser;

namespace com.ibm.team.scm.ui.historyview.standalone
{
    /// <summary>
    /// Backed by uint with implicit values, so HISTORY is 0 and PROPERTIES is 1. Reordering the
    /// members changes those numbers.
    /// </summary>
    public enum TabItemType : uint
    {
        HISTORY, PROPERTIES
    }
}
