using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
    /// <summary>
    /// A problem found while loading, described by its label
    /// </summary>
    public class LoadProblem
    {
        /// <summary>
        /// Set once in the constructor and never changed.
        /// </summary>
        private readonly string label;
        
        /// <summary>
        /// iniitalization of the object with the label 
        /// </summary>
        public LoadProblem(string label) {

            this.label = label;

        }

         /// <summary>
        /// returns the label of the LoadProblem
        /// </summary>
        public string Label {
            get
            {
                return label;
            }
        }
    }
}
