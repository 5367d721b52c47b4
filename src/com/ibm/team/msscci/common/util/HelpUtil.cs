/*
 * Opens fixed help, forum and bug-report pages by handing each address to the current web client
 * UI provider.
 */
using System;
using com.ibm.team.process.ui;
using com.ibm.team.RTC.NET.diagnostic;
using Microsoft.Win32;

namespace com.ibm.team.msscci.common.util
{
  public static class  HelpUtil
  {
    const string MainHelp = "http://docs.example/help/topic/scm/topics/msscci_overview.html";
    const string PCHelpLink = "http://docs.example/help";
    const string ForumLink = "https://community.example/forums/index.php?c=2";
    const string FileBugLink = "https://community.example/web/projects/tracker#action=newWorkItem";

    public static void ShowMainHelpPage()
    {
      ShowHelp(MainHelp);
    }
    public static void ShowForumPage()
    {
      ShowHelp(ForumLink);
    }

    public static void ShowFileBugPage()
    {
      ShowHelp(FileBugLink);
    }

    public static void ShowPCHelp()
    {
        ShowHelp( PCHelpLink );
    }

    /// <summary>
    /// Any exception from the provider is traced and swallowed, so a failed page open never
    /// propagates to the caller of these methods.
    /// </summary>
    private static void ShowHelp(string url)
    {
      try
      {
        WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(url);
      }
      catch (Exception e)
      {
        RTCTrace.Exception(e);
      }

    }
  }
}
