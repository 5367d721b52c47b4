/*
 * Matches a caller's compare tool by exact Name equality against a fixed array of built-in tool
 * entries. GetList merges the caller's tool into that array's order, while GetDisplayName and
 * GetDefaultTool look up the matching built-in entry and fall back to the caller's tool when no
 * name matches.
 */
using System.Collections.Generic;
using System.Collections;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Animation;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.scm.client;
using com.ibm.team.foundation.core.preferences;



namespace com.ibm.team.scm.ui.util
{
    public class ExternalCompareTools
    {
        /// <summary>
        /// The order of this array fixes the order of GetList's result, and its instances are
        /// shared by every call.
        /// </summary>
        static IExternalCompareTool[] defaultList = {new CustomToolPreferences(), new BeyondComparePreferences(), new KDiff3Preferences(), new DiffMergePreferences(), new P4MergeComparePreferences(), new WinMergePreferences(),  new ClearCaseMergePreferences() };

        public static IList<IExternalCompareTool> GetList(IExternalCompareTool selectedTool)
        {
            List<IExternalCompareTool> result = new List<IExternalCompareTool>();
            bool replacedDefault = false;
            foreach (IExternalCompareTool externalCompareTool in defaultList)
            {
                // A match swaps in the caller's tool at the same index, so with seven defaults a
                // match on the third gives seven items with it third.
                if (externalCompareTool.Name == selectedTool.Name)
                {
                    result.Add(selectedTool);
                    replacedDefault = true;
                }
                else
                {
                    result.Add(externalCompareTool);
                }                
            }
            // With no name match, the tool is appended, giving eight items.
            if (!replacedDefault)
            {               
               result.Add(selectedTool);
            }
            return result;
        }

        public static string GetDisplayName(IExternalCompareTool selectedTool)
        {
            foreach (IExternalCompareTool externalCompareTool in defaultList)
            {
                if (externalCompareTool.Name == selectedTool.Name)
                {
                    return externalCompareTool.DisplayName;
                }
            }
            // Unmatched tools fall back to Name rather than their own DisplayName.
            return selectedTool.Name;
        }

        public static IExternalCompareTool GetDefaultTool(IExternalCompareTool selectedTool)
        {
            foreach (IExternalCompareTool externalCompareTool in defaultList)
            {
                if (externalCompareTool.Name == selectedTool.Name)
                {
                    return externalCompareTool;
                }
            }
            // A match returns the built-in instance, not the caller's object.
            return selectedTool;
        }

    }
}
