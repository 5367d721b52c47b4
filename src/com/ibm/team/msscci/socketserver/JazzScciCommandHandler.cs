/*
 * Serves source-control requests that arrive as string dictionaries, sending each to a provider
 * from a lazily created factory and writing the outcome back into the same dictionary. Initialize
 * registers one shared handler under every command name, and HandleCommand routes each request by
 * that name. A successful SccInitialize reply is the only place this class hands out a context id,
 * and every other serviced command reads that id back to fetch its provider. Multi-file commands
 * take their lists as line-per-entry files, and the query commands return statuses through a
 * temporary file whose path goes in the reply.
 */
using com.ibm.team.foundation.core.io;
using com.ibm.team.msscci;
using com.ibm.team.msscci.impl;
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace com.ibm.team.msscci.socketserver
{
    public class JazzScciCommandHandler : ICommandHandler
    {
        /// <summary>
        /// Created on the first read of DefaultInstance and reused after that, so every registered
        /// command name maps to this one object.
        /// </summary>
        private static JazzScciCommandHandler s_instance = null;
        /// <summary>
        /// Created on the first read of the JazzScmScciFactory property. The one factory both
        /// creates providers in DoSccInitialize and looks them up by context id in the other
        /// handlers, so an id it issued is later looked up in the same object.
        /// </summary>
        private static IJazzScmScciFactory s_factory = null;

        /// <summary>
        /// Result codes go back as decimal strings in the KEY_RESULT entry. The Initialize,
        /// GetProjPath and OpenProject handlers compare against SCC_OK before they copy output
        /// fields back into the dictionary.
        /// </summary>
        private const int SCC_OK = 0;
        /// <summary>
        /// HandleCommand returns this when the request has no command entry or has an empty one.
        /// </summary>
        private const int SCC_E_INITIALIZEFAILED = -1;
        /// <summary>
        /// Returned for a command name that matches none of the name constants below.
        /// </summary>
        private const int SCC_E_OPNOTSUPPORTED = -14;
        /// <summary>
        /// The per-command handlers return this for any missing or unparsable required input, or
        /// when the factory gives no provider for the context id.
        /// </summary>
        private const int SCC_E_NONSPECIFICERROR = -15;

        /// <summary>
        /// Private so that DefaultInstance is the only way to get an instance.
        /// </summary>
        private JazzScciCommandHandler()
        {
        }

        /// <summary>
        /// Creates the shared factory on first access and returns that same object on every later
        /// access.
        /// </summary>
        private static IJazzScmScciFactory JazzScmScciFactory
        {
            get {
                if (s_factory == null)
                {
                    s_factory = new JazzScmScciFactory();
                }
                return s_factory;
            }
        }
        /// <summary>
        /// Creates the single handler lazily. Initialize registers this same object for every
        /// command name.
        /// </summary>
        public static JazzScciCommandHandler DefaultInstance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new JazzScciCommandHandler();
                }
                return s_instance;
            }
        }

        /// <summary>
        /// Registers the shared instance under each of the 39 command names, so the registry sends
        /// all of them to HandleCommand, which then branches on the name. The name fields are
        /// static readonly and are set when the type initializes, before this body runs, so
        /// declaring them below this method does not leave them null here.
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
        /// These names are compared to the request's command entry with string.Equals, which is
        /// ordinal and case-sensitive. A request naming sccadd matches none of them and gets
        /// SCC_E_OPNOTSUPPORTED.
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
        /// Uses the dictionary as both request and reply: inputs are read from it, and KEY_RESULT
        /// plus any output fields are written into it for the caller to send back. Thirteen command
        /// names reach a Do method and 26 others return at once. Any other name is traced and
        /// answered with SCC_E_OPNOTSUPPORTED.
        /// </summary>
        public void HandleCommand(IDictionary<string, string> properties)
        {
            // A null dictionary leaves nowhere to put a result, so the call returns with no reply
            // entry.
            if (properties == null)
            {
                return;
            }

            // When the key is absent, TryGetValue leaves command null. That case and an empty
            // value both answer with SCC_E_INITIALIZEFAILED (-1).
            string command = null;
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_COMMAND, out command))
            {
                properties.Add(CommandHandlerRegistry.KEY_RESULT, SCC_E_INITIALIZEFAILED.ToString());
                return;
            }
            if (string.IsNullOrEmpty(command))
            {
                properties.Add(CommandHandlerRegistry.KEY_RESULT, SCC_E_INITIALIZEFAILED.ToString());
                return;
            }

            // Simple case for version request, per MSDN documentation
            if (SCCGETVERSION_COMMAND.Equals(command))
            {
                // Adds no KEY_RESULT entry, so the reply holds only the keys the request already
                // had.
                return;
            }

            // Each serviced command calls one Do method and then returns. At most one branch runs
            // per request, and the unknown-command reply at the end is reached only when every
            // comparison fails.
            if (SCCINITIALIZE_COMMAND.Equals(command))
            {
                DoSccInitialize(properties);
                return;
            }

            if (SCCUNINITIALIZE_COMMAND.Equals(command))
            {
                DoSccUninitialize(properties);
                return;
            }

            if (SCCGETPROJPATH_COMMAND.Equals(command))
            {
                DoSccGetProjPath(properties);
                return;
            }

            if (SCCOPENPROJECT_COMMAND.Equals(command))
            {
                DoSccOpenProject(properties);
                return;
            }

            if (SCCCLOSEPROJECT_COMMAND.Equals(command))
            {
                DoSccCloseProject(properties);
                return;
            }

            if (SCCPROPERTIES_COMMAND.Equals(command))
            {
                DoSccProperties(properties);
                return;
            }

            if (SCCHISTORY_COMMAND.Equals(command))
            {
                DoSccHistory(properties);
                return;
            }

            if (SCCADD_COMMAND.Equals(command))
            {
                DoSccAdd(properties);
                return;
            }

            // This branch and the other return-only branches accept the name without calling the
            // provider or writing KEY_RESULT. Their reply therefore differs from the
            // unknown-command reply, which does carry a code.
            if (SCCADDFILESFROMSCC_COMMAND.Equals(command))
            {
                return;
            }

            if (SCCADDFROMSCC_COMMAND.Equals(command))
            {
                return;
            }

            if (SCCBACKGROUNDGET_COMMAND.Equals(command))
            {
                return;
            }

            if (SCCBEGINBATCH_COMMAND.Equals(command))
            {
                return;
            }

            if (SCCCHECKIN_COMMAND.Equals(command))
            {
                DoSccCheckin(properties);
                return;
            }

            if (SCCCHECKOUT_COMMAND.Equals(command))
            {
                DoSccCheckout(properties);
                return;
            }

            if (SCCCREATESUBPROJECT_COMMAND.Equals(command))
            {
                return;
            }

            if (SCCDIFF_COMMAND.Equals(command))
            {
                return;
            }

            if (SCCDIRDIFF_COMMAND.Equals(command))
            {
                return;
            }

            if (SCCDIRQUERYINFO_COMMAND.Equals(command))
            {
                DoSccDirQueryInfo(properties);
                return;
            }

            if (SCCENDBATCH_COMMAND.Equals(command))
            {
                return;
            }

            if (SCCENUMCHANGEDFILES_COMMAND.Equals(command))
            {
                return;
            }

            if (SCCGET_COMMAND.Equals(command))
            {
                return;
            }

            if (SCCGETCOMMANDOPTIONS_COMMAND.Equals(command))
            {
                return;
            }

            if (SCCGETEVENTS_COMMAND.Equals(command))
            {
                return;
            }

            if (SCCGETEXTENDEDCAPABILITIES_COMMAND.Equals(command))
            {
                return;
            }

            if (SCCGETPARENTPROJECTPATH_COMMAND.Equals(command))
            {
                return;
            }

            if (SCCGETUSEROPTION_COMMAND.Equals(command))
            {
                return;
            }

            if (SCCISMULTICHECKOUTENABLED_COMMAND.Equals(command))
            {
                return;
            }

            if (SCCPOPULATEDIRLIST_COMMAND.Equals(command))
            {
                return;
            }

            if (SCCPOPULATELIST_COMMAND.Equals(command))
            {
                return;
            }

            if (SCCQUERYCHANGES_COMMAND.Equals(command))
            {
                return;
            }

            if (SCCQUERYINFO_COMMAND.Equals(command))
            {
                DoSccQueryInfo(properties);
                return;
            }

            if (SCCREMOVE_COMMAND.Equals(command))
            {
                return;
            }

            if (SCCREMOVEDIR_COMMAND.Equals(command))
            {
                return;
            }

            if (SCCRENAME_COMMAND.Equals(command))
            {
                return;
            }

            if (SCCRUNSCC_COMMAND.Equals(command))
            {
                return;
            }

            if (SCCSETOPTION_COMMAND.Equals(command))
            {
                return;
            }

            if (SCCUNCHECKOUT_COMMAND.Equals(command))
            {
                DoSccUncheckout(properties);
                return;
            }

            if (SCCWILLCREATESCCFILE_COMMAND.Equals(command))
            {
                return;
            }

            // Reached only for a name outside the 39 constants. The name is traced at error level
            // before the reply is set to SCC_E_OPNOTSUPPORTED (-14).
            RTCTrace.Msg(TraceLevel.Error, string.Format("JazzScciCommandHandler.HandleCommand(): Unknown command given: Command = {0}", command));
            properties.Add(CommandHandlerRegistry.KEY_RESULT, SCC_E_OPNOTSUPPORTED.ToString());
        }

        /// <summary>
        /// Creates a provider for the caller through the factory and runs its SccInitialize. On
        /// SCC_OK it returns the provider's name, capability bits, label and comment lengths,
        /// together with the context id the factory assigned. Every other serviced command needs
        /// that id to find the same provider again. A missing CallerName, a null provider, or a
        /// missing or non-numeric process id each answer SCC_E_NONSPECIFICERROR before
        /// SccInitialize is called.
        /// </summary>
        private void DoSccInitialize(IDictionary<string, string> properties)
        {
            string callerName = null;
            // CallerName is required. It is passed both to the factory and to the provider's
            // SccInitialize.
            if (!properties.TryGetValue("CallerName", out callerName))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            int contextId = -1;
            // Along with the provider, the factory returns through contextId the key that
            // GetInstance later uses to find it. If the provider is null, this id is never sent
            // back.
            IJazzScmScci jazzScmScci = JazzScmScciFactory.GetJazzScmScciProvider(callerName, out contextId);
            if (jazzScmScci == null)
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            // Find the process ID
            string processIdStr = null;
            int processId = 0;
            // Because of the short-circuit, Int32.TryParse runs only when the entry exists. A
            // value such as 12ab fails to parse and the request is rejected.
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_PROCESSID, out processIdStr) || !Int32.TryParse(processIdStr, out processId))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            // Variables into which we read the output fields
            int result = 0;
            // These start empty or zero and are passed by ref, so whatever the provider sets is
            // exactly what gets sent back.
            string tempSccName = string.Empty;
            uint tempSccCaps = 0;
            string tempAuxPathLabel = string.Empty;
            int tempCheckoutCommentLen = 0;
            int tempCommentLen = 0;

            // IntPtr.Zero is passed for the pointer argument. The caller's values travel to the
            // provider only as the strings and numbers read from the dictionary.
            result = jazzScmScci.SccInitialize(IntPtr.Zero, callerName, ref tempSccName, ref tempSccCaps, ref tempAuxPathLabel, ref tempCheckoutCommentLen, ref tempCommentLen, processId);

            // This line writes the result whatever its value, so once the provider is reached the
            // caller always finds KEY_RESULT.
            properties[CommandHandlerRegistry.KEY_RESULT] = result.ToString();
            // The output fields and the context id are added only on SCC_OK. On a failure code the
            // reply holds KEY_RESULT alone, and the client gets no context id to use. SccCaps is
            // unsigned and is sent as its decimal text.
            if (result == SCC_OK)
            {
                properties["SccName"] = tempSccName;
                properties["SccCaps"] = tempSccCaps.ToString();
                properties["AuxPathLabel"] = tempAuxPathLabel;
                properties["CheckoutCommentLen"] = tempCheckoutCommentLen.ToString();
                properties["CommentLen"] = tempCommentLen.ToString();
                properties[CommandHandlerRegistry.KEY_CONTEXTID] = contextId.ToString();
            }
        }

        /// <summary>
        /// Looks up the provider by the context id from SccInitialize and runs its SccUninitialize,
        /// returning only the result code. A missing or non-numeric id, or an id for which
        /// GetInstance returns no provider, gives SCC_E_NONSPECIFICERROR.
        /// </summary>
        private void DoSccUninitialize(IDictionary<string, string> properties)
        {
            string contextIdString = null;
            int contextId = -1;
            // Every serviced handler except DoSccInitialize opens with this two-step check. The
            // key must exist, and its value must parse as an int: 3 passes, abc fails.
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_CONTEXTID, out contextIdString))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }
            if (!Int32.TryParse(contextIdString, out contextId))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            // A null from GetInstance is treated as an unknown context and rejected before any
            // provider call.
            IJazzScmScci jazzScmScci = JazzScmScciFactory.GetInstance(contextId);
            if (jazzScmScci == null)
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            // The provider's code is passed through unchanged, and nothing else is written.
            int result = jazzScmScci.SccUninitialize();
            properties[CommandHandlerRegistry.KEY_RESULT] = result.ToString();
        }

        /// <summary>
        /// Passes the user, project name, local path and auxiliary path to the provider by ref, and
        /// writes back what it returns when the call gives SCC_OK. None of these inputs is
        /// required: absent strings become empty, and absent or unparsable booleans become false.
        /// </summary>
        private void DoSccGetProjPath(IDictionary<string, string> properties)
        {
            string contextIdString = null;
            int contextId = -1;
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_CONTEXTID, out contextIdString))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }
            if (!Int32.TryParse(contextIdString, out contextId))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            IJazzScmScci jazzScmScci = JazzScmScciFactory.GetInstance(contextId);
            if (jazzScmScci == null)
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }
            
            int result = 0;
            string user = null;
            string projectName = null;
            string localProjectPath = null;
            string auxProjPath = null;
            bool allowChangePath = false;
            string allowChangePathStr = null;
            bool isNew = false;
            string isNewStr = null;

            // Grab all the parameters
            properties.TryGetValue("User", out user);
            // These lookups ignore the return value. A missing key leaves the variable null, and
            // the checks below turn it into an empty string, so the provider never gets null for
            // these four.
            properties.TryGetValue("ProjectName", out projectName);
            properties.TryGetValue("LocalProjectPath", out localProjectPath);
            properties.TryGetValue("AuxProjPath", out auxProjPath);
            properties.TryGetValue("AllowChangePath", out allowChangePathStr);
            // Boolean.TryParse accepts true or false in any letter case. Null, a missing key, or
            // text such as yes leaves allowChangePath false.
            Boolean.TryParse(allowChangePathStr, out allowChangePath);
            properties.TryGetValue("New", out isNewStr);
            // isNew is both an input and an output. The provider may change it, and it comes back
            // as True or False through bool.ToString.
            Boolean.TryParse(isNewStr, out isNew);

            if (user == null)
            {
                user = string.Empty;
            }
            if (projectName == null)
            {
                projectName = string.Empty;
            }
            if (localProjectPath == null)
            {
                localProjectPath = string.Empty;
            }
            if (auxProjPath == null)
            {
                auxProjPath = string.Empty;
            }

            // All four strings go by ref, so the provider can replace any of them. allowChangePath
            // goes by value.
            result = jazzScmScci.SccGetProjPath(IntPtr.Zero, ref user, ref projectName, ref localProjectPath, ref auxProjPath, allowChangePath, ref isNew);

            properties[CommandHandlerRegistry.KEY_RESULT] = result.ToString();
            if (result == SCC_OK)
            {
                properties["User"] = user;
                properties["ProjectName"] = projectName;
                properties["AuxProjPath"] = auxProjPath; 
                properties["New"] = isNew.ToString();
                // The local path is written back only when the request allowed it to change.
                // Otherwise the reply keeps whatever LocalProjectPath entry the request itself
                // carried.
                if (allowChangePath)
                {
                    properties["LocalProjectPath"] = localProjectPath;
                }
            }
        }

        /// <summary>
        /// Opens a project on this context's provider using the user, project name, local and
        /// auxiliary paths, comment and flags from the request. On SCC_OK it returns the user,
        /// project name and auxiliary path. Every input is optional: missing strings are sent
        /// empty, and a missing or bad Flags value is sent as 0.
        /// </summary>
        private void DoSccOpenProject(IDictionary<string, string> properties)
        {
            string contextIdString = null;
            int contextId = -1;
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_CONTEXTID, out contextIdString))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }
            if (!Int32.TryParse(contextIdString, out contextId))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            IJazzScmScci jazzScmScci = JazzScmScciFactory.GetInstance(contextId);
            if (jazzScmScci == null)
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            // These key names are local to this method. The same User, ProjectName,
            // LocalProjectPath and AuxProjPath names appear as literals in DoSccGetProjPath, so
            // renaming one means changing both places.
            const string SCC_ARG_USER = "User";
            const string SCC_ARG_PROJNAME = "ProjectName";
            const string SCC_ARG_LOCPATH = "LocalProjectPath";
            const string SCC_ARG_AUXPROJPATH = "AuxProjPath";
            const string SCC_ARG_COMMENT = "Comment";
            const string SCC_ARG_FLAGS = "Flags";

            int result = 0; 
            string userStr = null;
            string projectNameStr = null;
            string localProjectPath = null;
            string auxProjPath = null;
            string comment = null;
            string flagsStr = null;
            int flags = 0;

            properties.TryGetValue(SCC_ARG_USER, out userStr);
            properties.TryGetValue(SCC_ARG_PROJNAME, out projectNameStr);
            properties.TryGetValue(SCC_ARG_LOCPATH, out localProjectPath);
            properties.TryGetValue(SCC_ARG_AUXPROJPATH, out auxProjPath);
            properties.TryGetValue(SCC_ARG_COMMENT, out comment);
            properties.TryGetValue(SCC_ARG_FLAGS, out flagsStr);

            if (userStr == null)
            {
                userStr = string.Empty;
            }
            if (projectNameStr == null)
            {
                projectNameStr = string.Empty;
            }
            if (localProjectPath == null)
            {
                localProjectPath = string.Empty;
            }
            if (auxProjPath == null)
            {
                auxProjPath = string.Empty;
            }
            if (comment == null)
            {
                comment = string.Empty;
            }
            flags = 0;
            // Int32.TryParse sets its out value to 0 on failure, so a missing or non-numeric Flags
            // entry is sent as 0. For example, Flags=16 is sent as 16 and Flags=x as 0.
            Int32.TryParse(flagsStr, out flags);

            // Only the user and the auxiliary path go by ref. The project name goes by value, so
            // the ProjectName written back on success is the text the request sent, or empty if it
            // sent none.
            result = jazzScmScci.SccOpenProject(IntPtr.Zero, ref userStr, projectNameStr, localProjectPath, ref auxProjPath, comment, IntPtr.Zero, flags);

            properties[CommandHandlerRegistry.KEY_RESULT] = result.ToString();
            if (result == SCC_OK)
            {
                properties[SCC_ARG_USER] = userStr;
                properties[SCC_ARG_PROJNAME] = projectNameStr;
                properties[SCC_ARG_AUXPROJPATH] = auxProjPath;
            }
        }

        /// <summary>
        /// Looks up this context's provider and runs its SccCloseProject. The reply carries the
        /// provider's code and no other fields.
        /// </summary>
        private void DoSccCloseProject(IDictionary<string, string> properties)
        {
            string contextIdString = null;
            int contextId = -1;
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_CONTEXTID, out contextIdString))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }
            if (!Int32.TryParse(contextIdString, out contextId))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            IJazzScmScci jazzScmScci = JazzScmScciFactory.GetInstance(contextId);
            if (jazzScmScci == null)
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }
            
            int result = jazzScmScci.SccCloseProject();
            properties[CommandHandlerRegistry.KEY_RESULT] = result.ToString();
        }

        /// <summary>
        /// Runs the provider's SccProperties for a single FileName entry. Unlike the optional
        /// strings in the project commands, a missing FileName is an error. A present but empty
        /// value is passed through as given.
        /// </summary>
        private void DoSccProperties(IDictionary<string, string> properties)
        {
            string contextIdString = null;
            int contextId = -1;
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_CONTEXTID, out contextIdString))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }
            if (!Int32.TryParse(contextIdString, out contextId))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            IJazzScmScci jazzScmScci = JazzScmScciFactory.GetInstance(contextId);
            if (jazzScmScci == null)
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            const string SCC_ARG_FILENAME = "FileName";

            string fileName = null;
            if (!properties.TryGetValue(SCC_ARG_FILENAME, out fileName))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            // The file name goes to the provider exactly as received, with no existence check
            // here.
            int result = jazzScmScci.SccProperties(IntPtr.Zero, fileName);
            
            // No output params from this function
            properties[CommandHandlerRegistry.KEY_RESULT] = result.ToString();
        }

        /// <summary>
        /// Reads the file list named by KEY_FILEOFFILES, checks its line count against
        /// KEY_NUMFILES, and passes the list to the provider's SccHistory. Only the result code
        /// comes back to the caller.
        /// </summary>
        private void DoSccHistory(IDictionary<string, string> properties)
        {
            string contextIdString = null;
            int contextId = -1;
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_CONTEXTID, out contextIdString))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }
            if (!Int32.TryParse(contextIdString, out contextId))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            IJazzScmScci jazzScmScci = JazzScmScciFactory.GetInstance(contextId);
            if (jazzScmScci == null)
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            // Find number of files
            string numFilesStr = null;
            int numFiles = 0;
            // NumFiles is required even though the list file has its own length. The count acts as
            // a check that the file is neither short nor long.
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_NUMFILES, out numFilesStr) || !Int32.TryParse(numFilesStr, out numFiles))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            // Read in the File Of Files
            string fofPath = null;
            // The list file path is required; without it this handler has no files to pass on.
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_FILEOFFILES, out fofPath))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }
            // One path per line, read as UTF-8 like the request itself.
            // Zero lines is rejected, as is a count mismatch such as NumFiles 3 against 2 lines.
            string[] fofFiles = ReadLinesFromFile(fofPath);
            if (fofFiles == null || fofFiles.Length <= 0 || fofFiles.Length != numFiles)
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            int flags = 0; // "This parameter is reserved and must be 0"
            // The count given to the provider is the array length, which after the check above
            // equals NumFiles. IntPtr.Zero fills both pointer arguments.
            int result = jazzScmScci.SccHistory(IntPtr.Zero, fofFiles.Length, fofFiles, flags, IntPtr.Zero);
            
            // No output params from this function (history is ignored)
            properties[CommandHandlerRegistry.KEY_RESULT] = result.ToString();
        }

        /// <summary>
        /// Reads the file list the same way as the other multi-file handlers and asks the provider
        /// for one status per file. It writes the statuses, one decimal number per line, to a
        /// temporary file and returns that file's path in KEY_OUTPUTFILE. The reply itself carries
        /// only the result code and the path, so the client must read the file to get the statuses.
        /// </summary>
        private void DoSccQueryInfo(IDictionary<string, string> properties)
        {
            string contextIdString = null;
            int contextId = -1;
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_CONTEXTID, out contextIdString))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }
            if (!Int32.TryParse(contextIdString, out contextId))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            IJazzScmScci jazzScmScci = JazzScmScciFactory.GetInstance(contextId);
            if (jazzScmScci == null)
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            // Find number of files
            string numFilesStr = null;
            int numFiles = 0;
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_NUMFILES, out numFilesStr) || !Int32.TryParse(numFilesStr, out numFiles))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            // Read in the File Of Files
            string fofPath = null;
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_FILEOFFILES, out fofPath))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }
            string[] fofFiles = ReadLinesFromFile(fofPath);
            if (fofFiles == null || fofFiles.Length <= 0 || fofFiles.Length != numFiles)
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            // Create the status list and pre-populate in case we don't get an error-free SccQueryInfo call
            int[] statusList = new int[fofFiles.Length];
            // Every slot starts at -1, so a slot the provider leaves untouched is written out as
            // -1. For three files where only the first two are set, the third line of the output
            // reads -1.
            for (int i = 0; i < statusList.Length; i++)
            {
                statusList[i] = -1;
            }

            // statusList goes by ref, so the provider may replace the array. The lines written
            // below follow whatever array it leaves, not fofFiles.
            int result = jazzScmScci.SccQueryInfo(fofFiles.Length, fofFiles, ref statusList);
            // KEY_RESULT is set before the file is written, so a failed write does not change the
            // reported code.
            properties[CommandHandlerRegistry.KEY_RESULT] = result.ToString();

            // Transfer the status to a string array so we can write it to a file
            string[] statusStrings = new string[statusList.Length];
            // Line i of the output file holds the status at index i. Three files give three lines,
            // for example 1, 0 and -1.
            for (int i = 0; i < statusList.Length; i++)
            {
                statusStrings[i] = statusList[i].ToString();
            }
            // The path depends only on the provider's UniqueKey and the context id, so a later
            // query on the same context replaces this file.
            String outputFilePath = ComputeOutputFilePath(jazzScmScci.UniqueKey, contextId);
            // ASCII is enough because each line holds only digits and possibly a leading minus
            // sign.
            if (!WriteLinesToFile(statusStrings, outputFilePath, Encoding.ASCII))
            {
                RTCTrace.Msg(TraceLevel.Error, "JazzScciCommandHandler.DoSccQueryInfo(): Error writing status list to file");
            }
            // The path is returned whether or not the write succeeded. A failure is recorded only
            // in the trace.
            properties[CommandHandlerRegistry.KEY_OUTPUTFILE] = outputFilePath;
        }

        /// <summary>
        /// Follows the same steps as DoSccQueryInfo but calls the provider's SccDirQueryInfo.
        /// Reading the list, the -1 defaults and writing the output file are identical.
        /// </summary>
        private void DoSccDirQueryInfo(IDictionary<string, string> properties)
        {
            string contextIdString = null;
            int contextId = -1;
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_CONTEXTID, out contextIdString))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }
            if (!Int32.TryParse(contextIdString, out contextId))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            IJazzScmScci jazzScmScci = JazzScmScciFactory.GetInstance(contextId);
            if (jazzScmScci == null)
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            // Find number of files
            string numFilesStr = null;
            int numFiles = 0;
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_NUMFILES, out numFilesStr) || !Int32.TryParse(numFilesStr, out numFiles))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            // Read in the File Of Files
            string fofPath = null;
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_FILEOFFILES, out fofPath))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }
            string[] fofFiles = ReadLinesFromFile(fofPath);
            if (fofFiles == null || fofFiles.Length <= 0 || fofFiles.Length != numFiles)
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            // Create the status list and pre-populate in case we don't get an error-free SccQueryInfo call
            int[] statusList = new int[fofFiles.Length];
            // As in DoSccQueryInfo, -1 marks a slot the provider did not fill.
            for (int i = 0; i < statusList.Length; i++)
            {
                statusList[i] = -1;
            }

            // A directory request and a file request on the same context write the same output
            // file.
            int result = jazzScmScci.SccDirQueryInfo(fofFiles.Length, fofFiles, ref statusList);
            properties[CommandHandlerRegistry.KEY_RESULT] = result.ToString();

            // Transfer the status to a string array so we can write it to a file
            string[] statusStrings = new string[statusList.Length];
            for (int i = 0; i < statusList.Length; i++)
            {
                statusStrings[i] = statusList[i].ToString();
            }
            String outputFilePath = ComputeOutputFilePath(jazzScmScci.UniqueKey, contextId);
            // A failed write is traced, and the path is still returned below.
            if (!WriteLinesToFile(statusStrings, outputFilePath, Encoding.ASCII))
            {
                RTCTrace.Msg(TraceLevel.Error, "JazzScciCommandHandler.DoSccDirQueryInfo(): Error writing status list to file");
            }
            properties[CommandHandlerRegistry.KEY_OUTPUTFILE] = outputFilePath;
        }

        /// <summary>
        /// Checks out the listed files through the provider with the request's comment and flags
        /// fixed at 0, and returns only the result code. The comment is optional and defaults to
        /// empty.
        /// </summary>
        private void DoSccCheckout(IDictionary<string, string> properties)
        {
            string contextIdString = null;
            int contextId = -1;
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_CONTEXTID, out contextIdString))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }
            if (!Int32.TryParse(contextIdString, out contextId))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            IJazzScmScci jazzScmScci = JazzScmScciFactory.GetInstance(contextId);
            if (jazzScmScci == null)
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            // Find number of files
            string numFilesStr = null;
            int numFiles = 0;
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_NUMFILES, out numFilesStr) || !Int32.TryParse(numFilesStr, out numFiles))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            // Read in the File Of Files
            string fofPath = null;
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_FILEOFFILES, out fofPath))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }
            string[] fofFiles = ReadLinesFromFile(fofPath);
            if (fofFiles == null || fofFiles.Length <= 0 || fofFiles.Length != numFiles)
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            // Find comment
            string comment = null;
            // A missing KEY_COMMENT means an empty comment, not an error.
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_COMMENT, out comment))
            {
                comment = string.Empty;
            }

            // Flags is always 0 here. This handler never reads a flags entry from the request.
            int flags = 0;
            int result = jazzScmScci.SccCheckout(IntPtr.Zero, fofFiles.Length, fofFiles, comment, flags, IntPtr.Zero);
            
            // No output params from this function
            properties[CommandHandlerRegistry.KEY_RESULT] = result.ToString();
        }

        /// <summary>
        /// Passes the listed files to the provider's SccUncheckout with flags 0. It takes no
        /// comment and returns only the result code.
        /// </summary>
        private void DoSccUncheckout(IDictionary<string, string> properties)
        {
            string contextIdString = null;
            int contextId = -1;
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_CONTEXTID, out contextIdString))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }
            if (!Int32.TryParse(contextIdString, out contextId))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            IJazzScmScci jazzScmScci = JazzScmScciFactory.GetInstance(contextId);
            if (jazzScmScci == null)
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            // Find number of files
            string numFilesStr = null;
            int numFiles = 0;
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_NUMFILES, out numFilesStr) || !Int32.TryParse(numFilesStr, out numFiles))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            // Read in the File Of Files
            string fofPath = null;
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_FILEOFFILES, out fofPath))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }
            string[] fofFiles = ReadLinesFromFile(fofPath);
            if (fofFiles == null || fofFiles.Length <= 0 || fofFiles.Length != numFiles)
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            int flags = 0;
            // As in checkout, flags are fixed at 0 and IntPtr.Zero fills both pointer arguments.
            int result = jazzScmScci.SccUncheckout(IntPtr.Zero, fofFiles.Length, fofFiles, flags, IntPtr.Zero);
            
            // No output params from this function
            properties[CommandHandlerRegistry.KEY_RESULT] = result.ToString();
        }

        /// <summary>
        /// Checks in the listed files with an optional comment, an optional Options string and a
        /// required integer flags value. Unlike checkout, the flags come from the request. A
        /// missing or non-numeric KEY_FLAGS entry rejects the whole request.
        /// </summary>
        private void DoSccCheckin(IDictionary<string, string> properties)
        {
            string contextIdString = null;
            int contextId = -1;
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_CONTEXTID, out contextIdString))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }
            if (!Int32.TryParse(contextIdString, out contextId))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            IJazzScmScci jazzScmScci = JazzScmScciFactory.GetInstance(contextId);
            if (jazzScmScci == null)
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            // Find number of files
            string numFilesStr = null;
            int numFiles = 0;
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_NUMFILES, out numFilesStr) || !Int32.TryParse(numFilesStr, out numFiles))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            // Read in the File Of Files
            const string SCC_ARG_OPTIONS = "Options";
            string fofPath = null;
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_FILEOFFILES, out fofPath))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }
            string[] fofFiles = ReadLinesFromFile(fofPath);
            if (fofFiles == null || fofFiles.Length <= 0 || fofFiles.Length != numFiles)
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            // Find comment
            string comment = null;
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_COMMENT, out comment))
            {
                comment = string.Empty;
            }

            // Find Options
            string options = null;
            // Options is looked up under the literal key Options rather than a registry constant.
            // An absent entry means an empty string.
            if (!properties.TryGetValue(SCC_ARG_OPTIONS, out options))
            {
                options = string.Empty;
            }

            string flagsStr = null;
            int flags = 0;
            // This check runs after the file list has been read and validated. A request with a
            // good list but no flags still fails with SCC_E_NONSPECIFICERROR.
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_FLAGS, out flagsStr) || !Int32.TryParse(flagsStr, out flags))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }
            // The count, list, comment, flags and options go to the provider in one call, and its
            // code is the whole reply.
            int result = jazzScmScci.SccCheckin(IntPtr.Zero, fofFiles.Length, fofFiles, comment, flags, options);

            // No output params from this function
            properties[CommandHandlerRegistry.KEY_RESULT] = result.ToString();
        }

        /// <summary>
        /// Adds the listed files, taking one integer flag per file from a second line-per-entry
        /// file named by FileOfFlags, and returns only the provider's code. The two files are
        /// matched by line index, so line i of the flags file applies to line i of the file list.
        /// </summary>
        private void DoSccAdd(IDictionary<string, string> properties)
        {
            string contextIdString = null;
            int contextId = -1;
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_CONTEXTID, out contextIdString))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }
            if (!Int32.TryParse(contextIdString, out contextId))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            IJazzScmScci jazzScmScci = JazzScmScciFactory.GetInstance(contextId);
            if (jazzScmScci == null)
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            string numFilesStr = null;
            int numFiles = 0;
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_NUMFILES, out numFilesStr) || !Int32.TryParse(numFilesStr, out numFiles))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            string fofPath = null;
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_FILEOFFILES, out fofPath))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }
            string[] fofFiles = ReadLinesFromFile(fofPath);
            if (fofFiles == null || fofFiles.Length <= 0 || fofFiles.Length != numFiles)
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            string comment = null;
            if (!properties.TryGetValue(CommandHandlerRegistry.KEY_COMMENT, out comment))
            {
                comment = string.Empty;
            }

            const string SCC_ARG_FLAGSFILE = "FileOfFlags";
            string foflagsPath = null;           
            // FileOfFlags is required. Add has no single flags value as checkin does.
            if (!properties.TryGetValue(SCC_ARG_FLAGSFILE, out foflagsPath))
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }
            // The flags file must have exactly as many lines as the file list, which already
            // equals NumFiles. For two files, a flags file holding 0 and 2 passes, and one holding
            // only 0 is rejected.
            string[] fofFlags = ReadLinesFromFile(foflagsPath);
            if (fofFlags == null || fofFlags.Length <= 0 || fofFlags.Length != fofFiles.Length)
            {
                properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                return;
            }

            // One parsed flag per line goes into a new array, and the provider is called only
            // after every line has parsed.
            int[] flags = new int[fofFlags.Length];
            for (int i = 0; i < fofFlags.Length; i++)
            {
                // Each line must parse as an int on its own. TryParse allows surrounding
                // whitespace but not extra text, so a line like 2x stops the request, and the
                // trace names its index and text.
                if (!Int32.TryParse(fofFlags[i], out flags[i]))
                {
                    RTCTrace.Msg(TraceLevel.Error, string.Format("JazzScciCommandHandler.DoSccAdd(): Error parsing integer flag; index = {0}, line = {1}", i, fofFlags[i]));
                    properties[CommandHandlerRegistry.KEY_RESULT] = SCC_E_NONSPECIFICERROR.ToString();
                    return;
                }
            }

            // Here flags is an int array with one entry per file, unlike the single int the other
            // file commands pass.
            int result = jazzScmScci.SccAdd(IntPtr.Zero, fofFiles.Length, fofFiles, comment, flags, IntPtr.Zero);

            // No output params from this function
            properties[CommandHandlerRegistry.KEY_RESULT] = result.ToString();
        }

        #region Helper methods 
        /// <summary>
        /// Builds the reply file path for the query commands: the TEMP directory, or HOME when TEMP
        /// is unset or empty, joined with a name made from the provider key and the context id. For
        /// key 7 and context 2 the path ends in msscci_output_7_2, with no extension.
        /// </summary>
        private String ComputeOutputFilePath(int uniqueId, int contextId)
        {
            // The variable is read on every call, so a change to TEMP within this process is
            // picked up by the next query.
            String tempDir = Environment.GetEnvironmentVariable("TEMP");
            if (String.IsNullOrEmpty(tempDir)) {
                tempDir = Environment.GetEnvironmentVariable("HOME");
            }

            // The name has no per-request part, so two requests with the same key and context
            // share one file, and the later write replaces the earlier one.
            tempDir = ResilientPath.Combine(tempDir, String.Format("msscci_output_{0}_{1}", uniqueId, contextId));
            return tempDir;
        }

        /// <summary>
        /// Writes each string as one line in the given encoding and returns whether the file was
        /// written. Null or empty lines, a null encoding or an empty name return false at once. An
        /// exception from the write is traced and also returns false instead of propagating.
        /// </summary>
        private bool WriteLinesToFile(string[] lines, string fileName, Encoding fileEncoding)
        {
            if (lines == null || lines.Length <= 0 || fileEncoding == null || String.IsNullOrEmpty(fileName))
            {
                RTCTrace.Msg(TraceLevel.Error, "JazzScciCommandHandler.WriteLinesToFile(): Invalid parameters");
                return false;
            }
            
            try
            {
                // File.WriteAllLines creates the file or overwrites an existing one, so no lines
                // from a longer earlier list remain.
                File.WriteAllLines(fileName, lines, fileEncoding);
                return true;
            }
            catch (Exception e)
            {
                // Log error message
                RTCTrace.Msg(TraceLevel.Error, string.Format("JazzScciCommandHandler.WriteLinesToFile(): Error writing lines to file {0}", fileName));
                RTCTrace.Exception(e);
            }
            return false;
        }

        /// <summary>
        /// Returns one array entry per line of the named file, or null when the file does not exist
        /// or cannot be read. Callers reject null and also reject the empty array an empty file
        /// yields.
        /// </summary>
        private string[] ReadLinesFromFile(string fofPath)
        {
            // File.Exists returns false for a null or empty path as well as for a missing file, so
            // all three end here with null.
            if (!File.Exists(fofPath))
            {
                // Log error message
                RTCTrace.Msg(TraceLevel.Error, string.Format("JazzScciCommandHandler.ReadLinesFromFile(): Invalid File of Files Path specified {0}", fofPath));
                return null;
            }

            // Stays null if ReadAllLines throws, so to callers a read error looks the same as a
            // missing file.
            string[] outElements = null;
            try
            {
                // The text is decoded as UTF-8, the encoding the server reads the request in (a
                // byte order mark selects its own encoding), so non-ASCII paths arrive intact.
                outElements = File.ReadAllLines(fofPath);
            }
            catch (Exception e)
            {
                // Log error message
                RTCTrace.Msg(TraceLevel.Error, string.Format("JazzScciCommandHandler.ReadLinesFromFile(): Error reading files from File of Files {0}", fofPath));
                RTCTrace.Exception(e);
            }
            return outElements;
        }

        #endregion
    }
}
