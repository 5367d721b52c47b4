using System.Collections;
using System.Collections.Generic;
using System.IO;

using Microsoft.VisualStudio.Shell.Interop;

using com.ibm.team.scm.common;

namespace com.ibm.team.filesystem.client {
  /// <summary>
  ///	 IScmFunctions is an interface that should provide the bridge to
  ///    access specific ichange scc provider functions.
  /// </summary>
  public interface IScmFunctions {
    /// <summary>
    /// Get a list of the projects controlled by Jazz SCM
    /// </summary>
    /// <returns>IList<IVsSccProject2>, empty list if none</returns>
    /// <remarks>Editor load and Command Invokation specific</remarks>
    IList<IVsSccProject2> GetLoadedControllableProjects();

    /// <summary>
    /// Gets the files for a node in a IVSHierarchy
    /// </summary>
    /// <param name="hier"></param>
    /// <param name="itemid"></param>
    /// <returns></returns>
    IList<string> GetNodeFiles(IVsHierarchy hier, uint itemid);

    /// <summary>
    /// Gets the solution file name
    /// </summary>
    /// <returns></returns>
    string GetSolutionFileName();

    /// <summary>
    /// Gets the solution directory
    /// </summary>
    /// <returns></returns>
    string GetSolutionDirectory();

    /// <summary>
    /// Get the Project File Name for the specified project
    /// </summary>
    /// <param name="pscp2Project"></param>
    /// <param name="checkExists">Check that the file exists before returning it</param>
    /// <returns></returns>
    string GetProjectFileName(IVsSccProject2 pscp2Project, bool checkExists);

    /// <summary>
    /// Get the Project File Name for the specified project
    /// </summary>
    /// <param name="pscp2Project"></param>
    /// <returns></returns>
    string GetProjectFileName(IVsSccProject2 pscp2Project);

    /// <summary>
    /// Get the Project File Name for the specified project
    /// </summary>
    /// <param name="hierProject"></param>
    /// <param name="checkExists">Check that the file exists before returning it</param>
    /// <returns></returns>
    string GetProjectFileName(IVsHierarchy hierProject, bool checkExists);

    /// <summary>
    /// Get the Project File Name for the specified project,.
    /// This selection is always true now until the bug is fixed that says sometimes GetMkDocument on project is NULL
    /// </summary>
    /// <param name="hierProject"></param>
    /// <returns></returns>
    string GetProjectFileName(IVsHierarchy hierProject);

    /// <summary>
    /// Get the project files associated with the controllable project (includes dependent projects)
    /// </summary>
    /// <returns>IList strings of filenames</returns>
    IList<string> GetProjectFiles(IVsSccProject2 pscp2Project);

    /// <summary>
    /// Get the project files associated with the controllable project (includes dependent projects)
    /// </summary>
    /// <returns>IList strings of filenames</returns>
    IList<string> GetProjectFiles(IVsSccProject2 project, uint startItemId);

    /// <summary>
    /// We need to know if we're inside the IDE for certain behavior.  Basically, this is a flag that 
    /// we have to add projects ourselves if there is a persisted solution, or if we've got an existing negotiation 
    /// with SccManager.  Namely, when we've got an existing negotiation with SccManager, we don't try to add projects
    /// through the Sln.RegisterSccProject mechanism, which optimizes out a lot of unnecessary GUI hanging.
    /// </summary>
    /// <returns></returns>
    bool InCommandLineMode();

    /// <summary>
    /// This method handles checking to see if a project is a solution folder 
    /// </summary>
    /// <param name="pHier"></param>
    /// <returns>bool true if this is a solution folder</returns>
    bool IsSolutionFolderProject(IVsHierarchy pHier);

    /// <summary>
    /// Get all of the solution folders
    /// </summary>
    /// <returns></returns>
    Hashtable GetSolutionFoldersEnum();

    /// <summary>
    /// Get the options from the project (this is a singleton, but each project can have different values)
    /// </summary>
    /// <returns></returns>
    ISccProviderOptions GetSccProviderOptions();

    /// <summary>
    /// Get the Checkin Options from the Project
    /// </summary>
    /// <returns></returns>
    ICheckinOptions GetCheckinOptions();

    /// <summary>
    /// Get the ExternalComapre options from the project
    /// </summary>
    /// <returns></returns>
    IExternalCompareOptions GetExternalCompareOptions();

    /// <summary>
    /// Adding projects to source control hangs VS 2005 for a while,
    /// even if done asycnronously.  This is a background thread routine
    /// to iterate through a map of projects and solution folders and add
    /// them to source control
    /// </summary>
    /// <param name="hierarchyMap"></param>
    void AddProjectsToSourceControl(Hashtable hierarchyMap);

    /// <summary>
    /// Get the controlled projects that contain a resource
    /// </summary>
    /// <param name="resource"></param>
    /// <returns></returns>
    IList<IVsHierarchy> GetControlledProjectsContainingFile(string resource);

    /// <summary>
    /// Get the controlled projects that contain a resource
    /// </summary>
    /// <param name="resource"></param>
    /// <returns></returns>
    IList<VSITEMSELECTION> GetControlledProjectsInfoContainingFile(string resource);

    /// <summary>
    /// This method quickly looks at the stack trace to see if SCC files were modified in the editor.
    /// Specifically, we look for a "DTE.DTE80.Events" parent which would denote a Document Changed call.  
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    bool IsScmOperationInvokedFromEditor(out string fileName);
  }
}
