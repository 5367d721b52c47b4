// Stand-in for the local source-control daemon: showing a compare of two versions of a file in the
// external compare tool the client names.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace FilesystemDaemonStub
{
    /// <summary>
    /// The methods of <c>ICompareRestClient</c> that compare two versions of a file: the daemon
    /// writes the repository states to files of its own and starts the external tool's command
    /// line with <c>${file1Path}</c>, <c>${file2Path}</c>, <c>${file1Title}</c> and
    /// <c>${file2Title}</c> filled in, when the tool's policy takes the file. It answers the compare
    /// properties, which it keeps as they came.
    /// </summary>
    internal static class CompareServices
    {
        public const string Service = "com.ibm.team.filesystem.cli.client.ui.compare.ICompareRestClient";

        public static void Register(DaemonHost host, DaemonState state)
        {
            // String postShowFileItemCompare(ParmsShowItemCompare { repositoryUrl, itemId,
            // beforeStateId, beforePathHint, afterStateId, afterPathHint, beforeLabelSuffix,
            // afterLabelSuffix, externalTool, compareProperties }): two repository states.
            host.Post(Service, "showFileItemCompare", call =>
            {
                JObject parms = call.Parameters();
                RepositoryConnection repository;
                lock (state.Sync)
                    repository = state.Repository((string)parms["repositoryUrl"]);
                string itemId = Require(parms, "itemId");
                string beforeHint = (string)parms["beforePathHint"] ?? itemId;
                string afterHint = (string)parms["afterPathHint"] ?? beforeHint;
                string before = WriteState(repository, itemId, (string)parms["beforeStateId"], beforeHint);
                string after = WriteState(repository, itemId, (string)parms["afterStateId"], afterHint);
                Show(parms, before, Title(beforeHint, (string)parms["beforeLabelSuffix"]), after, Title(afterHint, (string)parms["afterLabelSuffix"]));
                return Reply.Primitive("string", parms["compareProperties"]);
            });

            // String postShowLocalFileChangeCompare(ParmsShowLocalChangeCompare { repositoryUrl,
            // itemId, stateId, sandboxPath, path, externalTool, compareProperties }): a repository
            // state and the file in the sandbox.
            host.Post(Service, "showLocalFileChangeCompare", call =>
            {
                JObject parms = call.Parameters();
                RepositoryConnection repository;
                lock (state.Sync)
                    repository = state.Repository((string)parms["repositoryUrl"]);
                string path = Require(parms, "path");
                string local = Path.IsPathRooted(path) && File.Exists(path) ? path
                    : Path.Combine(Require(parms, "sandboxPath"), path.TrimStart('/', '\\').Replace('/', Path.DirectorySeparatorChar));
                string remote = WriteState(repository, Require(parms, "itemId"), (string)parms["stateId"], path);
                Show(parms, remote, Title(path, "remote"), local, Title(path, "local"));
                return Reply.Primitive("string", parms["compareProperties"]);
            });
        }

        private static string Require(JObject parms, string name)
        {
            string value = (string)parms[name];
            if (string.IsNullOrEmpty(value))
                throw DaemonFault.BadParameter("Missing parameter '" + name + "'.");
            return value;
        }

        private static string Title(string path, string suffix)
        {
            string name = path.Substring(Math.Max(path.LastIndexOf('/'), path.LastIndexOf('\\')) + 1);
            return string.IsNullOrEmpty(suffix) ? name : name + " (" + suffix + ")";
        }

        /// <summary>Writes a state of a file (nothing for none: an added or deleted side) to a new file; returns its path.</summary>
        private static string WriteState(RepositoryConnection repository, string itemId, string stateId, string pathHint)
        {
            byte[] content = new byte[0];
            if (stateId != null)
            {
                JObject answer = (JObject)repository.Operation("states", new JObject(new JProperty("items", new JArray(
                    new JObject(new JProperty("itemId", itemId), new JProperty("stateId", stateId))))));
                content = Tree.Content((JObject)answer["items"][0]);
            }
            string folder = Path.Combine(Path.GetTempPath(), "scm-compare", Guid.NewGuid().ToString("N").Substring(0, 12));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, Title(pathHint, null));
            File.WriteAllBytes(file, content);
            return file;
        }

        /// <summary>
        /// Starts the external tool on the two files, when there is one and its policy takes the
        /// file: "always", "inclusive" (the name matches one of the patterns) or "exclusive" (it
        /// matches none). The command line is the quoted executable and its arguments.
        /// </summary>
        private static void Show(JObject parms, string file1, string title1, string file2, string title2)
        {
            string commandLine = (string)parms.SelectToken("externalTool.externalTool");
            if (string.IsNullOrEmpty(commandLine))
                return;
            string policy = (string)parms.SelectToken("externalTool.policy") ?? "always";
            List<string> patterns = ((string)parms.SelectToken("externalTool.filePatterns") ?? string.Empty)
                .Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            bool matches = patterns.Any(p => Regex.IsMatch(Path.GetFileName(file2), "^" + Regex.Escape(p).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase));
            if ((policy == "inclusive" && !matches) || (policy == "exclusive" && matches))
                return;
            Match split = Regex.Match(commandLine.Trim(), "^\"([^\"]*)\"\\s*(.*)$|^(\\S+)\\s*(.*)$", RegexOptions.Singleline);
            string executable = split.Groups[1].Success ? split.Groups[1].Value : split.Groups[3].Value;
            string arguments = (split.Groups[1].Success ? split.Groups[2].Value : split.Groups[4].Value)
                .Replace("${file1Path}", file1).Replace("${file2Path}", file2)
                .Replace("${file1Title}", title1).Replace("${file2Title}", title2);
            try
            {
                Process.Start(new ProcessStartInfo(executable, arguments) { UseShellExecute = false });
            }
            catch (Exception e)
            {
                throw new DaemonFault(500, "com.ibm.team.filesystem.client.FileSystemException", "The compare tool " + executable + " could not be started: " + e.Message, null);
            }
        }
    }
}
