/*
 * Checks that MSSCCI preferences persist across instances: a value set on the shared
 * MsScciPreferenceManager instance is read back by a newly constructed preferences object, and a
 * setting made through a fresh instance leaves a value written through the shared one intact.
 * Another test writes a prefs XML file containing a comment, updates a group through
 * UserPreferences and reloads it. The last test stores a compare tool choice, loads it into a new
 * ExternalCompareToolPreferences and maps it to compare options with MsscciCompareOptions. Each
 * test resets the shared values in a finally block.
 */
using System.Diagnostics;
using com.ibm.team.msscci.common.clientenv;
using com.ibm.team.msscci.common.@internal.preferences;
using com.ibm.team.scm.common;
using Tests.core;
using Xunit;
using CompareConstants = com.ibm.team.foundation.core.preferences.ExternalCompareToolPreferences;

namespace Tests.msscci
{
    // The MSSCCI preferences: what the preference dialogs set is stored in the host's
    // preferences folder and read back by the next session, and the compare tool chosen there
    // becomes the compare options the provider hands to the compare editor.
    [Collection(RepositoryClientCollection.Name)]
    public class PreferenceTests
    {
        [Fact]
        public void StoresSccPreferencesForTheNextSession()
        {
            MsScciSccPreferences session = MsScciPreferenceManager.DefaultInstance.SccPreferences;
            // The current values are saved so that the finally block can put them back for later
            // tests in the collection.
            bool deliver = session.DeliverChangesOnCheckIn;
            TraceLevel level = session.GlobalTraceLevel;
            try
            {
                // Setting the negation makes this a change whichever value was stored before.
                session.DeliverChangesOnCheckIn = !deliver;
                session.GlobalTraceLevel = TraceLevel.Verbose;

                // A newly constructed instance has only storage to read from, so matching values
                // show that the setters persisted them.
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
        public void SettingOnAFreshInstanceKeepsTheOtherStoredPreferences()
        {
            MsScciSccPreferences session = MsScciPreferenceManager.DefaultInstance.SccPreferences;
            bool lockFile = session.LockFileOnCheckout;
            try
            {
                session.LockFileOnCheckout = !MsScciSccPreferences.DEFAULT_PREFERENCE_CHECKOUT_LOCKFILE;
                // Setting GetOverwriteLocal through a fresh instance, with the value it already
                // has, saves from an instance other than the session's; the lock preference set
                // just before must still read back as set.
                new MsScciSccPreferences().GetOverwriteLocal = session.GetOverwriteLocal;
                Assert.Equal(!MsScciSccPreferences.DEFAULT_PREFERENCE_CHECKOUT_LOCKFILE, session.LockFileOnCheckout);
            }
            finally
            {
                session.LockFileOnCheckout = lockFile;
            }
        }

        [Fact]
        public void APreferenceHoldingACommentIsUpdated()
        {
            string folder = System.IO.Path.Combine(ClientTestEnvironment.DataFolder, "preferences");
            System.IO.Directory.CreateDirectory(folder);
            // The XML comment inside the group is the case under test, sitting alongside the one
            // entry element.
            System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "comment.prefs"),
                "<?xml version=\"1.0\" standalone=\"yes\"?><jazz><group key=\"a\"><!-- edited by hand --><entry id=\"x\" /></group></jazz>");

            var prefs = com.ibm.team.foundation.core.preferences.UserPreferences.GetCurrentPreferences("comment.prefs");
            var group = prefs.GetPreferences("group")[0];
            group.Put("key", "b");
            prefs.UpdatePreference(group);
            prefs.Save();

            // After the reload the group must hold key b and exactly one child, of type entry, so
            // the comment is neither returned as a child nor lost with the update.
            var next = com.ibm.team.foundation.core.preferences.UserPreferences.ReloadCurrentPreferences("comment.prefs").GetPreferences("group")[0];
            Assert.Equal("b", next.Get("key"));
            Assert.Equal("entry", Assert.Single(next.GetAllChildPreferences()).Type);
        }

        [Fact]
        public void TheChosenCompareToolBecomesTheCompareOptions()
        {
            ExternalCompareToolPreferences session = MsScciPreferenceManager.DefaultInstance.ExternalCompareToolPreferences;
            try
            {
                session.UseExternalEditor = true;
                session.CurrentToolName = "KDiff3";
                // StoreExternalCompareEditor persists the choice; on a new instance,
                // FillWithDefaultValues and then LoadExternalEditorPreferences read it back.
                session.StoreExternalCompareEditor();

                ExternalCompareToolPreferences next = new ExternalCompareToolPreferences();
                next.FillWithDefaultValues();
                next.LoadExternalEditorPreferences();
                Assert.Equal("KDiff3", next.CurrentToolName);

                IExternalCompareOptions options = MsscciCompareOptions.GetCompareEditorOptions(next.CurrentTool, next.CompareAction, next.UseExternalEditor);
                Assert.True(options.UseExternalEditor);
                Assert.Equal(next.CurrentTool.TwoWayCompareExecutable, options.TwoWayExecutable);
                Assert.Equal(next.CurrentTool.TwoWayLocalArgs, options.TwoWayLocalArguments);
                // With the external editor on and the stored compare action, the filter
                // instruction comes out as ALWAYS.
                Assert.Equal(CompareConstants.ALWAYS, options.ExternalEditorFilterInstruction);

                // Either DONT_OPEN_DEFAULT_TOOL as the action or a null tool turns the external
                // editor off, even though true is passed.
                Assert.False(MsscciCompareOptions.GetCompareEditorOptions(next.CurrentTool, CompareConstants.DONT_OPEN_DEFAULT_TOOL, true).UseExternalEditor);
                Assert.False(MsscciCompareOptions.GetCompareEditorOptions(null, next.CompareAction, true).UseExternalEditor);
            }
            finally
            {
                // Defaults are reset and stored rather than the prior values restored, so after
                // this test the stored compare tool is the default one.
                session.ResetEditorPreferences();
                session.StoreExternalCompareEditor();
            }
        }
    }
}
