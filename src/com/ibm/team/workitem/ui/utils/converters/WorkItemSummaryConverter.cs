/*
 * Formats WorkItemSummary entries for the work item selector. An entry equal to
 * WorkItemSelector.RepositoryMatchSeparator shows the repository-matches label resource. For other
 * entries, the parameter "Icon" gives the type icon bitmap and any other string gives the id, the
 * COLON resource and the decoded summary. Everything else gives an empty string.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Windows;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using com.ibm.team.workitem.ui.dialogs.workitemselection;
using com.ibm.team.workitem.ui.wrappers;
using System.Web;

namespace com.ibm.team.workitem.ui.utils.converters
{
    public class WorkItemSummaryConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is WorkItemSummary)
            {
                WorkItemSummary item = (WorkItemSummary)value;
                // The separator is tested first, so it shows the label for every parameter, even
                // when the icon is asked for.
                if(item.Equals(WorkItemSelector.RepositoryMatchSeparator))
                {
                    return WorkItemUILibraryResources.WorkItemSelector_REPOSITORY_MATCHES_LABEL;
                }
                else if (parameter is String)
                {
                    String param = (string)parameter;
                    if (param == "Icon")
                    {
                        try
                        {
                            // A null icon URL gives an empty bitmap, and a failed load is logged
                            // as a warning and gives an empty bitmap.
                            return (item.Type.IconURL != null) ? new BitmapImage(item.Type.IconURL) : new BitmapImage();
                        }
                        catch (Exception e)
                        {
                            RTCTrace.Msg(TraceLevel.Warning, e.Message);
                            return new BitmapImage();
                        }
                    }
                    else
                    {
                        // Id 7 with summary "a &lt; b" gives 7, the COLON resource text, then "a <
                        // b".
                        String retString = item.Id + WorkItemUILibraryResources.COLON + HttpUtility.HtmlDecode(item.Summary);
                        return retString;
                    }
                }
            }
            // Returned for non-summary values and for a missing or non-string parameter.
            return String.Empty;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
