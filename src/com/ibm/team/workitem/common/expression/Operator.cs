namespace com.ibm.team.workitem.common.expression
{
    /// <summary>
    /// A logical operator.
    /// </summary>
    public enum Operator
    {
        /// <summary>
        /// And.
        /// </summary>
        AND,
        /// <summary>
        /// Or.
        /// </summary>
        OR
    }
}
