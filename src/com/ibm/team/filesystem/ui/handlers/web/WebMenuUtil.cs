/*
 * Extracts change set and workspace item IDs from web link strings, either from query tokens or
 * from a change set resource path followed by an optional query.
 */
namespace com.ibm.team.filesystem.ui.handlers.web
{
  public class WebMenuUtil
  {
    private const string CS_TOKEN = "changeSetItemId";
    private const string WS_TOKEN = "workspaceItemId";

    private const string SCM_CS_SERVICE = "resource/itemOid/com.ibm.team.scm.ChangeSet/";
    private const string SCM_WS_TOKEN = "workspace";

    /// <summary>
    /// Scans the '&amp;'-separated tokens and drops the character after each token name, e.g.
    /// "changeSetItemId=X1&amp;workspaceItemId=W1" gives X1 and W1. It stops as soon as both are
    /// found.
    /// </summary>
    internal static void GetParametersFromURI(string href, out string changeSetID, out string workspaceID)
    {
      changeSetID = null;
      workspaceID = null;

      if (string.IsNullOrEmpty(href))
      {
        return;
      }

      string[] parameters = href.Split('&');

      foreach (string tok in parameters)
      {
        if (tok.StartsWith(CS_TOKEN) && tok.Length > CS_TOKEN.Length)
        {
          changeSetID = tok.Substring(CS_TOKEN.Length + 1);
        }
        else if (tok.StartsWith(WS_TOKEN) && tok.Length > WS_TOKEN.Length)
        {
          workspaceID = tok.Substring(WS_TOKEN.Length + 1);
        }

        if (!string.IsNullOrEmpty(changeSetID) && !string.IsNullOrEmpty(workspaceID))
        {
          return;
        }
      }
    }

    public static void GetParametersFromURL(string url, out string changeSetID, out string workspaceID)
    {
      changeSetID = null;
      workspaceID = null;

      if (string.IsNullOrEmpty(url))
      {
        return;
      }

      // E.g. ".../resource/itemOid/com.ibm.team.scm.ChangeSet/X1?workspace=W1" gives changeSetID
      // X1 from between the path and "?", then W1 from the query.
      int index = url.IndexOf(SCM_CS_SERVICE);
      int end = url.IndexOf("?");
      if (index != -1 && end != -1)
      {
        int length = end - (index + SCM_CS_SERVICE.Length);
        changeSetID = url.Substring(index + SCM_CS_SERVICE.Length, length);
      }
      else if (end == -1 && index != -1 && url.Length > index)
      {
        changeSetID = url.Substring(index + SCM_CS_SERVICE.Length);
        
        // No workspace ID is available in URL ATM
        return;
      }

      // When the resource path is absent, the whole URL is scanned for a workspace token, and
      // changeSetID stays null.
      string[] parameters = (end != -1 ? url.Substring(end + 1) : url).Split('&');

      foreach (string tok in parameters)
      {
        // Matches any token that starts with "workspace". Only the query after the "?" is
        // split when there is one.
        if (tok.StartsWith(SCM_WS_TOKEN) && tok.Length > SCM_WS_TOKEN.Length)
        {
          workspaceID = tok.Substring(SCM_WS_TOKEN.Length + 1);
        }
        
        if (!string.IsNullOrEmpty(workspaceID))
        {
          return;
        }
      }
    }
  }
}
