/*
 * A command handler that adds one Wrapper object to favorites. It is enabled only when the wrapper
 * is present, reports favorites support and a favorites root tree item exists. Executing it asks
 * the user for a destination folder. It then passes the wrapper's data, stamped with the
 * repository id when that repository can be found by URL, to FavoritesDataManager.
 */
using System;
using System.Windows;
using System.Windows.Input;

using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.favorites;
using com.ibm.team.process.ui.favorites.commands;
using com.ibm.team.process.ui.favorites.resources;
using com.ibm.team.process.ui.favorites.ui;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;



namespace com.ibm.team.process.ui.favorites.handler
{
    public class AddToFavoritesHandler : CommandHandler
    {
        private Wrapper wrapper;

        public AddToFavoritesHandler(Wrapper wrapper) : base(null, FavoritesCommands.AddToFavoritesCommand) 
        {
            this.wrapper = wrapper;
        }

        public override String ActionTitle
        {
            get { return FavoritesResources.AddToFavoritesMenu; }
        }

        protected override String ErrorMessage
        {
            get { return FavoritesResources.ErrorAddingToFavorites; }
        }

        protected override void PerformExecute(Object sender, ExecutedRoutedEventArgs args)
        {
            AddToFavoritesDialog dialog = new AddToFavoritesDialog();
            WPFUtil.ShowModalDialog(dialog);
            // Nothing is added when the dialog has no result, is cancelled, or closes without a
            // destination folder.
            if (dialog.DialogResult.HasValue)
            {
                if (dialog.DialogResult.Value && dialog.DestinationFolder != null)
                {
                    WrapperData wp = wrapper.GetWrapperData();
                    ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                    // When no repository matches the wrapper's URL, RepoId keeps whatever value
                    // GetWrapperData returned.
                    if (repository != null)
                    {
                        wp.RepoId = repository.RepositoryId;
                    }
                    FavoritesDataManager.Instance.AddToFavoriteTree(wp, dialog.DestinationFolder);
                }
            }
                
        }

        protected override bool EvaluateCanExecute(Object sender, CanExecuteRoutedEventArgs args)
        {
            // The root-item check requires the favorites tree to have been built before the
            // command can be enabled.
            return (wrapper != null && wrapper.SupportsFavorites) && FavoritesDataManager.Instance.GetRootTreeItem() != null;
        }

    }
}
