/*
 * A checkbox that can show the mixed state but cycles only between ticked and unticked when
 * clicked.
 */
using System.Windows.Controls;

namespace com.ibm.team.filesystem.ui.uiutil
{
    public class ThreeStateCheckBox : CheckBox
    {
        public ThreeStateCheckBox()
        {
            IsThreeState = true;
        }

        /// <summary>
        /// The mixed state is never reached by clicking; it leads to unticked.
        /// </summary>
        protected override void OnClick()
        {
            if (IsChecked == true)
            {
                IsChecked = false;
            }
            else if (IsChecked == false)
            {
                IsChecked = true;
            }
            else //IsChecked == null
            {
                IsChecked = false;
            }
        }
    }
}
