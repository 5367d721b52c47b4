/*
 * Checks that creating ignore files writes each pattern to a .jazzignore in the right place. It
 * also checks that a .jazzignore under the share root that no pattern needs gets deleted.
 */
using System.Collections.Generic;
using System.IO;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.util;
using Tests.core;
using Xunit;

namespace Tests.ScmUi
{
    // The ignores the share wizard's review page writes: one .jazzignore per folder of the
    // patterns, project-wide patterns at the share root, stale files under the root removed.
    public class ShareIgnoreTests
    {
        [Fact]
        public void PatternsGoToTheIgnoreFilesOfTheirFoldersAndStaleOnesAreRemoved()
        {
            // A random eight-character suffix keeps each run in its own folder under the data
            // folder.
            string root = Path.Combine(ClientTestEnvironment.DataFolder, "share-" + System.Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(Path.Combine(root, "src"));
            Directory.CreateDirectory(Path.Combine(root, "bin"));
            Directory.CreateDirectory(Path.Combine(root, "old"));
            File.WriteAllText(Path.Combine(root, "old", ".jazzignore"), "core.ignore={stale}");

            IgnoreUnignoreUtility.CreateIgnoreFiles(new List<Pattern>
            {
                new Pattern(null, "*.class", "project-global", root, Path.Combine(root, "src", "A.class")),
                new Pattern(null, "out", "directory-local", root, Path.Combine(root, "bin", "out")),
            }, new List<string> { root });

            string rootIgnores = File.ReadAllText(Path.Combine(root, ".jazzignore"));
            // The project-global pattern goes to the root file as a recursive ignore. Line endings
            // are normalised so the check also holds when CRLF is written.
            Assert.Contains("core.ignore.recursive= \\\n\t{*.class}", rootIgnores.Replace("\r\n", "\n"));
            Assert.Contains("core.ignore= \\\n\t{out}", File.ReadAllText(Path.Combine(root, "bin", ".jazzignore")).Replace("\r\n", "\n"));
            // src gets no file even though A.class is there, because its project-global pattern
            // was written at the root.
            Assert.False(File.Exists(Path.Combine(root, "src", ".jazzignore")));
            Assert.False(File.Exists(Path.Combine(root, "old", ".jazzignore")));
        }
    }
}
