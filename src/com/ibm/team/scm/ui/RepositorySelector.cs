/*
 * Chooses a WPF data template for each repository item: a repository whose connection has no user
 * name gets DummyTemplate, and every other repository gets LocationTemplate.
 */
using System.Windows.Controls;
using com.ibm.team.repository.common;
using System.Windows;

namespace com.ibm.team.scm.ui
{
    class RepositorySelector : DataTemplateSelector
    {
        public DataTemplate DummyTemplate
        {
            get;
            set;
        }

        public DataTemplate LocationTemplate
        {
            get;
            set;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The cast throws if the item is not an ITeamRepository, so only bind this selector to
            // repository lists.
            ITeamRepository repo = (ITeamRepository)item;

            // A null user name and an empty one both count as missing.
            if (string.IsNullOrEmpty(repo.ConnectionInfo.UserName))
            {
                return DummyTemplate;
            }
            return LocationTemplate;
        }
    }
}
