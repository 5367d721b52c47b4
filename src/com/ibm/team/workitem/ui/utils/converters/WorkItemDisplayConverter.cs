/*
 * Formats work item history entries for display. The placeholder entry whose ItemId is
 * "_NO_CURRENT_WORK_ID_" shows its summary in angle brackets, whatever the parameter. For other
 * entries, the parameter "Icon" gives the type's icon bitmap and any other string gives the id,
 * the COLON resource and the HTML-decoded summary. Values that are not history wrappers, and
 * non-string parameters, give an empty string. ConvertBack is not implemented.
 */
using System;
using System.Windows.Data;
using com.ibm.team.workitem.ui.wrappers;
using System.Windows.Media.Imaging;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using com.ibm.team.workitem.ui.resources;
using System.Web;

namespace com.ibm.team.workitem.ui.utils.converters
{
    public class WorkItemDisplayConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if(value is WorkItemHistoryWrapper)
            {
                WorkItemHistoryWrapper item = (WorkItemHistoryWrapper)value;
                // The placeholder check runs before the parameter is read, so it also wins when
                // the icon is asked for: the summary "none" becomes "< none >".
                if (item != null && item.ItemId.Equals("_NO_CURRENT_WORK_ID_"))
                {
                    String noCurrentWorkItemString = "< " + item.Summary + " >";
                    return noCurrentWorkItemString;
                }

                // A null or non-string parameter skips both branches and ends at the empty string
                // below.
                if (parameter is String)
                {
                    String param = (string)parameter;
                    if (param == "Icon")
                    {
                        try
                        {
                            // A missing icon URL gives an empty bitmap, and a load failure is
                            // logged as a warning and also gives an empty bitmap.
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
                        // Builds "id" + COLON + the decoded summary, for example 42 and "A &amp;
                        // B" give 42, the COLON resource, then "A & B".
                        String retString = item.Id + WorkItemUILibraryResources.COLON + HttpUtility.HtmlDecode(item.Summary);
                        return retString;
                    }
                }
            }
            // Also the result for any value that is not a WorkItemHistoryWrapper, including null.
            return String.Empty;

        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
