/*
 * Acts as the script-facing mediator for an embedded web browser and adds SCM actions to the hooks
 * its base class registers. Each hook is stored under the name that script uses to call it, and
 * every hook receives the mediator input.
 */
using System.Runtime.InteropServices;
using System.Windows;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.common;
using com.ibm.team.repository.common.util;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.embeddedwebui;
using com.ibm.team.scm.ui.resources;
using System.Windows.Forms;
using System.Windows.Threading;

namespace com.ibm.team.scm.ui.embeddedwebui
{
    [ComVisible(true)] // required for scripting control
    public class ScriptingMediatorObject : EmbeddedScriptingMediator
    {
        public ScriptingMediatorObject(ScriptingMediatorInput input, WebBrowser webBrowser, Dispatcher obj)
            : base(input, webBrowser, obj)
        {
        }

        #region Hooks

        protected override void populateHooks()
        {
            // Base hooks are registered first, so any key set below with the same name replaces
            // the base entry.
            base.populateHooks();

            Hooks["addStreams"] = new AddStreamsHook(this, input);
            Hooks["showRepositoryFilesView"] = new ShowRepositoryFilesHook(input);
            // Both comparison actions use the same hook type; the name passed in is what tells
            // them apart.
            Hooks["compareBaselines"] = new CompareHook("compareBaselines", input);
            Hooks["compareHistories"] = new CompareHook("compareHistories", input);
            Hooks["openChanges"] = new OpenChangesHook(input);
        }

        #endregion
    }
}
