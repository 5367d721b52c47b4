using System.Diagnostics;
using com.ibm.team.msscci.common.clientenv;
using com.ibm.team.msscci.common.@internal.preferences;
using com.ibm.team.scm.common;
using Tests.core;
using Xunit;
using CompareConstants = com.ibm.team.foundation.core.preferences.ExternalCompareToolPreferences;

namespace Tests.msscci
{
    // The MSSCCI preferences (V9): what the preference dialogs set is stored in the host's
    // preferences folder and read back by the next session, and the compare tool chosen there
    // becomes the compare options the provider hands to the compare editor.
    [Collection(RepositoryClientCollection.Name)]
    public class PreferenceTests
    {
        [Fact]
        public void StoresSccPreferencesForTheNextSession()
        {
            MsScciSccPreferences session = MsScciPreferenceManager.DefaultInstance.SccPreferences;
            bool deliver = session.DeliverChangesOnCheckIn;
            TraceLevel level = session.GlobalTraceLevel;
            try
            {
                session.DeliverChangesOnCheckIn = !deliver;
                session.GlobalTraceLevel = TraceLevel.Verbose;

                MsScciSccPreferences next = new MsScciSccPreferences();
                Assert.Equal(!deliver, next.DeliverChangesOnCheckIn);
                Assert.Equal(TraceLevel.Verbose, next.GlobalTraceLevel);
            }
            finally
            {
                session.DeliverChangesOnCheckIn = deliver;
                session.GlobalTraceLevel = level;
            }
        }

        [Fact]
        public void TheChosenCompareToolBecomesTheCompareOptions()
        {
            ExternalCompareToolPreferences session = MsScciPreferenceManager.DefaultInstance.ExternalCompareToolPreferences;
            try
            {
                session.UseExternalEditor = true;
                session.CurrentToolName = "KDiff3";
                session.StoreExternalCompareEditor();

                ExternalCompareToolPreferences next = new ExternalCompareToolPreferences();
                next.FillWithDefaultValues();
                next.LoadExternalEditorPreferences();
                Assert.Equal("KDiff3", next.CurrentToolName);

                IExternalCompareOptions options = MsscciCompareOptions.GetCompareEditorOptions(next.CurrentTool, next.CompareAction, next.UseExternalEditor);
                Assert.True(options.UseExternalEditor);
                Assert.Equal(next.CurrentTool.TwoWayCompareExecutable, options.TwoWayExecutable);
                Assert.Equal(next.CurrentTool.TwoWayLocalArgs, options.TwoWayLocalArguments);
                Assert.Equal(CompareConstants.ALWAYS, options.ExternalEditorFilterInstruction);

                Assert.False(MsscciCompareOptions.GetCompareEditorOptions(next.CurrentTool, CompareConstants.DONT_OPEN_DEFAULT_TOOL, true).UseExternalEditor);
                Assert.False(MsscciCompareOptions.GetCompareEditorOptions(null, next.CompareAction, true).UseExternalEditor);
            }
            finally
            {
                session.ResetEditorPreferences();
                session.StoreExternalCompareEditor();
            }
        }
    }
}
