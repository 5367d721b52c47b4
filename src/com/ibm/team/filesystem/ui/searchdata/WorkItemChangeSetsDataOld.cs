/*
 * Declares an empty public class with no base type, fields or methods.
 */
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.wizards;

using com.ibm.team.filesystem.ui.resources;


namespace com.ibm.team.filesystem.ui.searchdata {
    public class WorkItemChangeSetsDataOld {
    }
}
