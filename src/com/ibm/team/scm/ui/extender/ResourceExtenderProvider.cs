using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Controls;

using Microsoft.VisualStudio.Shell.Interop;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.jazzproperties;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.itemssources;

using com.ibm.team.foundation.core.io;

using EnvDTE;


using com.ibm.team.filesystem.client;


using Microsoft.VisualStudio.Shell;


namespace com.ibm.team.scm.ui.extender
{
    /// <summary>
    /// This class is critical to the extender function for any of the project versions.
    /// It remains registered throughout a session to provide the extender facility for samples view folders and files (ExtenderCATID)
    /// RTC/VS.Net will fire a series of calls:
    ///    CanExtend (if yes)
    ///    ExtenderContructor - Creates the Extender object
    ///    ExtenderNames - Asks for each extender name
    ///    GetExtender - Asks for the specific extender by name - returns the extender.
    ///    GetProperties - Extender asks for the properties of the attached file/folder
    /// </summary>
    public class ResourceExtenderProvider : EnvDTE.IExtenderProvider
    {
        private static string extenderName = "ResourceExtender";

        /// <summary>
        /// These are the Categories (Types) of VS.Net items that can have extenders.
        /// </summary>
        public static string[] providedCATIDs = new string[]{
			"{A2392464-7C22-11d3-BDCA-00C04F688E50}" //Solution Folder: {A2392464-7C22-11d3-BDCA-00C04F688E50}. 
			,"{610d4611-d0d5-11d2-8599-006097c68e81}"   //Regular VS.Net Solution Folder (Only in VS7.0)
			,"{610d4616-d0d5-11d2-8599-006097c68e81}" //File Folder: {610d4616-d0d5-11d2-8599-006097c68e81}, (Only in VS7.0)
			,"{610d4612-d0d5-11d2-8599-006097c68e81}"   //ProjectFolder (VS.Net Projects) (Only in VS7.0)
			,"{610d4613-d0d5-11d2-8599-006097c68e81}"//VS.Net File in project. (Only in 7.0)
			,"{610D4614-D0D5-11D2-8599-006097C68E81}" //Project Folder.  {610D4614-D0D5-11D2-8599-006097C68E81}
			,"{610D4615-D0D5-11D2-8599-006097C68E81}"   //VS.Net File in Project - Dynimically created ({610D4615-D0D5-11D2-8599-006097C68E81})
			,"{4EF9F003-DE95-4d60-96B0-212979F2A857}"  // Combinded CATID for Solution Folder and Regular files.
            , "{8D58E6AF-ED4E-48B0-8C7B-C74EF0735451}"
            , "{914FE278-054A-45DB-BF9E-5F22484CC84C}"
            , "{E0FDC879-C32A-4751-A3D3-0B3824BD575F}"
            , "{EA5BD05D-3C72-40A5-95A0-28A2773311CA}"
            , "{932DC619-2EAA-4192-B7E6-3D15AD31DF49}" //OOB VB open file
            , "{AC2912B2-50ED-4E62-8DFF-429B4B88FC9E}" //OOB VB open file
            , "{79231B36-6213-481D-AA7D-0F931E8F2CF9}" //OOB cs open file
			,"{EE8299CB-19B6-4f20-ABEA-E1FD9A33B683}" //OOB Project node
			,"{EE8299C9-19B6-4f20-ABEA-E1FD9A33B683}" //OOB Project manual
			,"{EE8299CA-19B6-4f20-ABEA-E1FD9A33B683}" //OOB File Item in Project
			,"{E6FDF86C-F3D1-11D4-8576-0002A516ECE8}" //OOB File System File CSharp
			,"{E6FDF869-F3D1-11D4-8576-0002A516ECE8}" //OOB File System File VB
			,"{E6FDF86A-F3D1-11D4-8576-0002A516ECE8}" //OOB File System Disk Folder

            ,"{EEF81A81-D390-4725-B16D-E103E0F967B4}" // EF Model
            ,"{E231573C-C018-4768-A383-18B73F267E71}" //VS 2010 web forms
            ,"{0A7F7E5E-5D30-41DD-9065-1A294D736F44}" //VS 2010 Web forms designer
        };

        public static string ExtenderName
        {
            get
            {
                return extenderName;
            }
        }


        /// <summary>
        /// Table of extenders managed by this Extender.
        /// KEY: Full Path for the extended item - including filename.
        /// Value: The ResourceExtender object
        /// </summary>
        private Hashtable trackedExtenders = new Hashtable(new ResilientPathComparer());


        private SccProviderService sccService;

        /// <summary>
        /// Constructor - and CanExtend - are the most important routines.
        /// </summary>
        /// <param name="sccService">Source control provider service.</param>
        public ResourceExtenderProvider(SccProviderService sccService)
        {
            string fullName = MethodBase.GetCurrentMethod().DeclaringType.FullName + "::" + MethodBase.GetCurrentMethod().Name;
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Entering " + fullName);
            this.sccService = sccService;
            // Both subscriptions last as long as the event sources; nothing here removes them, so
            // this provider stays reachable for the whole session.
            SyncEventsMediator.DefaultInstance.SyncStatusEvent += new SyncEventsMediator.SyncStatusHandler(SyncCache_SyncStatusEvent);
            sccService.AfterCloseSolution += new EventHandler(sccService_AfterCloseSolution);
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Leaving " + fullName);
        }



        /// <summary>
        /// Called by VS.Net to determine if this Extender will handle provide an extension to the passed in type/instance.
        /// </summary>
        /// <param name="ExtenderCATID"></param>
        /// <param name="ExtenderName"></param>
        /// <param name="ExtendeeObject"></param>
        /// <returns></returns>
        public bool CanExtend(string ExtenderCATID, string ExtenderName, object ExtendeeObject)
        {

            // return FALSE if we are not active or if the solution is in the process of closing
            if (!sccService.Active || sccService.IsSolutionClosing)
                return false;

            // Setting RTC_VS_DISABLE_PROP_INT to "true", in any letter case, turns off all
            // property extension for the session; any other value, or none, leaves it on.
            string strdisable = Environment.GetEnvironmentVariable("RTC_VS_DISABLE_PROP_INT");
            if (strdisable != null && strdisable.Equals("true",StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            bool bYes = false;
            PropertyDescriptor pd = TypeDescriptor.GetProperties(ExtendeeObject)["ExtenderCATID"];
            // Both the CATID offered by the caller and the ExtenderCATID property read from the
            // extendee must be in providedCATIDs; an extendee without that property is never
            // extended.
            if (ExtenderName.Equals(ResourceExtenderProvider.ExtenderName) && ExtenderEquals(ExtenderCATID) && (pd != null) && ExtenderEquals(pd.GetValue(ExtendeeObject).ToString()))
            {
                //Check for Shared:
                string fullPath = GetFullPath(ExtenderCATID, ExtendeeObject);
                // Only items the sync cache reports as shared get an extender; unshared items fall
                // through with bYes still false.
                SyncInfo info = SyncCache.Instance.GetSyncStatus(fullPath);
                bYes = info.Shared;
            }
            else
            {
                bYes = false;
            }

            return bYes;
        }

        /// <summary>
        /// Provide the Extender requested.
        /// </summary>
        /// <param name="ExtenderCATID"></param>
        /// <param name="ExtenderName"></param>
        /// <param name="ExtendeeObject"></param>
        /// <param name="ExtenderSite"></param>
        /// <param name="Cookie"></param>
        /// <returns></returns>
        public object GetExtender(string ExtenderCATID, string ExtenderName, object ExtendeeObject, IExtenderSite ExtenderSite, int Cookie)
        {

            ResourceExtender resourceExtender = null;
            if (CanExtend(ExtenderCATID, ExtenderName, ExtendeeObject))
            {
                string fullPath = GetFullPath(ExtenderCATID, ExtendeeObject);
                resourceExtender = CreateExtender(fullPath, false, PROPERTIES_EDIT_MODE.IN_PLACE);
                resourceExtender.Init(ExtenderCATID, ExtendeeObject, ExtenderSite,
                    Cookie, this);

                // The cache is keyed by full path through ResilientPathComparer, so a later
                // request for the same item under another CATID replaces the earlier extender
                // instead of adding a second entry.
                trackedExtenders[fullPath] = resourceExtender;
            }

            return resourceExtender;
        }

        public ResourceExtender GetExtender(string strFullPath, bool computeFully, PROPERTIES_EDIT_MODE mode)
        {
            if (!computeFully)
            {
                if (trackedExtenders.Contains(strFullPath))
                    return trackedExtenders[strFullPath] as ResourceExtender;
            }

            ResourceExtender resourceExtender = CreateExtender(strFullPath, computeFully, mode);
            resourceExtender.Init(strFullPath);
            return resourceExtender;

        }

        private ResourceExtender CreateExtender(string strFullPath, bool computeFully, PROPERTIES_EDIT_MODE mode)
        {
            ResourceExtender resourceExtender = null;
            SyncInfo info = SyncCache.Instance.GetSyncStatus(strFullPath);

            // A path that is not an existing file, such as a folder, project directory or deleted
            // file, gets the plain or ignored base extender and no property data.
            if (System.IO.File.Exists(strFullPath))
            {
                if (info.Ignored)
                {
                    resourceExtender = new IgnoredFileResourceExtender();
                    resourceExtender.Init(strFullPath);
                }
                else
                {
                    // Property data is fetched only when computeFully is set; otherwise a bare
                    // FileResourceExtender is returned and nothing is read from the repository
                    // here.
                    if (computeFully)
                    {
                        bool isException;
                        ResourcePropertyData dto = CreateResourcePropertyData(strFullPath, computeFully, out isException);
                        IPropertyDataCache dataCache = PropertyDataCacheFactory.GetPropertyDataCache(strFullPath, dto, computeFully, mode);

                        // If fetching property data failed, dto is null and the item is treated as
                        // a regular file rather than a symlink.
                        bool isSymlink = IsResourceASymlink(isException, dto);

                        if (isSymlink)
                            resourceExtender = new SymlinkResourceExtender(dataCache);
                        else
                            resourceExtender = new FileResourceExtender(dataCache);
                    }
                    else
                    {
                        resourceExtender = new FileResourceExtender();
                    }
                }
            }
            else
            {
                if (info.Ignored)
                {
                    resourceExtender = new IgnoredResourceExtender();
                }
                else
                    resourceExtender = new ResourceExtender();
            }

            return resourceExtender;
        }

        private ResourcePropertyData CreateResourcePropertyData(string strFullPath, bool computeFully, out bool isException)
        {
            ResourcePropertyData dto = PropertiesGetSetter.GetPropertiesWithProgress(strFullPath, computeFully, out isException);
            if (isException)
            {
                // Callers receive null instead of partial data whenever the fetch reported an
                // exception.
                return null;
            }
            return dto;
        }


        /// <summary>
        /// Checks if the given resource is a symlink
        /// </summary>
        /// <param name="isException">true if there was an exception while trying to get property data</param>
        /// <param name="resourceDTO">resource's property data</param>
        /// <returns>true if the given resource is symlink</returns>
        private bool IsResourceASymlink(bool isException, ResourcePropertyData resourceDTO)
        {
            if (isException || resourceDTO == null)
            {
                return false;
            }

            // The match is exact and case-sensitive; any other VersionableItemType, including
            // null, counts as not a symlink.
            return string.Equals(resourceDTO.VersionableItemType, "symbolic_link") ? true : false;
        }

        /// <summary>
        /// utility to compare the Extender CATIDs.
        /// </summary>
        /// <param name="providedCATID"></param>
        /// <param name="CATID"></param>
        /// <returns></returns>
        private bool  ExtenderEquals(string providedCATID, string CATID)
        {
            // GUID strings in providedCATIDs mix upper and lower case, so the comparison has to
            // ignore case.
            return (CATID.Equals(providedCATID, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// utility to validate the ExtendeeCatID that VS.Net is offering
        /// </summary>
        /// <param name="providedCATIDs"></param>
        /// <param name="CATID"></param>
        /// <returns></returns>
        private bool ExtenderEquals(string[] providedCATIDs, string CATID)
        {
            foreach (string pCATID in providedCATIDs)
            {
                if (ExtenderEquals(pCATID, CATID))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// utility to validate an Extender CATID without the "Provided" information.
        /// </summary>
        /// <param name="CATID"></param>
        /// <returns></returns>
        private bool ExtenderEquals(string CATID)
        {
            return ExtenderEquals(providedCATIDs, CATID);
        }

        /// <summary>
        /// Evaluates the FULL path/Filename for the Provided ExtendeeObject
        /// This value is the key for searching the tracked extenders, and neds to be universal for the
        /// given Extended item (... across all ExtenderCATIDs).
        /// </summary>
        /// <param name="ExtenderCATID"></param>
        /// <param name="ExtendeeObject"></param>
        /// <returns></returns>
        public string GetFullPath(string ExtenderCATID, object ExtendeeObject)
        {
            // go grab the path - which depending on the extender type will be called differently
            PropertyDescriptor pd = null;
            // Solution extendees expose their location as Path, while other items use FullPath.
            if (IsSolution(ExtenderCATID))
            {
                pd = TypeDescriptor.GetProperties(ExtendeeObject)["Path"];
            }
            else
            {
                pd = TypeDescriptor.GetProperties(ExtendeeObject)["FullPath"];
            }

            // Projects that lack FullPath fall back to ProjectFile; any other item without a path
            // property makes this method throw.
            if (pd == null)
            {
                // is it a project?
                if (IsProject(ExtenderCATID))
                {
                    // try the project file
                    pd = TypeDescriptor.GetProperties(ExtendeeObject)["ProjectFile"];
                }

                // Still no luck? - then throw exception offering no support
                if (pd == null)
                    throw new NullReferenceException(ScmUIResources.FAILED_PROPERTY);
            }

            // this is immutable string 
            string fullPath = pd.GetValue(ExtendeeObject) as string;


            if (fullPath == null)
            {
                throw new NullReferenceException(ScmUIResources.FAILED_PROPERTY_VALUE);

            }

            // if we have a project and the path is a directory
            // VS projects appear to return the directory that contains the project...but we really need the project
            // to get pointed at the underlying item
            if (IsProject(ExtenderCATID) && Directory.Exists(fullPath))
            {
                PropertyDescriptor projPD = TypeDescriptor.GetProperties(ExtendeeObject)["FileName"];

                if (projPD != null)
                {
                    string projName = projPD.GetValue(ExtendeeObject) as string;
                    if (!string.IsNullOrEmpty(projName))
                    {
                        fullPath = ResilientPath.Combine(fullPath, projName);
                    }

                }
            }

            return fullPath;
        }

        /// <summary>
        /// Checks to see if the supplied ExtenderCATID corresponds to the "Solution" extender id
        /// </summary>
        /// <param name="ExtenderCATID"></param>
        /// <returns></returns>
        public bool IsSolution(string ExtenderCATID)
        {
            return ExtenderEquals("{A2392464-7C22-11d3-BDCA-00C04F688E50}", ExtenderCATID);
        }

        /// <summary>
        /// Checks to see if the supplied ExtenderCATID corresponds to a "Project" extender id
        /// </summary>
        /// <param name="ExtenderCATID"></param>
        /// <returns></returns>
        public bool IsProject(string ExtenderCATID)
        {
            // This list differs from providedCATIDs; only these CATIDs trigger the ProjectFile
            // fallback and the project file name join in GetFullPath.
            string[] projCatIds = {
				 "{610d4616-d0d5-11d2-8599-006097c68e81}"//File Folder: {610d4616-d0d5-11d2-8599-006097c68e81}, (Only in VS7.0)
				,"{610d4612-d0d5-11d2-8599-006097c68e81}"   //ProjectFolder (VS.Net Projects) (Only in VS7.0)
				,"{610D4614-D0D5-11D2-8599-006097C68E81}" //Project Folder.  {610D4614-D0D5-11D2-8599-006097C68E81}
				,"{4EF9F003-DE95-4d60-96B0-212979F2A857}"  // Combinded CATID for Solution Folder and Regular files.
			, "{E0FDC879-C32A-4751-A3D3-0B3824BD575F}"
			,"{EE8299CB-19B6-4f20-ABEA-E1FD9A33B683}" //OOB Project node
			,"{E6FDF86C-F3D1-11D4-8576-0002A516ECE8}" //OOB File System File CSharp
			}; 

            return ExtenderEquals(projCatIds, ExtenderCATID);
        }

        private void SyncCache_SyncStatusEvent(object o, SyncEventsMediator.SyncStatusEventArgs e)
        {
            // Without a copy file area the event's resource paths cannot be turned into OS paths,
            // so no cached extender is marked dirty, though the property browser is still
            // refreshed.
            string copyFileArea = SyncCache.Instance.GetCopyFileArea();

            if (!string.IsNullOrEmpty(copyFileArea) && (e.resourcePaths != null))
            {
                ResourceExtender fileResourceExtender;
                string extenderPath;
                //This always updates tracked extenders.
                foreach (string resourcePath in e.resourcePaths)
                {
                    if (!string.IsNullOrEmpty(resourcePath))
                    {

                        // Resource paths in the event are relative to the copy file area; they are
                        // converted here so they match the full-path keys stored by GetExtender.
                        extenderPath = FilesystemClient.DefaultInstance.GetOSPath(copyFileArea, resourcePath, null);
                        if (this.trackedExtenders.ContainsKey(extenderPath))
                        {
                            fileResourceExtender = this.trackedExtenders[extenderPath] as ResourceExtender;
                            //this is so property pages donot fire isdirty during portions of the sync updates.
                            fileResourceExtender.MarkDirty();
                        }
                    }
                }
            }

			//Refresh the property browser since typically more than one thing gets selected at once.
			//This makes it so the properties show up quicker.
			if (e.pscp2Projects != null || e.resourcePaths != null)
			{
        		// Update properties tab
        		IVsUIShell vsUiShell = Package.GetGlobalService(typeof(SVsUIShell)) as IVsUIShell;
        		if (vsUiShell != null)
        		    vsUiShell.RefreshPropertyBrowser(-1);
			}
        }

        private void sccService_AfterCloseSolution(object sender, EventArgs e)
        {
            // Cached extenders belong to the closed solution's items; clearing them stops stale
            // entries being returned once another solution opens.
            trackedExtenders.Clear();
        }
    }
}
