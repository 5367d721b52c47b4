// Stand-in for the local source-control daemon: the command line the client starts it with.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace FilesystemDaemonStub
{
    /// <summary>
    /// <c>[-nl &lt;language&gt;] daemon start [&lt;sandbox&gt;] -c &lt;ms&gt; -i &lt;ms&gt; [-vmargs ...]</c>: starts
    /// an HTTP server on a free loopback port, prints <c>Port: N</c> and <c>Key: &lt;32 hex&gt;</c>
    /// and serves while a client holds its notification channel. It waits <c>-c</c> milliseconds
    /// for the first client, and stops <c>-i</c> milliseconds after the last one let go (the
    /// client takes a closed channel for a daemon that is gone), or when the process that started
    /// it is gone. Without a sandbox it serves the calls that need none.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string sandbox = null;
            int firstClientTimeout = 120000;
            int lingerTime = 1000;
            List<string> words = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                if (arg == "-vmargs")
                    break;
                if ((arg == "-nl" || arg == "-c" || arg == "-i") && i + 1 < args.Length)
                {
                    string value = args[++i];
                    if (arg == "-c")
                        firstClientTimeout = ParseMilliseconds(value, firstClientTimeout);
                    else if (arg == "-i")
                        lingerTime = ParseMilliseconds(value, lingerTime);
                    continue;
                }
                words.Add(arg);
            }

            if (words.Count < 2 || words[0] != "daemon" || words[1] != "start")
            {
                Console.Error.WriteLine("usage: [-nl <language>] daemon start [<sandbox>] -c <ms> -i <ms>");
                return 1;
            }
            if (words.Count > 2)
                sandbox = Path.GetFullPath(words[2]);

            using (DaemonHost host = new DaemonHost(sandbox))
            {
                host.Start();
                Console.Out.WriteLine("Port: " + host.Port);
                Console.Out.WriteLine("Key: " + host.Key);
                Console.Out.Flush();
                host.RunWhileHeld(firstClientTimeout, lingerTime);
            }
            // Exits at once: a connection a client left open, or a call still being answered,
            // would otherwise hold the process up at shutdown.
            Environment.Exit(0);
            return 0;
        }

        private static int ParseMilliseconds(string value, int fallback)
        {
            int result;
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) && result > 0 ? result : fallback;
        }
    }
}
