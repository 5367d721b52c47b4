/*
 * Wraps the Accept_Menu resource string from FilesystemUIResources in a static read-only property
 * of a plain class that holds no fields.
 */
using com.ibm.team.filesystem.ui.resources;
using System.Windows.Controls;
using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.repository.client;
using com.ibm.team.filesystem.rest.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.scm.client;
using Path = System.IO.Path;
using com.ibm.team.filesystem.rest.client.resource;
using System.IO;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.json;
using com.ibm.team.repository.common;

namespace com.ibm.team.filesystem.ui.util
{
    /// <summary>
    /// Has only a static member, so callers read the property from the type and never need an
    /// instance.
    /// </summary>
    public class FilesystemUIResourceConstants
    {
        /// <summary>
        /// Read-only, since it has no setter; the value is never cached here, so a change in the
        /// resource is seen on the next read.
        /// </summary>
        public static string AcceptMenu
        {
            get
            {
               // Exposed as a property so it can be bound by name, reading the localized string
               // each time.
               return FilesystemUIResources.Accept_Menu;
            }
        }
    }
}
