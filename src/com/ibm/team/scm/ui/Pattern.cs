/*
 * Wraps one ignore pattern for display, built either from an ignore-rule DTO or from loose name,
 * scope, share-directory and path strings. Whenever a rule is present, its Pattern, Scope and Path
 * take precedence over the loose fields. Location and Directory call each other, but only one way
 * in each case. With a rule, Directory resolves an OS path from Location's rule branch. Without
 * one, Location starts from Directory's path branch, so the calls never loop.
 */
using System.IO;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.ignores;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.ui.labels;


namespace com.ibm.team.scm.ui
{
    public class Pattern
    {
        public Pattern(JazzIgnoreRuleDTO rule)
            : this(null, null, rule)
        {
        }

        /// <summary>
        /// The sandbox and share directory are kept beside the rule only so Directory can turn the
        /// rule's relative path into an OS path. The one-argument constructor leaves both null,
        /// which makes Directory return null.
        /// </summary>
        public Pattern(string sandbox, string sharedir, JazzIgnoreRuleDTO rule)
        {
            this.sandbox = sandbox;
            this.sharedir = sharedir;
            this.rule = rule;
        }

        /// <summary>
        /// Used when no rule exists. The path's parent folder becomes Directory, and scope decides
        /// which folder Location is measured from.
        /// </summary>
        public Pattern(string sandbox, string name, string scope, string sharedir, string path)
        {
            this.sandbox = sandbox;
            this.name = name;
            this.scope = scope;
            this.sharedir = sharedir;
            this.path = path;
        }

        string sandbox = null;
        string name = null;
        string scope = null;
        string sharedir = null;
        string path = null;
        JazzIgnoreRuleDTO rule = null;

        /// <summary>
        /// With a rule this is the rule's pattern text, and the name field is ignored even if set.
        /// </summary>
        public string Name
        {
            get
            {
                if (rule != null)
                {
                    return rule.Pattern;
                }
                return name;
            }
        }

        public string DisplayScope
        {
            get
            {
                // Local scopes are too long to display in the UI.
                // We say Local only for now.
                var givenScope = rule != null ? rule.Scope : scope;
                // Only these two scope strings count as global; any other value, including null,
                // shows as the local label.
                if (givenScope == "project-global" || givenScope == "directory-recursive")
                {
                    return resources.SCMUILibraryResources.GLOBAL_SCOPE;
                }
                else
                {
                    return resources.SCMUILibraryResources.LOCAL_SCOPE;
                }
            }
        }

        /// <summary>
        /// Unlike DisplayScope, this returns the raw scope string, so callers can compare it
        /// against the scope names themselves.
        /// </summary>
        public string Scope
        {
            get
            {
                var givenScope = rule != null ? rule.Scope : scope;
                return givenScope;                
            }
        }

        public string Location
        {
            get
            {
                // this displays the relative path of the folder the pattern is in
                if (rule != null)
                {
                    // from the DTOs directly
                    return PathUtil.GetResourcePath(rule.Path);
                }
                {
                    // this is ours
                    string workingPath = Directory;
                    // A project-global pattern belongs to the share root, so its location is
                    // measured from the share directory instead of the file's folder.
                    if (scope == "project-global")
                    {
                        workingPath = sharedir;
                    }
                    var client = FilesystemClient.DefaultInstance;
                    // Without an explicit sandbox, the parent of the share directory, as
                    // ResilientPath.GetDirectoryName gives it, is the root the relative path is
                    // computed against.
                    string effectiveSandbox = sandbox ?? ResilientPath.GetDirectoryName(sharedir);
                    return client.GetRelativePath(workingPath, effectiveSandbox);
                }
            }
        }

        public string LRLocation
        {
            get
            {
                // Same value as Location, passed through LabelUtil.AddLRMinFilePath for display.
                return LabelUtil.AddLRMinFilePath(Location);
            }
        }


        public string Directory
        {
            get
            {
                if (rule != null)
                {
                    // this is from the DTOs
                    var client = FilesystemClient.DefaultInstance;
                    // at this level, no background process
                    if (!string.IsNullOrEmpty(sharedir))
                    {
                        string effectiveSandbox = sandbox ?? ResilientPath.GetDirectoryName(sharedir);
                        // Location takes its rule branch here, so this cannot call back into
                        // Directory.
                        return client.GetOSPath(effectiveSandbox, Location, null);
                    }
                    // With no share directory there is no root to resolve the rule's relative path
                    // against. Callers must expect null for rules made through the one-argument
                    // constructor.
                    return null; // we just do not know
                }
                else
                {
                    // this is from online
                    return ResilientPath.GetDirectoryName(path);
                }
            }
        }

    }
}
