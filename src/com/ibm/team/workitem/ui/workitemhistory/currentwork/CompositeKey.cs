/*
 * Pairs a repository URL with a sandbox name so the two together can serve as one dictionary key,
 * with both equality and hashing built from the same two strings.
 */
using System;

namespace com.ibm.team.workitem.ui.workitemhistory.currentwork
{
    internal struct CompositeKey
    {
        public string RepoURL
        {
            get;
            set;
        }

        public string Sandbox
        {
            get;
            set;
        }

        public override int GetHashCode()
        {
            // XOR of both hashes, so keys that Equals treats as equal always hash alike.
            return RepoURL.GetHashCode() ^ Sandbox.GetHashCode();
        }

        /// <summary>
        /// The equals method for the combination key
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is CompositeKey)
            {
                CompositeKey key = (CompositeKey)obj;
                return RepoURL.Equals(key.RepoURL) && Sandbox.Equals(key.Sandbox);
            }
            return false;
        }
    }
}
