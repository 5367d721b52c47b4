/*
 * Holds the GUID strings for the text marker package and its command set, and parses the command
 * set string once into a Guid value.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.ui.annotation
{
    internal static class GuidList
    {
        // Cmd set for the menu that we built

        public const string guidTextMarkerPkgString = "e9e257ab-a25b-4119-92a4-71d449f6bb3b";
        public const string guidTextMarkerCmdSetString = "f79a1d09-a9da-4d61-affa-b6ea2da17656";

        public static readonly Guid guidTextMarkerCmdSet = new Guid(guidTextMarkerCmdSetString);
    };
}
