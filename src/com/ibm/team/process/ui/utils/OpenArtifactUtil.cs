/*
 * Opens a link by first offering it to the registered URL listeners and falling back to the web
 * client provider's browser opener when no listener handles it. An empty URL does nothing, and any
 * exception is only traced at Error level.
 */
using System;
using System.Diagnostics;
using System.Windows;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui.registry;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.utils
{
    public class OpenArtifactUtil
    {
        public static void OpenArtifact(DependencyObject dObj, string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                try
                {
                    bool handled = OpenUrlListenerRegistry.DefaultInstance.NotifyListeners(dObj, url);
                    if (!handled)
                    {
                        // Attempt to open as Web URL
                        WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(url);
                    }
                }
                catch (System.Exception exc)
                {
                    RTCTrace.Msg(TraceLevel.Error, exc.Message);
                }
            }
        }       
    }
}
