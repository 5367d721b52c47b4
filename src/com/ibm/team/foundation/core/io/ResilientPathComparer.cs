using System;
using System.Collections;
using System.Collections.Generic;

namespace com.ibm.team.foundation.core.io
{
    /// <summary>
    /// Compares paths the way ResilientPath.Equals does, so that two spellings of the same path
    /// (other separators, other case, a trailing separator, "." or ".." segments) are one key in
    /// a hash table. Items that are not strings are compared by their text.
    /// </summary>
    public class ResilientPathComparer : IEqualityComparer, IEqualityComparer<string>
    {
        public new bool Equals(object x, object y)
        {
            return Equals(x == null ? null : x.ToString(), y == null ? null : y.ToString());
        }

        public int GetHashCode(object obj)
        {
            return GetHashCode(obj == null ? null : obj.ToString());
        }

        public bool Equals(string x, string y)
        {
            return ResilientPath.Equals(x, y);
        }

        public int GetHashCode(string path)
        {
            if (path == null)
            {
                return 0;
            }
            return StringComparer.OrdinalIgnoreCase.GetHashCode(ResilientPath.GetResilientPath(path));
        }
    }
}
