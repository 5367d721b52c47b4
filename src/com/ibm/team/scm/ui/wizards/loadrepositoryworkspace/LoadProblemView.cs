using System.ComponentModel;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
    /// <summary>
    /// One row of the resync page: a load problem and whether the user keeps it in the reload.
    /// Changing IsChecked raises PropertyChanged, so the page can update its Finish button.
    /// </summary>
    public class LoadProblemView : INotifyPropertyChanged
    {
        private readonly LoadProblem problem;
        private bool isChecked;

        public event PropertyChangedEventHandler PropertyChanged;

        public LoadProblemView(LoadProblem problem)
        {
            this.problem = problem;
        }

        public LoadProblem Problem
        {
            get { return problem; }
        }

        public string Label
        {
            get { return problem.Label; }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                if (isChecked != value)
                {
                    isChecked = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("IsChecked"));
                    }
                }
            }
        }

        public override string ToString()
        {
            return Label;
        }
    }
}
