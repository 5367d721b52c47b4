using System;

namespace com.ibm.team.foundation.core.quickdiff {

    /// <summary>Describes a single range difference between two or three streams of integers
    /// (such as the absolute indices of lines). For performance reasons no internal
    /// synchronization is provided.
    /// </summary>
    public class RangeDifference {
        public const int NOCHANGE = 0x0;
        /// <summary>
        /// CHANGE and RIGHT share the value 2, so a kind test against one also accepts the other.
        /// </summary>
        public const int CHANGE = RIGHT;
        public const int CONFLICT = 0x1;
        public const int RIGHT = 0x2;
        public const int LEFT = 0x3;
        public const int ANCESTOR = 0x4;
        public const int ERROR = 0x5;
		private readonly int fKind;
		private readonly int fLeftStart;
		private readonly int fLeftLength;
		private readonly int fRightStart;
		private readonly int fRightLength;
		private readonly int lAncestorStart;
		private readonly int lAncestorLength;

        /// <summary>
        /// This form leaves the ancestor start and length at zero. ToString then omits the ancestor
        /// part and maxLength looks only at left and right.
        /// </summary>
        internal RangeDifference(int kind, int rightStart, int rightLength, int leftStart, int leftLength) {
            fKind = kind;
            fRightStart = rightStart;
            fRightLength = rightLength;
            fLeftStart = leftStart;
            fLeftLength = leftLength;
        }

        /// <summary>
        /// The right range comes before the left one, in the same order as the five-argument form.
        /// </summary>
        internal RangeDifference(int kind, int rightStart, int rightLength, int leftStart, int leftLength, int ancestorStart, int ancestorLength)
            : this(kind, rightStart, rightLength, leftStart, leftLength) {
            this.lAncestorStart = ancestorStart;
            this.lAncestorLength = ancestorLength;
        }

   
        /// <summary>Answers the start index of this range difference.
        /// </summary>
        /// <returns> the start index of this range difference
        /// </returns>
        public int rightStart() {
            return fRightStart;
        }

        /// <summary>Answers the number of items in this range difference.
        /// </summary>
        /// <returns> the number of items of this range difference
        /// </returns>
        public int rightLength() {
            return fRightLength;
        }

        /// <summary>Returns the end index exclusive of this range difference.
        /// </summary>
        /// <returns> the end index exclusive of this range difference
        /// </returns>
        public int rightEnd() {
            // Exclusive end: start 4 and length 3 give 7. A zero length gives an end equal to the
            // start.
            return fRightStart + fRightLength;
        }

        /// <summary>Answers the start index of this range difference.
        /// </summary>
        /// <returns> the start index of this range difference
        /// </returns>
        public int leftStart() {
            return fLeftStart;
        }

        /// <summary>Answers the number of items in this range difference.
        /// </summary>
        /// <returns> the number of items of this range difference
        /// </returns>
        public int leftLength() {
            return fLeftLength;
        }

        /// <summary>Returns the end index exclusive of this range difference.
        /// </summary>
        /// <returns> the end index exclusive of this range difference
        /// </returns>
        public int leftEnd() {
            return fLeftStart + fLeftLength;
        }

        /// <returns> the maximum length of this range or zero if it's empty
        /// </returns>
        public int maxLength() {
            // Example: right 2, left 5 and no ancestor give 5.
            return Math.Max(fRightLength, Math.Max(fLeftLength, lAncestorLength));
        }


        /// <summary>
        /// Two instances are equal only if they share the kind and all six start and length fields.
        /// Any other object, including null, goes to Object.Equals and compares unequal.
        /// </summary>
        public bool equals(object obj) {
            if (obj is RangeDifference) {
                RangeDifference r = (RangeDifference)obj;
				return fKind == r.fKind && fLeftStart == r.fLeftStart && fLeftLength == r.fLeftLength && fRightStart == r.fRightStart && fRightLength == r.fRightLength && lAncestorStart == r.lAncestorStart && lAncestorLength == r.lAncestorLength;
            }
            return base.Equals(obj);

        }

        public override string ToString() {
            String valstr = "Left: " + toRangeString(fLeftStart, fLeftLength) + " Right: " + toRangeString(fRightStart, fRightLength);
            // The ancestor shows only when its start or length is nonzero. A two-way difference
            // prints as "Left: (3, 2) Right: (5, 0)".
            if (lAncestorLength > 0 || lAncestorStart > 0) {
                valstr += " Ancestor: " + toRangeString(lAncestorStart, lAncestorLength);
            }
            return valstr;
        }

        private String toRangeString(int start, int length) {
            return "(" + start + ", " + length + ")";
        }
    }
}
