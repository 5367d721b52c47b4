using System;
namespace com.ibm.team.workitem.ui.explorer.attributes
{
    /// <summary> A constraint is a filter on an attribute </summary>
    public class Constraint
    {
        readonly int index;
        readonly String identifier;

        /// <summary>
        /// Holds the position of the filter alongside the identifier of the attribute it filters.
        /// Both are fixed at construction.
        /// </summary>
        public Constraint(int index, String attributeIdentifier)
        {
            this.index = index;
            this.identifier = attributeIdentifier;
        }

        public int Index { get { return index; } }
        public String Identifier { get { return identifier; } }

    }
}
