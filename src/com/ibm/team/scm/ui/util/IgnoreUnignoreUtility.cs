/*
 * Handles ignoring and unignoring files in a shared sandbox, and rebuilds .jazzignore files from a
 * set of patterns. Ignore shows a window first to collect new patterns. It then fetches the share
 * directory's properties and applies the patterns only if the repository is logged in and pending
 * changes are confirmed. Unignore does the property lookup and login check first, and only then
 * shows the window listing rules to remove. CreateIgnoreFiles groups patterns by the directory
 * that should hold them and writes one .jazzignore per existing directory, then deletes every
 * other .jazzignore under the share roots. GetText formats each pattern set in the
 * continuation-line layout that the header describes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.rest.client.ignores;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.filesystem.client;
using System.Windows.Threading;
using com.ibm.team.repository.common;
using System.IO;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wpf;
using System.Collections;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.common.exceptions;

namespace com.ibm.team.scm.ui.util
{
    public class IgnoreUnignoreUtility
    {
        /// <summary>
        /// This one name is used both for the files that are written and for the search that finds
        /// stale ones.
        /// </summary>
        private const String JAZZIGNORE_FILE = ".jazzignore";
        /// <summary>
        /// Every generated file starts with this header. It ends with a blank line, so the
        /// core.ignore.recursive line follows it directly.
        /// </summary>
        public const String GLOBAL_TEXT =
             "### Jazz Ignore 0\n"
           + "# Ignored files and folders will not be committed, but may be modified during \n"
           + "# accept or update.  \n"
           + "# - Ignore properties should contain a space separated list of filename patterns.  \n"
           + "# - Each pattern is case sensitive and surrounded by braces ('{' and '}').  \n"
           + "# - \"*\" matches zero or more characters.  \n"
           + "# - \"?\" matches a single character.  \n"
           + "# - The pattern list may be split across lines by ending the line with a \n"
           + "#     backslash and starting the next line with a tab.  \n"
           + "# - Patterns in core.ignore prevent matching resources in the same \n" 
           + "#     directory from being committed.  \n"
           + "# - Patterns in core.ignore.recursive matching resources in the current \n"
           + "#     directory and all subdirectories from being committed.  \n"
           + "# - The default value of core.ignore.recursive is *.class \n"
           + "# - The default value for core.ignore is bin \n"
           + "# \n"
           + "# To ignore shell scripts and hidden files in this subtree: \n"
           + "#     e.g: core.ignore.recursive = {*.sh} {\\.*} \n"
           + "# \n"
           + "# To ignore resources named 'bin' in the current directory (but allow \n"           
           + "#  them in any sub directorybelow): \n"
           + "#     e.g: core.ignore = {bin} \n"      
           + "# \n"
           + "# NOTE: modifying ignore files will not change the ignore status of \n"
           + "#     Eclipse derived resources.\n\n";
        
        public static void Ignore(String sandbox, String sharedir, IList<String> selectedFiles)
        {
           
			// The window takes an array, so the selection is copied into one of the same length.
			String[] currentFile = new String[selectedFiles.Count];
			selectedFiles.CopyTo(currentFile, 0);	
               
            IgnoreListWindow win = new IgnoreListWindow(sandbox, sharedir, currentFile);
            WPFUtil.ParentToWin32Window(win);
            WPFUtil.ShowModalDialog(win);
            // DialogResult is a nullable bool, so only an explicit true continues. Cancelling or
            // closing the window changes nothing.
            if (win.DialogResult == true)
            {
                // The patterns and files are read from the window here, so the asynchronous
                // callback below can still use them after the window is gone.
                IList<Pattern> ignorePatterns = win.NewPatterns;
                IList<String> ignoreFiles = win.IgnoredFiles;
                                            
                ProgressMonitorDialog progressDialog = new ProgressMonitorDialog(null, SCMUILibraryResources.IGNORE);
                OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO> getRepositoryURIOperation = new OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>(progressDialog);
                getRepositoryURIOperation.Run(
                    FilesystemUtil.DoGetResourceProperties, new FilesystemUtil.GetResourcePropertiesArgs(sandbox, sharedir),
                    delegate(FilesystemUtil.GetResourcePropertiesArgs args, ResourcePropertiesDTO properties, bool isCancelled, Exception error)
                    {
                        if (isCancelled)
                        {
                            return;
                        }
                        if (error != null)
                        {
                            if (error is WorkspaceOutofSyncException) {
                                FilesystemUtil.WarnOutOfSyncWorkspaces(error as WorkspaceOutofSyncException);
                            } else {
                               ExceptionHandler.Handle(SCMUILibraryResources.IGNORE, SCMUILibraryResources.ERROR_RESOURCE_PROPERTIES, error);
                            }
                            return;
                        }
                        if (properties.Shared)
                        {
                            String repoUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(properties.Share.RepositoryId);
                            ITeamRepository repo = RepositoryConnectionUtils.ValidateRepositoryConnection(Dispatcher.CurrentDispatcher, repoUrl);
                            // If the validated repository is not logged in, the ignore is skipped
                            // without any message.
                            if (CommonLoginUtils.IsRepoLoggedIn(repo))
                            {
                                // The user confirms pending changes for the files about to be
                                // ignored. Declining stops before any pattern is written.
                                if (!PreferencesUtil.ConfirmPendingChanges(ignoreFiles))
                                {
                                    return;
                                }

                                // The share's context item id and the repository URL go with the
                                // patterns to the ignore operation.
                                String contextItemId = properties.Share.ContextItemId;
                                FilesystemUtil.IgnoreWithProgress(sandbox, repoUrl, contextItemId, ignorePatterns);
                            }
                        }
                    }
                );
            }

        }

        /// <summary>
        /// The order differs from Ignore: the window appears only after the properties lookup
        /// succeeds and the repository is logged in. If either fails, no dialog is shown.
        /// </summary>
        public static void Unignore(String sandbox, String shareDir, IList<String> selectedFiles)
        {
            ProgressMonitorDialog progressDialog = new ProgressMonitorDialog(null, SCMUILibraryResources.UPDATING_IGNORES);
            OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO> getRepositoryURIOperation = new OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>(progressDialog);
            getRepositoryURIOperation.Run(
                FilesystemUtil.DoGetResourceProperties, new FilesystemUtil.GetResourcePropertiesArgs(sandbox, shareDir),
                delegate(FilesystemUtil.GetResourcePropertiesArgs args, ResourcePropertiesDTO properties, bool isCancelled, Exception error)
                {
                    if (isCancelled)
                    {
                        return;
                    }
                    if (error != null)
                    {
                        if (error is WorkspaceOutofSyncException) {
                            FilesystemUtil.WarnOutOfSyncWorkspaces(error as WorkspaceOutofSyncException);
                        } else {
                            ExceptionHandler.Handle(SCMUILibraryResources.IGNORE, SCMUILibraryResources.ERROR_RESOURCE_PROPERTIES, error);
                        }
                        return;
                    }
                    if (properties.Shared)
                    {
                        String repoUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(properties.Share.RepositoryId);
                        ITeamRepository repo = RepositoryConnectionUtils.ValidateRepositoryConnection(Dispatcher.CurrentDispatcher, repoUrl);
                        if (CommonLoginUtils.IsRepoLoggedIn(repo))
                        {
                   			String[] currentFile = new String[selectedFiles.Count];
							selectedFiles.CopyTo(currentFile, 0);			
                            UnIgnoreListWindow win = new UnIgnoreListWindow(sandbox, shareDir, currentFile);
                            //hook the modal dialog to the shell
                            WPFUtil.ParentToWin32Window(win);
                            WPFUtil.ShowModalDialog(win);
                            if (win.DialogResult == true)
                            {
                                IList<JazzIgnoreRuleDTO> ruleList = win.IgnoreRuleList;
                                // An empty rule list, such as the user confirming with nothing
                                // chosen, does no work.
                                if (ruleList.Count > 0)
                                {
                                    // The original selectedFiles list is passed here, not the
                                    // array copy made for the window.
                                    FilesystemUtil.UnIgnoreWithProgress(sandbox, selectedFiles, ruleList);
                                }
                            }                        
                        }
                    }
                }
            );
        }

        /// <summary>
        /// Builds a Hashtable that maps each target directory to an ArrayList of its patterns. It
        /// writes one .jazzignore per directory that still exists. It then removes .jazzignore
        /// files in directories that are not keys of that table.
        /// </summary>
        public static void CreateIgnoreFiles(List<Pattern> patterns, IList<string> listOfShareRoots)
        {
            //compute all the ignore locations from the patterns
            Hashtable dirsMap = new Hashtable();
            foreach (Pattern pattern in patterns)
            {
                String location = pattern.Directory;
                // A project-global pattern moves up to a share root that contains its directory.
                // If several roots match, the last one in the list wins. If none matches, the
                // pattern stays in its own directory.
                if (pattern.Scope == "project-global")
                {
                    foreach (string shareRoot in listOfShareRoots)
                    {
                        if (ResilientPath.IsSameOrChildOf(pattern.Directory, shareRoot))
                        {
                            location = shareRoot;
                        }
                    }
                }
                // Paths that ResilientPath.Equals treats as equal are merged into the first key
                // already stored. This keeps two spellings of one directory from becoming two
                // buckets and two files.
                foreach (String testLocation in dirsMap.Keys)
                {
                    if (ResilientPath.Equals(testLocation, location))
                    {
                        location = testLocation;
                        break;
                    }                
                }
                if (! dirsMap.Contains(location))
                {
                    dirsMap[location] = new ArrayList();
                }
                ((ArrayList) dirsMap[location]).Add(pattern);
            }
            //for each location compute set of singleInDir patterns and set of recursive patterns
            //delete all the .jazzignore files under the share roots
            //write out the new one since patterns can be shifted between .jazzignore files
            //but it must be ok to delete a .jazzignore file in one directory
            //and write out a .jazzignore file in a parent directory
            //also, we need to write out files that are all inclusive since
            //a .jazzignore that ignores everything turns into a file that ignores nothing when
            //there are no more ignore patterns because we err on the side of not ignore versioned
            //resources.
            /* example
             * JAZZ_GLOBAL_TEXT + "core.ignore.recursive={*.class} {\.*} {CVS}\n" core.ignore={bin}
             */ 
            foreach(string dirPath in dirsMap.Keys)
            {
                // Directories that no longer exist get no file written.
                if (!ResilientPath.Exists(dirPath))
                {
                    continue;
                }
                String ignoreText = GLOBAL_TEXT;
                ArrayList listOfPatterns = (ArrayList) dirsMap[dirPath];
                HashSet<String> singleInDirPatterns = new HashSet<String>();
                HashSet<String> recursivePatterns = new HashSet<String>();

                foreach (Pattern pattern in listOfPatterns)
                {
                    // Scopes "project-global" and "directory-recursive" go to
                    // core.ignore.recursive. Every other scope value goes to core.ignore. The sets
                    // also drop duplicate names within a directory.
                    if (pattern.Scope == "project-global" ||
                        pattern.Scope == "directory-recursive")
                    {
                        recursivePatterns.Add(pattern.Name);
                    }
                    else
                    {
                        singleInDirPatterns.Add(pattern.Name);
                    }
                }
                // For example, with recursive {*.class} and single {bin}, the text after the
                // header is: "core.ignore.recursive= \", a line "\t{*.class} ", a blank line,
                // "core.ignore= \", and a line "\t{bin} ". An empty set leaves only the keyword
                // followed by a space.
                String recursiveKeyword = "core.ignore.recursive=";
                //add the recursive patterns
                ignoreText += recursiveKeyword;
                ignoreText += GetText(recursivePatterns);

                ignoreText += "\n\n"; //for readability

                //add the single in dir patterns
                String singleInDirKeyword = "core.ignore=";
                ignoreText += singleInDirKeyword;
                ignoreText += GetText(singleInDirPatterns);
                //write out the file
                using (StreamWriter outStream = new StreamWriter(ResilientPath.Combine(dirPath, JAZZIGNORE_FILE)))
                {
                    // Each line except the last is written with WriteLine, so line endings come
                    // from the writer's NewLine rather than the "\n" in the text. The path-only
                    // StreamWriter constructor replaces any existing file.
                    StringReader reader = new StringReader(ignoreText);
                    //using the StringReader makes it possible to avoid creating a \n at the
                    //end of the file, which adds an extra line
                    for (String s = reader.ReadLine(), tempString = null; s != null; s = tempString)
                    {                    
                        tempString = reader.ReadLine();
                        if (tempString != null)
                        {
                            outStream.WriteLine(s);
                        }
                        else
                        {
                            outStream.Write(s);
                        }
                    }
                }
            }
            //clear out the old .jazzignore files
            foreach(string shareRoot in listOfShareRoots)
            {
                // The search covers the whole tree under each share root, including the files that
                // were just written.
                string[] children = Directory.GetFiles(shareRoot, JAZZIGNORE_FILE, SearchOption.AllDirectories);
                foreach (string ignoreFilePath in children)
                {
                    string childDirectory = ResilientPath.GetDirectoryName(ignoreFilePath);
                    //see if the child is a file in a place not covered by one of the dirsMap elements
                    foreach(string testLocation in dirsMap.Keys)
                    {
                        if (ResilientPath.Equals(testLocation, childDirectory))
                        {
                            // The found file's directory is mapped to the matching key, so the
                            // Contains check below uses the same spelling as the table.
                            childDirectory = testLocation;break;
                        }
                    }
                    // A .jazzignore is deleted only when its directory got no patterns. This lets
                    // patterns move from a child's file up to a parent's file.
                    if (!dirsMap.Contains(childDirectory))
                    {
                        File.Delete(ignoreFilePath);
                    }
                }
            }
        }
 
        /// <summary>
        /// Each pattern is preceded by a space, a backslash and a newline, then written
        /// tab-indented in braces. The result always ends with one trailing space, so an empty set
        /// returns just " ". Pattern order follows HashSet enumeration, which is not guaranteed.
        /// </summary>
        private static String GetText(HashSet<String> list)
        {
            String textOfPatterns = String.Empty;
            if (list.Count > 0)
            {
                foreach (string item in list)
                {
                    textOfPatterns += " \\\n";
                    textOfPatterns += "\t{" + item + "}";
                }
            }
            textOfPatterns += " ";
            return textOfPatterns;
        }
    }
}
