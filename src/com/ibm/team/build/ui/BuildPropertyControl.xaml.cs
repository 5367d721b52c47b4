/*
 * A control whose edit-value button starts collapsed and disabled; callers show, hide and enable
 * it and attach or detach its Click handlers through the public methods.
 */
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.build.ui
{
    public partial class BuildPropertyControl : UserControl
    {
        public BuildPropertyControl()
        {
            InitializeComponent();
            SetEditValueButtonVisibility(Visibility.Collapsed, false);
        }

        public void SetEditValueButtonVisibility(Visibility visibility, bool isEnabled)
        {
            editValueBtn.IsEnabled = isEnabled;
            editValueBtn.Visibility = visibility;
        }

        public void SetEditValueButtonActionHandler(RoutedEventHandler editValueBtnClick)
        {
            editValueBtn.Click += editValueBtnClick;
        }

        /// <summary>
        /// The -= operator detaches only a delegate equal to one attached earlier, meaning the same
        /// method on the same target.
        /// </summary>
        public void RemoveEditValueButtonActionHandler(RoutedEventHandler editValueBtnClick)
        {
            editValueBtn.Click -= editValueBtnClick;
        }


        private void propHidden_Click(object sender, RoutedEventArgs e)
        {
            
        }
    }
}
