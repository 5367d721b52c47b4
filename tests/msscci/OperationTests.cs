using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.msscci.@internal;
using com.ibm.team.msscci.common.@internal.preferences;
using com.ibm.team.msscci.operations;
using com.ibm.team.msscci.util;
using com.ibm.team.repository;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui;
using Tests.core;
using Tests.scm;
using Xunit;

namespace Tests.msscci
{
    // The MSSCCI operations as the provider runs them for the IDE, in the sandbox of the open
    // project (loaded from alice's workspace) against the two stand-ins, with the dispatcher of the
    // host's UI thread. The provider shows a WPF progress dialog and, when done, WPF dialogs; the
    // operations below show none. Check out, check in, undo check out, remove and rename can't run
    // under Mono: on their way they validate the repository connection with a method that names the
    // WPF login dialog.
    [Collection(RepositoryClientCollection.Name)]
    public class OperationTests : IDisposable
    {
        private readonly ScmStandIns standIns = new ScmStandIns();
        private readonly MsScciSccPreferences preferences = MsScciPreferenceManager.DefaultInstance.SccPreferences;
        private readonly bool associateWorkItem;
        private readonly SessionDataCache session = new SessionDataCache();
        private readonly Dispatcher ui = StartUiThread();
        private readonly string workspace;
        private readonly string sandbox;

        public OperationTests()
        {
            associateWorkItem = preferences.AssociateWorkitemOnCheckIn;
            preferences.AssociateWorkitemOnCheckIn = false;
            workspace = standIns.Server.Scm.AddWorkspace("alice", "Alice Dev", standIns.Stream);
            sandbox = standIns.NewSandbox("msscci");
            FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, standIns.Repository, workspace, null, null);
            // What SccOpenProject does: the project's sandbox becomes the session's.
            SessionDataCache.SandboxPath = sandbox;
        }

        public void Dispose()
        {
            preferences.AssociateWorkitemOnCheckIn = associateWorkItem;
            SessionDataCache.Reset();
            ui.InvokeShutdown();
            standIns.Dispose();
        }

        [Fact]
        public void SccAddSharesTheNewFolderIntoTheChosenComponentWithTheComment()
        {
            string lib = Path.Combine(sandbox, "Lib");
            Directory.CreateDirectory(lib);
            File.WriteAllText(Path.Combine(lib, "util.c"), "int util() { return 1; }\n");

            // What the share wizard hands over: the workspace and component chosen, the folder to share.
            ShareArguments arguments = new ShareArguments
            {
                Sandbox = sandbox,
                ShareRoots = new List<string> { lib },
                Output = new ShareWizardOutput
                {
                    Repository = standIns.Repository,
                    Workspace = ScmClient.DefaultInstance.GetWorkspace(standIns.Repository, workspace, null).Workspace,
                    Component = ScmClient.DefaultInstance.GetComponentByIdFromWorkspace(standIns.Repository, workspace, standIns.Component, null),
                    ShareRoots = new List<string> { lib },
                },
            };
            Share share = new Share(ui, session, arguments, "Adds the library");

            Assert.Equal(BaseOperation.OPERATION_OK, share.Execute(null));
            Assert.Null(share.Failure);
            Assert.Null(share.Advises);
            Assert.Equal("Adds the library", standIns.Server.Scm.ChangeSetComment(Assert.Single(share.ChangeSetsCommitted)));
            Assert.Equal("int util() { return 1; }\n", standIns.Server.Scm.FileContent(workspace, standIns.Component, "Lib/util.c"));
            Assert.True(FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, Path.Combine(lib, "util.c"), null).Shared);

            // A second share of the same folder is refused, and the user is advised of it.
            Share again = new Share(ui, session, arguments, "Again");
            again.Execute(null);
            TeamRepositoryException refused = Assert.IsType<TeamRepositoryException>(again.Failure);
            Assert.Null(again.ChangeSetsCommitted);
            Assert.Equal(refused.Message, Assert.Single(Assert.Single(again.Advises).SubOperations).Message);
        }

        private static Dispatcher StartUiThread()
        {
            Dispatcher dispatcher = null;
            ManualResetEvent started = new ManualResetEvent(false);
            Thread thread = new Thread(() =>
            {
                dispatcher = Dispatcher.CurrentDispatcher;
                started.Set();
                Dispatcher.Run();
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            started.WaitOne();
            return dispatcher;
        }

        // The operation as SccAdd makes it. Its progress dialog is a WPF window, and so are the
        // advice and error dialogs its WorkerCompleted shows: that method names the advice dialog
        // class, so under Mono it can't be compiled even when it shows nothing. The override keeps
        // the exception and what the method hands to the advice dialog (its first step,
        // MsscciUtil.GetAdvises).
        private sealed class Share : ShareOperation
        {
            public Share(Dispatcher ui, SessionDataCache session, ShareArguments arguments, string comment)
                : base(ui, "Share", session, arguments, comment) { }

            public Exception Failure { get; private set; }

            public OperationData[] Advises { get; private set; }

            protected override IProgressViewer GetProgressViewer(DependencyObject parent, string title) { return new HiddenProgressViewer(); }

            protected override void WorkerCompleted(object argument, int result, bool wasCancelled, Exception exception)
            {
                Failure = exception;
                Advises = MsscciUtil.GetAdvises(exception, OperationTitle);
            }
        }
    }
}
