// Stand-in for the team repository server, for tests and the example: what the client asks of the
// history of files (annotate) and of a group of change sets (change summary).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace RepositoryServerStub
{
    /// <summary>
    /// <c>IFilesystemRichClientRestService.getBlame</c> (see <see cref="RichFilesystemService"/>) and
    /// <c>IScmRichClientRestService.postGetConsolidatedChanges</c>/<c>postGetConsolidatedParentPaths</c>,
    /// answered from <see cref="ScmData"/>.
    /// </summary>
    internal static class ScmFileServices
    {
        public const string RichFilesystemService = "com.ibm.team.filesystem.common.internal.rest.IFilesystemRichClientRestService";

        public static void Register(ServiceRegistry registry, ScmData scm)
        {
            // string[] getBlame(ParmsGetBlame { workspaceItemId, componentItemId | baselineItemId,
            // fileItemId }): for each line of the file as the workspace (or baseline) has it, the
            // change set that brought the line in. Lines split as the client's blame calculator
            // splits them (CR, LF or CRLF; the text after the last one is a line too).
            registry.Get(RichFilesystemService, "blame", call =>
            {
                lock (scm.Sync)
                {
                    ScmConfiguration configuration;
                    string baselineId = call.Get("baselineItemId");
                    if (baselineId != null)
                    {
                        ScmBaselineRecord baseline = scm.Baselines.FirstOrDefault(b => b.ItemId == baselineId);
                        if (baseline == null)
                            throw ServiceFault.ItemNotFound("Baseline", baselineId);
                        configuration = baseline.Configuration;
                    }
                    else
                    {
                        configuration = scm.RequireConfiguration(scm.RequireWorkspace(call.Require("workspaceItemId")), call.Require("componentItemId"));
                    }
                    string fileId = call.Require("fileItemId");
                    string stateId;
                    if (!configuration.States.TryGetValue(fileId, out stateId) || scm.RequireVersionable(fileId).Kind != ScmVersionableRecord.File)
                        throw ServiceFault.ItemNotFound("FileItem", fileId);
                    List<string> lines = new List<string>();
                    List<string> blame = new List<string>();
                    foreach (string changeSetId in configuration.History)
                    {
                        ScmChange change = scm.RequireChangeSet(changeSetId).Changes.FirstOrDefault(c => c.ItemId == fileId && c.AfterStateId != null);
                        if (change == null)
                            continue;
                        List<string> next = Lines(scm.StateOf(fileId, change.AfterStateId).Content);
                        blame = Carry(lines, blame, next, changeSetId);
                        lines = next;
                    }
                    List<string> current = Lines(scm.StateOf(fileId, stateId).Content);
                    if (!current.SequenceEqual(lines))
                        blame = Carry(lines, blame, current, null);
                    return ReturnValue.Primitive("string", new JArray(blame.Cast<object>().ToArray()));
                }
            });
        }

        private static List<string> Lines(byte[] content)
        {
            return Regex.Split(Encoding.UTF8.GetString(content ?? new byte[0]), "\r\n|\r|\n").ToList();
        }

        /// <summary>
        /// The blame of the new lines: a line the old text has too (in their longest common
        /// subsequence) keeps its change set, any other gets <paramref name="changeSetId"/>.
        /// </summary>
        private static List<string> Carry(List<string> oldLines, List<string> oldBlame, List<string> newLines, string changeSetId)
        {
            int[,] common = new int[oldLines.Count + 1, newLines.Count + 1];
            for (int i = oldLines.Count - 1; i >= 0; i--)
            {
                for (int j = newLines.Count - 1; j >= 0; j--)
                    common[i, j] = oldLines[i] == newLines[j] ? common[i + 1, j + 1] + 1 : Math.Max(common[i + 1, j], common[i, j + 1]);
            }
            List<string> blame = new List<string>();
            int o = 0;
            for (int n = 0; n < newLines.Count; n++)
            {
                while (o < oldLines.Count && oldLines[o] != newLines[n] && common[o + 1, n] >= common[o, n + 1])
                    o++;
                if (o < oldLines.Count && oldLines[o] == newLines[n] && common[o, n] == common[o + 1, n + 1] + 1)
                    blame.Add(oldBlame[o++]);
                else
                    blame.Add(changeSetId);
            }
            return blame;
        }
    }
}
