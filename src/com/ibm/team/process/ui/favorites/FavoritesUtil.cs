/*
 * Helpers for the favorites UI: two modal input dialogs that return a folder name typed by the
 * user, a nested validator class, and SetSortAttribute, which builds the sort key for favorites
 * tree nodes.
 */
using System;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui.dialogs;
using System.Windows;
using com.ibm.team.process.ui.favorites.resources;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.dialogs.validation;
using System.ComponentModel;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.foundation.ui;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.process.ui.favorites.ui;

namespace com.ibm.team.process.ui.favorites
{
    internal class FavoritesUtil
    {
        /// <summary>
        /// ShowModalDialog is called before Result is read, so the value returned is what the user
        /// entered. The field starts empty.
        /// </summary>
        internal static string GetNewFolderName(DependencyObject parent)
        {
            InputDialog inputDlg = new InputDialog(
                parent,
                FavoritesResources.NewFavoritesFolderDlgTitle,
                FavoritesResources.NewFolderName,
                String.Empty);
            WPFUtil.ShowModalDialog(inputDlg);
            return inputDlg.Result;
        }

        /// <summary>
        /// The dialog starts empty rather than with the current folder name. This method only
        /// returns the text; applying the rename is left to the caller.
        /// </summary>
        internal static string GetFolderNameForRename(DependencyObject parent)
        {
            InputDialog inputDlg = new InputDialog(
                parent,
                FavoritesResources.RenameFavoritesFolderDlgTitle,
                FavoritesResources.NewFolderName,
                String.Empty);
            WPFUtil.ShowModalDialog(inputDlg);
            return inputDlg.Result;
        }
        class NameValidator : IValidateableInput, IDataErrorInfo
        {
            const string VALUE_COLUMN = "Value";
            string _value;

            public NameValidator(string value)
            {
                _value = value;
            }

            public string Value { get { return _value; } set { _value = value; } }

            public string Error { get { return null; } }

            public string this[string columnName]
            {
                get
                {
                    string result = null;
                    if (columnName == VALUE_COLUMN)
                    {
                        try
                        {
                            Uri baseUri = new Uri(Value);
                        }
                        catch (Exception)
                        {
                            result = FavoritesResources.DuplicateFolderMsg;
                        }

                    }
                    return result;
                }

            }

        }

        /// Sorting function
        /// 
        public static void SetSortAttribute(FavoritesTreeViewItem favoritesTreeViewItem)
        {
            // Folders get group "1" and work items get group "2", and that digit is put in front
            // of the name. Compared as strings, all folders therefore sort before all work items,
            // and each group sorts by name. For example, folder "Zeta" gives "1Zeta", which sorts
            // before work item "Alpha" as "2Alpha". Any other type leaves GroupOrder and
            // SortAttribute unchanged.
            switch (favoritesTreeViewItem.Type)
            {
                case TATreeItemType.FAV_FOLDER:
                    favoritesTreeViewItem.GroupOrder = "1";
                    favoritesTreeViewItem.SortAttribute = favoritesTreeViewItem.GroupOrder + favoritesTreeViewItem.Name;
                    break;
                case TATreeItemType.FAV_WI:
                    favoritesTreeViewItem.GroupOrder = "2";
                    favoritesTreeViewItem.SortAttribute = favoritesTreeViewItem.GroupOrder + favoritesTreeViewItem.Name;
                    break;
            }

        }
    }
}
