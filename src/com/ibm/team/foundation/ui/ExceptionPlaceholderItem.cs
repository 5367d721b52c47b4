using System;
using com.ibm.team.foundation.ui.resources;

namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// Node for representing exceptions in the UI.
    /// </summary>
    public class ExceptionPlaceholderItem : TreeItem
    {
        /// <summary>
        /// May be null; the constructors pass it through without checking.
        /// </summary>
        private readonly Exception e;

        /// <summary>
        /// Constructor for exceptions. Used if something went wrong.
        /// </summary>
        /// <param name="parent">the parent node</param>
        /// <param name="e">the throw exception</param>
        public ExceptionPlaceholderItem(TreeItem parent, Exception e)
            : this(parent, UiUtilsResources.ExceptionPlaceholderItem_label, e)
        {}

        /// <summary>
        /// Constructor for exceptions. Used if something went wrong.
        /// </summary>
        /// <param name="parent">the parent node</param>
        /// <param name="name">the string to represent the node</param>
        /// <param name="e">the throw exception</param>
        public ExceptionPlaceholderItem(TreeItem parent, string name, Exception e)
            : base(name, null, parent)
        {
            // The base node gets null as its second argument, so this node holds only a label and
            // the exception.
            this.e = e;
        }

        /// <summary>
        /// The throw Exception
        /// </summary>
        public System.Exception Exception
        {
            get { return e; }
        }
    }
}
