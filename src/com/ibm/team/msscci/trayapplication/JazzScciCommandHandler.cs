/*
 * Turns text requests into calls on an IJazzScmScci provider and writes the outcomes back into the
 * same property dictionary that becomes the reply. Initialize registers one shared instance under
 * every command name, so CommandHandlerRegistry routes those requests here. HandleCommand then
 * picks the work by exact string match on the Command value. Five commands reach helpers; each
 * helper writes Result and, on success, copies the provider's outputs into properties. A session
 * starts with SccInitialize, whose reply carries ContextId. SccUninitialize, SccGetProjPath,
 * SccOpenProject and SccCloseProject must send that ContextId back so the factory can return the
 * same provider.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.msscci;
using com.ibm.team.msscci.impl;

namespace com.ibm.team.msscci.trayapplication
{
    public class JazzScciCommandHandler : ICommandHandler
    {
        /// <summary>
        /// Both are created lazily on first use and then kept for the life of the process. Every
        /// registration and every context lookup goes through these same two objects.
        /// </summary>
        private static JazzScciCommandHandler s_instance = null;
        private static IJazzScmScciFactory s_factory = null;

        /// <summary>
        /// Parameter names
        /// </summary>
        private static readonly string CONTEXTID_KEY = "ContextId";

        /// <summary>
        /// Command names are compared with string.Equals, which is ordinal and case-sensitive, so a
        /// request must spell them exactly. For example, SccAddFilesFromSCC ends in upper-case SCC
        /// while SccAddFromScc ends in lower case.
        /// </summary>
        private static readonly string SCCGETVERSION_COMMAND = "SccGetVersion";
        private static readonly string SCCINITIALIZE_COMMAND = "SccInitialize";
        private static readonly string SCCUNINITIALIZE_COMMAND = "SccUninitialize";
        private static readonly string SCCGETPROJPATH_COMMAND = "SccGetProjPath";
        private static readonly string SCCOPENPROJECT_COMMAND = "SccOpenProject";
        private static readonly string SCCCLOSEPROJECT_COMMAND = "SccCloseProject";
        private static readonly string SCCCHECKOUT_COMMAND = "SccCheckout";
        private static readonly string SCCUNCHECKOUT_COMMAND = "SccUncheckout";
        private static readonly string SCCCHECKIN_COMMAND = "SccCheckin";
        private static readonly string SCCADD_COMMAND = "SccAdd";
        private static readonly string SCCREMOVE_COMMAND = "SccRemove";
        private static readonly string SCCGET_COMMAND = "SccGet";
        private static readonly string SCCDIFF_COMMAND = "SccDiff";
        private static readonly string SCCDIRDIFF_COMMAND = "SccDirDiff";
        private static readonly string SCCHISTORY_COMMAND = "SccHistory";
        private static readonly string SCCQUERYINFO_COMMAND = "SccQueryInfo";
        private static readonly string SCCDIRQUERYINFO_COMMAND = "SccDirQueryInfo";
        private static readonly string SCCGETEVENTS_COMMAND = "SccGetEvents";
        private static readonly string SCCRUNSCC_COMMAND = "SccRunScc";
        private static readonly string SCCGETCOMMANDOPTIONS_COMMAND = "SccGetCommandOptions";
        private static readonly string SCCBEGINBATCH_COMMAND = "SccBeginBatch";
        private static readonly string SCCENDBATCH_COMMAND = "SccEndBatch";
        private static readonly string SCCRENAME_COMMAND = "SccRename";
        private static readonly string SCCADDFROMSCC_COMMAND = "SccAddFromScc";
        private static readonly string SCCPROPERTIES_COMMAND = "SccProperties";
        private static readonly string SCCPOPULATELIST_COMMAND = "SccPopulateList";
        private static readonly string SCCSETOPTION_COMMAND = "SccSetOption";
        private static readonly string SCCCREATESUBPROJECT_COMMAND = "SccCreateSubProject";
        private static readonly string SCCGETPARENTPROJECTPATH_COMMAND = "SccGetParentProjectPath";
        private static readonly string SCCISMULTICHECKOUTENABLED_COMMAND = "SccIsMultiCheckoutEnabled";
        private static readonly string SCCWILLCREATESCCFILE_COMMAND = "SccWillCreateSccFile";
        private static readonly string SCCBACKGROUNDGET_COMMAND = "SccBackgroundGet";
        private static readonly string SCCPOPULATEDIRLIST_COMMAND = "SccPopulateDirList";
        private static readonly string SCCQUERYCHANGES_COMMAND = "SccQueryChanges";
        private static readonly string SCCGETUSEROPTION_COMMAND = "SccGetUserOption";
        private static readonly string SCCGETEXTENDEDCAPABILITIES_COMMAND = "SccGetExtendedCapabilities";
        private static readonly string SCCENUMCHANGEDFILES_COMMAND = "SccEnumChangedFiles";
        private static readonly string SCCADDFILESFROMSCC_COMMAND = "SccAddFilesFromSCC";
        private static readonly string SCCREMOVEDIR_COMMAND = "SccRemoveDir";

        /// <summary>
        /// The constructor is private so instances come only from DefaultInstance, which keeps one
        /// handler object behind every registered name.
        /// </summary>
        private JazzScciCommandHandler()
        {
        }

        /// <summary>
        /// JazzScmScciFactory API command
        /// </summary>
        private static IJazzScmScciFactory JazzScmScciFactory
        {
            get
            {
                // One factory serves all contexts. GetJazzScmScciProvider issues context ids and
                // GetInstance maps them back, and both calls go through this same object.
                if (s_factory == null)
                {
                    s_factory = new com.ibm.team.msscci.impl.JazzScmScciFactory();
                }
                return s_factory;
            }
        }

        public static JazzScciCommandHandler DefaultInstance
        {
            get
            {
                // Created on first access. Initialize registers this one object, so every
                // registered name shares it.
                if (s_instance == null)
                {
                    s_instance = new JazzScciCommandHandler();
                }
                return s_instance;
            }
        }

        /// <summary>
        /// Registers DefaultInstance under each of the 39 command names.
        /// CommandHandlerRegistry.SetCommandHandler uses Dictionary.Add, so calling this twice
        /// throws ArgumentException at the first duplicate and leaves the later names unregistered.
        /// The same happens if another handler has already claimed one of these names.
        /// </summary>
        public static void Initialize()
        {
            CommandHandlerRegistry.SetCommandHandler(SCCGETVERSION_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCINITIALIZE_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCUNINITIALIZE_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCGETPROJPATH_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCOPENPROJECT_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCCLOSEPROJECT_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCCHECKOUT_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCUNCHECKOUT_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCCHECKIN_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCADD_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCREMOVE_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCGET_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCDIFF_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCDIRDIFF_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCHISTORY_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCQUERYINFO_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCDIRQUERYINFO_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCGETEVENTS_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCRUNSCC_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCGETCOMMANDOPTIONS_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCBEGINBATCH_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCENDBATCH_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCRENAME_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCADDFROMSCC_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCPROPERTIES_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCPOPULATELIST_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCSETOPTION_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCCREATESUBPROJECT_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCGETPARENTPROJECTPATH_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCISMULTICHECKOUTENABLED_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCWILLCREATESCCFILE_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCBACKGROUNDGET_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCPOPULATEDIRLIST_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCQUERYCHANGES_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCGETUSEROPTION_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCGETEXTENDEDCAPABILITIES_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCENUMCHANGEDFILES_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCADDFILESFROMSCC_COMMAND, DefaultInstance);
            CommandHandlerRegistry.SetCommandHandler(SCCREMOVEDIR_COMMAND, DefaultInstance);
        }

        /// <summary>
        /// Supported commands 
        /// 
        /// SccGetVersion
        /// SccInitialize
        /// SccUninitialize
        /// SccGetProjPath
        /// SccOpenProject
        /// SccCloseProject
        /// SccProperties
        /// SccHistory
        /// SccAdd
        /// SccAddFilesFromSCC
        /// SccAddFromScc
        /// SccBackgroundGet
        /// SccBeginBatch
        /// SccCheckin
        /// SccCheckout
        /// SccCreateSubProject
        /// SccDiff
        /// SccDirDiff
        /// SccDirQueryInfo
        /// SccEndBatch
        /// SccEnumChangedFiles
        /// SccGet
        /// SccGetCommandOptions
        /// SccGetEvents
        /// SccGetExtendedCapabilities
        /// SccGetParentProjectPath
        /// SccGetUserOption
        /// SccIsMultiCheckoutEnabled
        /// SccPopulateDirList
        /// SccPopulateList
        /// SccQueryChanges
        /// SccQueryInfo
        /// SccRemove
        /// SccRemoveDir
        /// SccRename
        /// SccRunScc
        /// SccSetOption
        /// SccUncheckout
        /// SccWillCreateSccFile
        /// </summary>
        public void HandleCommand(IDictionary<string, string> properties)
        {
            // A null dictionary is ignored and nothing is written, since the reply is built from
            // this same object.
            if (properties != null)
            {
                String command = null;
                // With no Command key the reply gets Result -1. Add, unlike the indexer the
                // helpers use, throws if the request already carried a Result key.
                if (!properties.TryGetValue(CommandHandlerRegistry.COMMAND_KEY, out command))
                {
                    properties.Add(CommandHandlerRegistry.RESULT_KEY, "-1");
                }
                else if (SCCGETVERSION_COMMAND.Equals(command))
                {
                    // This is handled at the ClientApp level. This should never reach this handler
                }
                else if (SCCINITIALIZE_COMMAND.Equals(command))
                {
                    // SccInitialize needs no ContextId; it creates the provider session that the
                    // later commands refer to.
                    DoSccInitialize(properties);
                }
                else if (SCCUNINITIALIZE_COMMAND.Equals(command))
                {
                    DoSccUninitialize(properties);
                }
                else if (SCCGETPROJPATH_COMMAND.Equals(command))
                {
                    DoSccGetProjPath(properties);
                }
                else if (SCCOPENPROJECT_COMMAND.Equals(command))
                {
                    DoSccOpenProject(properties);
                }
                else if (SCCCLOSEPROJECT_COMMAND.Equals(command))
                {
                    DoSccCloseProject(properties);
                }
                else if (SCCPROPERTIES_COMMAND.Equals(command))
                {
                }
                else if (SCCHISTORY_COMMAND.Equals(command))
                {
                }
                else if (SCCADD_COMMAND.Equals(command))
                {
                }
                else if (SCCADDFILESFROMSCC_COMMAND.Equals(command))
                {
                }
                else if (SCCADDFROMSCC_COMMAND.Equals(command))
                {
                }
                else if (SCCBACKGROUNDGET_COMMAND.Equals(command))
                {
                }
                else if (SCCBEGINBATCH_COMMAND.Equals(command))
                {
                }
                else if (SCCCHECKIN_COMMAND.Equals(command))
                {
                }
                else if (SCCCHECKOUT_COMMAND.Equals(command))
                {
                }
                else if (SCCCREATESUBPROJECT_COMMAND.Equals(command))
                {
                }
                else if (SCCDIFF_COMMAND.Equals(command))
                {
                }
                else if (SCCDIRDIFF_COMMAND.Equals(command))
                {
                }
                else if (SCCDIRQUERYINFO_COMMAND.Equals(command))
                {
                }
                else if (SCCENDBATCH_COMMAND.Equals(command))
                {
                }
                else if (SCCENUMCHANGEDFILES_COMMAND.Equals(command))
                {
                }
                else if (SCCGET_COMMAND.Equals(command))
                {
                }
                else if (SCCGETCOMMANDOPTIONS_COMMAND.Equals(command))
                {
                }
                else if (SCCGETEVENTS_COMMAND.Equals(command))
                {
                }
                else if (SCCGETEXTENDEDCAPABILITIES_COMMAND.Equals(command))
                {
                }
                else if (SCCGETPARENTPROJECTPATH_COMMAND.Equals(command))
                {
                }
                else if (SCCGETUSEROPTION_COMMAND.Equals(command))
                {
                }
                else if (SCCISMULTICHECKOUTENABLED_COMMAND.Equals(command))
                {
                }
                else if (SCCPOPULATEDIRLIST_COMMAND.Equals(command))
                {
                }
                else if (SCCPOPULATELIST_COMMAND.Equals(command))
                {
                }
                else if (SCCQUERYCHANGES_COMMAND.Equals(command))
                {
                }
                else if (SCCQUERYINFO_COMMAND.Equals(command))
                {
                }
                else if (SCCREMOVE_COMMAND.Equals(command))
                {
                }
                else if (SCCREMOVEDIR_COMMAND.Equals(command))
                {
                }
                else if (SCCRENAME_COMMAND.Equals(command))
                {
                }
                else if (SCCRUNSCC_COMMAND.Equals(command))
                {
                }
                else if (SCCSETOPTION_COMMAND.Equals(command))
                {
                }
                else if (SCCUNCHECKOUT_COMMAND.Equals(command))
                {
                }
                else if (SCCWILLCREATESCCFILE_COMMAND.Equals(command))
                {
                }
                else
                {
                    // Any name not matched above gets Result -14, written with Add.
                    properties.Add(CommandHandlerRegistry.RESULT_KEY, (-14).ToString());
                }
            }
        }

        /// <summary>
        /// Creates a provider for the caller and reports its settings. A missing CallerName or a
        /// null provider yields Result -15 and no other keys. Otherwise Result is the provider's
        /// return code, and the output keys are added only when that code is 0.
        /// </summary>
        private void DoSccInitialize(IDictionary<string, string> properties)
        {
            String user;
            // CallerName is passed both to the factory and to SccInitialize as the user.
            if (!properties.TryGetValue("CallerName", out user))
            {
                properties[CommandHandlerRegistry.RESULT_KEY] = (-15).ToString();
                return;
            }

            // The factory fills provider_context through the out parameter; it is the id the
            // client must later send as ContextId.
            int provider_context = -1;
            IJazzScmScci provider = JazzScmScciFactory.GetJazzScmScciProvider(user, out provider_context);
            if (provider == null)
            {
                properties[CommandHandlerRegistry.RESULT_KEY] = (-15).ToString();
                return;
            }

            // Default to sucess to avoid unnecessary cleanup on error. 
            int res = 0;
            // These are starting values for the ref outputs; on a non-zero result they are dropped
            // instead of returned.
            String sccName = string.Empty;
            uint sccCaps = 0;
            String auxProjLabel = string.Empty;
            int pCheckoutCommentLen = 0;
            int pCommentLen = 0; 

            // The first argument is always IntPtr.Zero here, and the five ref locals receive the
            // provider's outputs.
            res = provider.SccInitialize(IntPtr.Zero, user, ref sccName, ref sccCaps, ref auxProjLabel, ref pCheckoutCommentLen, ref pCommentLen);

            properties[CommandHandlerRegistry.RESULT_KEY] = res.ToString();
            if (res == 0)
            {
                properties["SccName"] = sccName;
                properties["SccCaps"] = sccCaps.ToString();
                properties["AuxPathLabel"] = auxProjLabel;
                properties["CheckoutCommentLen"] = pCheckoutCommentLen.ToString();
                properties["CommentLen"] = pCommentLen.ToString();
                // The literal key "ContextId" is the same text as CONTEXTID_KEY, which the other
                // helpers read, so a client can echo it back unchanged.
                properties["ContextId"] = provider_context.ToString();
            }
        }

        /// <summary>
        /// Ends a provider session. ContextId must be present and must parse as an int; otherwise
        /// the provider is not touched.
        /// </summary>
        private void DoSccUninitialize(IDictionary<string, string> properties)
        {
            String contextStr;
            int context = -1;
            if (!properties.TryGetValue(CONTEXTID_KEY, out contextStr))
            {
                properties[CommandHandlerRegistry.RESULT_KEY] = (-15).ToString();
                return;
            }

            // For example, ContextId=abc fails int.TryParse and gives Result -15, the same as a
            // missing key.
            if (!int.TryParse(contextStr, out context))
            {
                properties[CommandHandlerRegistry.RESULT_KEY] = (-15).ToString();
                return;
            }

            // The provider is looked up by the id issued in DoSccInitialize, and its return code
            // becomes Result.
            IJazzScmScci provider = JazzScmScciFactory.GetInstance(context);
            int res = provider.SccUninitialize();

            properties[CommandHandlerRegistry.RESULT_KEY] = res.ToString();
        }

        /// <summary>
        /// Asks the provider for a project path. The string inputs are passed by ref so the
        /// provider can change them, and the changed values are echoed back on Result 0.
        /// </summary>
        private void DoSccGetProjPath(IDictionary<string, string> properties)
        {
            String contextStr;
            int context = -1;
            if (!properties.TryGetValue(CONTEXTID_KEY, out contextStr))
            {
                properties[CommandHandlerRegistry.RESULT_KEY] = (-15).ToString();
                return;
            }

            if (!int.TryParse(contextStr, out context))
            {
                properties[CommandHandlerRegistry.RESULT_KEY] = (-15).ToString();
                return;
            }

            // GetInstance maps the parsed ContextId back to the provider created by
            // DoSccInitialize.
            IJazzScmScci provider = JazzScmScciFactory.GetInstance(context);
            int res = 0;

            // TryGetValue leaves null when a key is absent; the nulls are replaced by empty
            // strings below, before the ref call.
            String userId = null; properties.TryGetValue("User", out userId);
            String projName = null; properties.TryGetValue("ProjectName", out projName);
            String localProjPath = null; properties.TryGetValue("LocalProjectPath", out localProjPath);
            String auxProjPath = null; properties.TryGetValue("AuxProjPath", out auxProjPath);
            String allowChangePath = null; properties.TryGetValue("AllowChangePath", out allowChangePath);
            // bool.TryParse accepts only true or false, ignoring case; anything else, or a missing
            // key, leaves false. For example, AllowChangePath=yes gives false, so LocalProjectPath
            // is not rewritten.
            bool allowPathChange = false; bool.TryParse(allowChangePath, out allowPathChange);
            String isNew = null; properties.TryGetValue("New", out isNew);
            bool bIsNew = false; bool.TryParse(isNew, out bIsNew);

            // The provider receives empty strings, not nulls, for any key the request left out.
            if (userId == null)
            {
                userId = string.Empty;
            }
            if (projName == null)
            {
                projName = string.Empty;
            }
            if (localProjPath == null)
            {
                localProjPath = string.Empty;
            }
            if (auxProjPath == null)
            {
                auxProjPath = string.Empty;
            }

            // userId, projName, localProjPath, auxProjPath and bIsNew may all be changed by the
            // provider; allowPathChange goes in by value.
            res = provider.SccGetProjPath(IntPtr.Zero, ref userId, ref projName, ref localProjPath, ref auxProjPath, allowPathChange, ref bIsNew);

            properties[CommandHandlerRegistry.RESULT_KEY] = res.ToString();
            if (res == 0)
            {
                properties["User"] = userId;
                properties["ProjectName"] = projName;
                properties["AuxProjPath"] = auxProjPath;
                // bool.ToString writes True or False, which bool.TryParse reads back if the client
                // returns the value in a later request.
                properties["New"] = bIsNew.ToString();
                // The local path is written back only when the request allowed a change. Otherwise
                // the request's own LocalProjectPath, if it was sent, stays in the reply
                // unchanged.
                if (allowPathChange)
                {
                    properties["LocalProjectPath"] = localProjPath;
                }
            }
        }

        /// <summary>
        /// Opens a project for a session. It uses the same ContextId checks as the other helpers;
        /// missing strings become empty and Flags falls back to 0.
        /// </summary>
        private void DoSccOpenProject(IDictionary<string, string> properties)
        {
            String contextStr;
            int context = -1;
            if (!properties.TryGetValue(CONTEXTID_KEY, out contextStr))
            {
                properties[CommandHandlerRegistry.RESULT_KEY] = (-15).ToString();
                return;
            }

            if (!int.TryParse(contextStr, out context))
            {
                properties[CommandHandlerRegistry.RESULT_KEY] = (-15).ToString();
                return;
            }

            IJazzScmScci provider = JazzScmScciFactory.GetInstance(context);
            int res = 0;

            String userId = null; properties.TryGetValue("User", out userId);
            String projName = null; properties.TryGetValue("ProjectName", out projName);
            String localProjPath = null; properties.TryGetValue("LocalProjectPath", out localProjPath);
            String auxProjPath = null; properties.TryGetValue("AuxProjPath", out auxProjPath);
            String comment = null; properties.TryGetValue("Comment", out comment);
            String flags = null; properties.TryGetValue("Flags", out flags);

            if (userId == null)
            {
                userId = string.Empty;
            }
            if (projName == null)
            {
                projName = string.Empty;
            }
            if (localProjPath == null)
            {
                localProjPath = string.Empty;
            }
            if (auxProjPath == null)
            {
                auxProjPath = string.Empty;
            }
            if (comment == null)
            {
                comment = string.Empty;
            }

            // int.TryParse sets 0 on failure, so Flags=abc or no Flags key opens with flags 0,
            // while Flags=16 passes 16.
            int flagsVal = 0; int.TryParse(flags, out flagsVal);
            
            // Only userId and auxProjPath are ref and can be changed by the provider; projName,
            // localProjPath and comment go in by value.
            res = provider.SccOpenProject(IntPtr.Zero, ref userId, projName, localProjPath, ref auxProjPath, comment,
                IntPtr.Zero, flagsVal);

            properties[CommandHandlerRegistry.RESULT_KEY] = res.ToString();
            if (res == 0)
            {
                properties["User"] = userId;
                // projName was passed by value, so this writes back the request's value, or an
                // empty string when ProjectName was missing.
                properties["ProjectName"] = projName;
                properties["AuxProjPath"] = auxProjPath;
            }
        }

        /// <summary>
        /// Closes the session's project. ContextId handling matches DoSccUninitialize, and the
        /// provider's return code is the only output.
        /// </summary>
        private void DoSccCloseProject(IDictionary<string, string> properties)
        {
            String contextStr;
            int context = -1;
            if (!properties.TryGetValue(CONTEXTID_KEY, out contextStr))
            {
                properties[CommandHandlerRegistry.RESULT_KEY] = (-15).ToString();
                return;
            }

            if (!int.TryParse(contextStr, out context))
            {
                properties[CommandHandlerRegistry.RESULT_KEY] = (-15).ToString();
                return;
            }

            IJazzScmScci provider = JazzScmScciFactory.GetInstance(context);
            int res  = provider.SccCloseProject();

            properties[CommandHandlerRegistry.RESULT_KEY] = res.ToString();           
        }      
    }
}
