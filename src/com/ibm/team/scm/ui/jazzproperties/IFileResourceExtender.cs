/*
 * Declares a COM-visible interface that exposes the file properties of a resource.
 */
using System.Runtime.InteropServices;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.ui.resources;

using FilesystemClient = com.ibm.team.filesystem.client.operations;

namespace com.ibm.team.scm.ui.jazzproperties
{
    /// <summary>
    /// A dual interface can be called both by late binding through IDispatch and directly through
    /// its vtable.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IFileResourceExtender
    {
        FileProperties FileProperties { get; }
    }
}
