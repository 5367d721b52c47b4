/*
 * Starts each browser executable under xvfb-run and mono with a host process id, a key, a log
 * prefix and a trace level, then acts as the host by connecting to the two named pipes the browser
 * serves under that key. StartBrowser finds the folder holding TeamClient.sln and points
 * XDG_CONFIG_HOME at a folder for this run, where the browser's log is searched for afterwards.
 * RtcPipeStreamClient connects the client end of a pipe and writes strings through RtcPipeStream.
 * One test checks that the browser stays up while its host runs and exits once the host is killed;
 * the other checks that it exits without a key or with an unknown host id.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using com.ibm.team.foundation.core.ipc;
using Tests.core;
using Xunit;

namespace Tests.msscci
{
    // The browser programs (WinFormsBrowser, WIFormsBrowser), run under Mono and Xvfb and
    // started as OutOfProcessWebBrowserControl starts them: host process id, pipe key, log prefix,
    // trace level. The test takes the host's side of the named pipes.
    public class BrowserProgramTests
    {
        [Theory]
        [InlineData("src/com/ibm/team/process/ui/web/bin/Debug/net48/WinFormsBrowser.exe", "WinFormProcess")]
        [InlineData("src/com/ibm/team/workitem/ui/web/bin/Debug/net48/WIFormsBrowser.exe", "WIBrowserProcess")]
        public void ServesTheHostsPipesUnderItsKeyAndClosesWithTheHost(string exe, string logName)
        {
            // A sleep process acts as the host: its id goes to the browser, and killing it later
            // is the event the browser must notice.
            using (Process host = Process.Start(new ProcessStartInfo("sleep", "300") { UseShellExecute = false }))
            {
                // The millisecond timestamp is both the pipe key and the folder suffix, so
                // separate runs use distinct pipe names and log folders.
                string key = DateTime.Now.ToString("yyyyMMdd-HHmmssfff");
                string home = Path.Combine(ClientTestEnvironment.DataFolder, "browser-" + key);
                // Argument order is host id, key, log prefix, trace level; the prefix "host" is
                // why the log is searched for as host-<logName>-*.txt.
                using (Process browser = StartBrowser(exe, home, host.Id + " " + key + " host Verbose"))
                using (RtcPipeStreamClient custom = new RtcPipeStreamClient("custom" + key))
                using (RtcPipeStreamClient url = new RtcPipeStreamClient("test_events" + key))
                {
                    // Each message on the custom pipe is framed by the ##start## and ##end##
                    // marker strings, each written as its own string.
                    custom.Write("##start##", "repourl", "http://127.0.0.1:9/jazz", "##end##");
                    custom.Write("##start##", "titletext", "Task 42", "##end##");
                    url.Write("about:blank");
                    // WaitForExit returning false after 2 s shows the browser survived the
                    // connections and the messages.
                    Assert.False(browser.WaitForExit(2000));

                    host.Kill();
                    Assert.True(browser.WaitForExit(30000), "the browser outlived its host");
                }
                // Single fails if no matching log was written or if more than one matches.
                string log = Directory.GetFiles(home, "host-" + logName + "-*.txt", SearchOption.AllDirectories).Single();
                Assert.Contains("Key is: " + key, File.ReadAllText(log));
            }
        }

        [Theory]
        [InlineData("src/com/ibm/team/process/ui/web/bin/Debug/net48/WinFormsBrowser.exe")]
        [InlineData("src/com/ibm/team/workitem/ui/web/bin/Debug/net48/WIFormsBrowser.exe")]
        public void ExitsWithoutAWindowWhenTheHostIsMissingOrGone(string exe)
        {
            string home = Path.Combine(ClientTestEnvironment.DataFolder, "browser-" + Guid.NewGuid().ToString("N"));
            // Only a host id and no key: the browser must exit on its own within 30 s.
            using (Process noKey = StartBrowser(exe, home, "4242"))
                Assert.True(noKey.WaitForExit(30000));
            // int.MaxValue as the host id is what the test treats as a host that is gone.
            using (Process noHost = StartBrowser(exe, home, int.MaxValue + " 20260101-000000000 gone Error"))
                Assert.True(noHost.WaitForExit(30000));
        }

        private static Process StartBrowser(string exe, string home, string arguments)
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // Each step trims a trailing separator so that GetDirectoryName returns the parent
            // folder rather than the same one.
            while (!File.Exists(Path.Combine(root, "TeamClient.sln")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            // The -a option lets xvfb-run choose a free display number, so parallel runs don't
            // collide.
            ProcessStartInfo start = new ProcessStartInfo("xvfb-run", "-a mono " + Path.Combine(root, exe) + " " + arguments)
            {
                UseShellExecute = false,
            };
            // Redirecting XDG_CONFIG_HOME gives each run its own configuration folder, which is
            // where the first test looks for the log.
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = home;
            return Process.Start(start);
        }

        // The host's end of a pipe the browser serves.
        private sealed class RtcPipeStreamClient : IDisposable
        {
            private readonly NamedPipeClientStream pipe;
            private readonly RtcPipeStream stream;

            public RtcPipeStreamClient(string name)
            {
                pipe = new NamedPipeClientStream(".", name, PipeDirection.InOut);
                // Connect blocks for up to 60 s until the browser has created the pipe, so the
                // custom pipe is connected before the event pipe.
                pipe.Connect(60000);
                stream = new RtcPipeStream(pipe);
            }

            public void Write(params string[] messages)
            {
                foreach (string message in messages)
                    stream.WriteString(message);
            }

            public void Dispose()
            {
                pipe.Dispose();
            }
        }
    }
}
