/*
 * Exercises two classes that need no WPF. One is the connection page preferences, which persist
 * lists of values to a named file. The other is a notification trigger that filters news items by
 * category and severity.
 */
using System.Linq;
using com.ibm.team.feeds.notifications;
using com.ibm.team.foundation.notificationframework;
using com.ibm.team.process.ui.authentication;
using Xunit;

namespace Tests.artifacts
{
    // Logic of the team artifacts screens that runs without WPF: the login page's Kerberos
    // history and the rule that lets desktop notifications through.
    public class TeamArtifactsTests
    {
        [Fact]
        public void LoginPageKeepsKerberosRealmsAndKdcsApart()
        {
            // A unique file name keeps values stored by other runs out of the lists read back.
            string file = "connectionpage_" + System.Guid.NewGuid().ToString("N") + ".prefs";
            RepositoryConnectionPagePreferencesManager prefs = new RepositoryConnectionPagePreferencesManager(file);
            prefs.StoreKerberosRealms("EXAMPLE.ORG");
            prefs.StoreKerberosKDCs("kdc.example.org");
            prefs.StoreKerberosConfigFiles("/etc/krb5.conf");
            prefs.StoreUserId("alice");

            // A second manager on the same file reads what the first one stored. So each list was
            // persisted and comes back holding only its own value, with realms and KDCs not mixed.
            RepositoryConnectionPagePreferencesManager reread = new RepositoryConnectionPagePreferencesManager(file);
            Assert.Equal(new[] { "EXAMPLE.ORG" }, reread.GetKerberosRealms().ToArray());
            Assert.Equal(new[] { "kdc.example.org" }, reread.GetKerberosKDCs().ToArray());
            Assert.Equal(new[] { "/etc/krb5.conf" }, reread.GetKerberosConfigFiles().ToArray());
            Assert.Equal(new[] { "alice" }, reread.GetUserIds().ToArray());
        }

        [Fact]
        public void TriggerLetsThroughOnlyTheChosenSeveritiesOfItsCategory()
        {
            NotificationTrigger trigger = new NotificationTrigger("t1", "builds", "popup");
            trigger.ShowError = true;
            trigger.ShowInfo = true;
            trigger.ShowWarning = false;

            Assert.True(trigger.shouldHandle("builds", "buildFailed", new NewsItemNotificationInfo { Severity = NotificationInfo.ERROR }));
            Assert.True(trigger.shouldHandle("builds", "buildDone", new NewsItemNotificationInfo { Severity = NotificationInfo.INFO }));
            // The warning is dropped because ShowWarning was turned off.
            Assert.False(trigger.shouldHandle("builds", "buildSlow", new NewsItemNotificationInfo { Severity = NotificationInfo.WARNING }));
            // An error in the "feeds" category is dropped because the trigger was created for
            // "builds".
            Assert.False(trigger.shouldHandle("feeds", "buildFailed", new NewsItemNotificationInfo { Severity = NotificationInfo.ERROR }));
        }
    }
}
