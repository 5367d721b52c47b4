/*
 * Builds web-client URLs for a user, a team area or a project area, and hands them to the current
 * web client UI provider to open. Each public Open method calls one private builder. The wrapper
 * builders fill a format template with the wrapper's repository URL and item ids. The project
 * builder joins the repository URI, "web/projects/" and the escaped area name. Each builder
 * returns null for null input, and that null is passed on to OpenWebURL.
 */
using System;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.repository.service;

namespace com.ibm.team.process.ui.utils
{
    public class WebUtil
    {
        /// <summary>
        /// No separator is inserted between {0} and "web#", so the repository URL is joined
        /// directly to the fragment path.
        /// </summary>
        private static readonly string USER_EDITOR_OPEN_URI = "{0}web#action=com.ibm.team.repository.editUser&itemId={1}"; //$NON-NLS-0$
        private static readonly string TEAM_AREA_OPEN_URI = "{0}web#action=com.ibm.team.process.editTeamArea&itemId={1}&projectAreaItemId={2}"; //$NON-NLS-0$

        public static void OpenUserEditor(ContributorWrapper wrapper)
        {
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(GetUserEditorURI(wrapper));
        }

        public static void OpenTeamAreaEditor(TeamAreaWrapper wrapper)
        {
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(GetTeamAreaURI(wrapper));
        }

        public static void OpenProjectInWebUI(com.ibm.team.process.common.ProjectAreaWorkingCopy paCopy)
        {
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(GetProjectURI(paCopy));
        }

        private static string GetTeamAreaURI(TeamAreaWrapper wrapper)
        {
            if (wrapper != null)
                return string.Format(TEAM_AREA_OPEN_URI, wrapper.RepositoryURL, wrapper.ItemId, wrapper.ParentProjectId);

            return null;
        }

        private static string GetUserEditorURI(ContributorWrapper wrapper)
        {
            if (wrapper != null)
                return string.Format(USER_EDITOR_OPEN_URI, wrapper.RepositoryURL, wrapper.ItemId);

            return null;
        }

        private static string GetProjectURI(com.ibm.team.process.common.ProjectAreaWorkingCopy pArea)
        {
            string projPath = null;
            if (pArea != null)
            {
                projPath = pArea.Parent.ConnectionInfo.RepositoryURI;
                // A repository URI that does not end in "/" gains one here, so "web/projects/" is
                // always joined with exactly one slash.
                if (!projPath.EndsWith("/")) //$NON-NLS-0$
                {
                    projPath = projPath + "/"; //$NON-NLS-0$
                }
                // Escaping turns a name such as "My Project" into "My%20Project". A null name
                // stays null, and concatenation treats it as empty, giving a path ending in
                // "web/projects/".
                string encodedName = pArea.DTO.Name != null ? Uri.EscapeDataString(pArea.DTO.Name) : pArea.DTO.Name;
                projPath = projPath + "web/projects/" + encodedName; //$NON-NLS-0$
            }
            return projPath;
        }
    }
}
