using System;

namespace com.ibm.team.filesystem.client.dilemma
{
    /// <summary>
    /// Turns a locked-files option ("hold", "release", anything else: prompt) into the auto-lock
    /// flag of a request.
    /// </summary>
    public static class AutoLockDilemma
    {
        public const String HOLD = "hold";
        public const String RELEASE = "release";

        /// <summary>
        /// For a request that may release locks (isRelease true) "release" gives true and "hold"
        /// false; for one that may acquire them again (isRelease false) "hold" gives true and
        /// "release" false. Any other option gives null: the caller asks the user.
        /// </summary>
        public static bool? GetAutoLockAction(String lockedAction, bool isRelease)
        {
            if (RELEASE.Equals(lockedAction))
            {
                return isRelease;
            }
            if (HOLD.Equals(lockedAction))
            {
                return !isRelease;
            }
            return null;
        }
    }
}
