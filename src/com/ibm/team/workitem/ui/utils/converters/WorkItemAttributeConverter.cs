/*
 * Converts work item attribute values for display. For a Literal, the string parameter picks the
 * output: "Icon" gives the literal's icon bitmap, "Current" gives the fixed current overlay image,
 * and anything else gives DisplayName. A TimeStamp becomes its formatted time, a
 * ProjectAreaWorkingCopy becomes its process area name, and other values pass through unchanged.
 * Image failures are logged as warnings and give an empty bitmap.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.resources;
using System.Windows;
using com.ibm.team.process.common;
using com.ibm.team.vs.@internal.service.dto;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.workitem.ui.utils.converters
{
    public class WorkItemAttributeConverter : IValueConverter
    {
        /// <summary>
        /// One shared instance is enough, because the converter keeps no state between calls.
        /// </summary>
        public static WorkItemAttributeConverter Instance = new WorkItemAttributeConverter();

        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if(value is Literal)
            {
                Literal literal = (Literal)value; 
                // A direct cast, so the parameter must be a string or null; a null parameter ends
                // in the DisplayName branch.
                String type = (string)parameter;
                if(type == "Icon")
                {
                    Uri icon = literal.IconURL;
                    try
                    {
                        return (icon !=null) ? new BitmapImage(icon) : new BitmapImage();
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, e.Message);
                        return new BitmapImage();
                    }
                }
                else if(type == "Current")
                {
                    // Ignores the literal itself: every literal gets the same current overlay
                    // image.
                    Uri icon = WorkItemImagePool.GetImageUri("current_ovr.gif", "EnabledIcons/");
                    try
                    {
                        return (icon != null) ? new BitmapImage(icon) : new BitmapImage();
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, e.Message);
                        return new BitmapImage();
                    }
                }
                else
                {
                    // Any parameter other than "Icon" or "Current", including null, shows the
                    // literal's display name.
                    return literal.DisplayName;
                }
            }
            else if(value is TimeStamp)
            {
                TimeStamp timeStamp = (TimeStamp) value;
                return timeStamp.FormattedTime;
            }

            // Reached only when the value is neither a Literal nor a TimeStamp, because both of
            // those return above.
            if(value is ProjectAreaWorkingCopy)
            {
                ProjectAreaWorkingCopy projectArea = (ProjectAreaWorkingCopy) value;
                return ((ProcessAreaDTO)projectArea.DTO).Name;
            }

            return value;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Reverse conversion always throws, so bindings must be one-way.
            throw new Exception(WorkItemUILibraryResources.ConverterException);
        }
    }
}
