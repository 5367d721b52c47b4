/*
 * Ranks subject-relation and severity strings by comparing each against FeedsConstants values with
 * an ordinal, case-insensitive comparison, in a fixed order, and returning the rank of the first
 * match. The predicates isUnknown and isHighSeverity are built on those ranks, so their answers
 * shift if a rank changes, while isOwner compares against the owner constant directly. Nothing is
 * stored between calls.
 */
using System;

namespace com.ibm.team.feeds.utils
{
    /// <summary>
    /// Maps relation and severity strings, ignoring case, to numeric ranks.
    /// </summary>
    public class Mappings
    {
        /// <summary>
        /// Owner 0, creator 1, subscriber 2, contributor 3, consumer 4, modifier 5; null or any
        /// other string gives -1.
        /// </summary>
        public static int getSubjectRelationshipValue(String relation)
        {
            // Null skips every comparison and falls through to -1; each Equals is called on the
            // constant, so a null relation would not throw there either.
            if (relation != null)
            {
                // The tests run in this order and the first match returns, so "CREATOR" fails the
                // owner test, then returns 1 at the creator test.
                if (FeedsConstants.SUBJREL_OWNER.Equals(relation, StringComparison.OrdinalIgnoreCase))
                {
                    return 0;
                }
                if (FeedsConstants.SUBJREL_CREATOR.Equals(relation, StringComparison.OrdinalIgnoreCase))
                {
                    return 1;
                }
                if (FeedsConstants.SUBJREL_SUBSCRIBER.Equals(relation, StringComparison.OrdinalIgnoreCase))
                {
                    return 2;
                }
                if (FeedsConstants.SUBJREL_CONTRIBUTOR.Equals(relation, StringComparison.OrdinalIgnoreCase))
                {
                    return 3;
                }
                if (FeedsConstants.SUBJREL_CONSUMER.Equals(relation, StringComparison.OrdinalIgnoreCase))
                {
                    return 4;
                }
                if (FeedsConstants.SUBJREL_MODIFIER.Equals(relation, StringComparison.OrdinalIgnoreCase))
                {
                    return 5;
                }
            }
            // This -1 is the value isUnknown checks for with its less-than-zero test.
            return -1;
        }

        /// <summary>
        /// Gives the same answer as a rank of 0 from getSubjectRelationshipValue, but without
        /// running the other comparisons.
        /// </summary>
        public static Boolean isOwner(String relation)
        {
            return relation != null &&
                    FeedsConstants.SUBJREL_OWNER.Equals(relation, StringComparison.OrdinalIgnoreCase);
        }

        public static Boolean isUnknown(String relation)
        {
            // True only for null or unrecognised relations (-1); owner (0) is a known relation.
            return getSubjectRelationshipValue(relation) < 0;
        }

        public Mappings()
        {
        }

        /// <summary>
        /// Minor 1 up to blocker 5; null or unrecognised gives 0.
        /// </summary>
        public static int getSeverity(String severity)
        {
            if (severity != null)
            {
                // As with relations, order decides: "Major" fails the minor and normal tests and
                // returns 3.
                if (FeedsConstants.SEVERITY_MINOR.Equals(severity, StringComparison.OrdinalIgnoreCase))
                {
                    return 1;
                }
                if (FeedsConstants.SEVERITY_NORMAL.Equals(severity, StringComparison.OrdinalIgnoreCase))
                {
                    return 2;
                }
                if (FeedsConstants.SEVERITY_MAJOR.Equals(severity, StringComparison.OrdinalIgnoreCase))
                {
                    return 3;
                }
                if (FeedsConstants.SEVERITY_CRITICAL.Equals(severity, StringComparison.OrdinalIgnoreCase))
                {
                    return 4;
                }
                if (FeedsConstants.SEVERITY_BLOCKER.Equals(severity, StringComparison.OrdinalIgnoreCase))
                {
                    return 5;
                }
            }
            // Keeping unknown severities at 0, below minor, means isHighSeverity returns false for
            // them.
            return 0;
        }

        public static Boolean isHighSeverity(String severity)
        {
            // Only critical (4) and blocker (5) count as high.
            return getSeverity(severity) >= 4;
        }
    }
}
